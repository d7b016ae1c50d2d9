/*
 * Records the type, 2D position, Z rotation and flip of placed elements as a list, and writes that
 * list to or reads it from a binary stream. Objects without an ElementConfiguration are left out.
 * The binary layout is an Int32 count followed, per element, by an Int32 type, three floats and a
 * bool, and reading must consume these in exactly that order.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

[Serializable]
public class ElementState {
	[SerializeField]
	private ElementType type;
	[SerializeField]
	private float posX;
	[SerializeField]
	private float posY;
	[SerializeField]
	private float rotZ;
	[SerializeField]
	private bool flip;

	/// <summary>
	/// Returns null for objects without an ElementConfiguration, and the list builders drop those
	/// nulls.
	/// </summary>
	public static ElementState FromGameObject(GameObject gameObject){
		ElementConfiguration conf = gameObject.GetComponent<ElementConfiguration>();
		if (conf == null) {
			return null;
		}

		// Only x and y of the position and the Z Euler angle are kept; the z position and the
		// other rotation axes are discarded.
		return new ElementState(){ type = conf.type, posX = gameObject.transform.position.x, posY = gameObject.transform.position.y, rotZ = gameObject.transform.rotation.eulerAngles.z, flip = conf.IsElementFlipped};
	}

	public Vector2 GetWorldPosition() {
		return new Vector2 (posX, posY);
	}

	public float GetRotationZ() {
		return rotZ;
	}

	public ElementType GetElementType(){
		return type;
	}

	public bool IsFlipped() {
		return flip;
	}

	/// <summary>
	/// Field order here defines the format. Each element takes 4 + 4 + 4 + 4 + 1 = 17 bytes, so
	/// three elements plus the count make 4 + 51 = 55 bytes.
	/// </summary>
	public void ToBinaryWriter(BinaryWriter writer){
		writer.Write ((int) type);
		writer.Write (posX);
		writer.Write (posY);
		writer.Write (rotZ);
		writer.Write (flip);
	}

	public static ElementState FromBinaryReader(BinaryReader reader){	
		// Object initializers run in textual order, so the reads follow the order of
		// ToBinaryWriter. The enum cast accepts any integer without checking it.
		return new ElementState(){ type = (ElementType) reader.ReadInt32(), posX = reader.ReadSingle(), posY = reader.ReadSingle(), rotZ = reader.ReadSingle(), flip = reader.ReadBoolean() };
	}

	public string typeStr {
		get {
			return type.ToString ();
		}
	}
}

[Serializable]
public class ElementStateList {
	private List<ElementState> elementStates = new List<ElementState>();

	public static ElementStateList FromGameObject(GameObject root){
		ElementStateList stateList = new ElementStateList ();
		stateList.elementStates = new List<ElementState>();
		// Only direct children are examined, not deeper descendants.
		int count = root.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject go = root.transform.GetChild (i).gameObject;
			ElementState state = ElementState.FromGameObject (go);
			if (state != null) {
				stateList.elementStates.Add (state);
			}
		}
		return stateList;
	}
	public static ElementStateList FromGameObjects(GameObject[] gameObjects){
		ElementStateList stateList = new ElementStateList ();
		stateList.elementStates = new List<ElementState>();
		foreach (var go in gameObjects) {
			ElementState state = ElementState.FromGameObject (go);
			if (state != null) {
				stateList.elementStates.Add (state);
			}
		}
		return stateList;
	}

	public void ToBinaryWriter(BinaryWriter writer){
		writer.Write (elementStates.Count);
		int length = elementStates.Count;
		for (int i = 0; i < length; i++) {
			ElementState state = elementStates [i];
			state.ToBinaryWriter (writer);
		}
	}

	public static ElementStateList FromBinaryReader(BinaryReader reader){
		ElementStateList stateList = new ElementStateList ();
		stateList.elementStates = new List<ElementState>();
		// A count of zero or less gives an empty list.
		int rowsCount = reader.ReadInt32 ();
		for (; rowsCount > 0; rowsCount--) {
			stateList.elementStates.Add (ElementState.FromBinaryReader (reader));
		}
		return stateList;
	}

	/// <summary>
	/// Returns the internal list itself, so changes the caller makes to it change this object.
	/// </summary>
	public List<ElementState> GetElementsState(){
		return elementStates;
	}

	public void RemoveAll(Predicate<ElementState> pred){
		elementStates.RemoveAll (pred);
	}

	public ElementState this[int key] {
		get {
			return elementStates[key];
		}
	}

	public int Length {
		get {
			return elementStates.Count;
		}
	}		

	/// <summary>
	/// Appends the same ElementState references in order to the other list, then empties this one.
	/// </summary>
	public void TransferTo (ElementStateList otherElementStateList){
		int length = elementStates.Count;
		for (int i = 0; i < length; i++) {
			otherElementStateList.elementStates.Add (elementStates[i]);
		}
		elementStates.RemoveAll (obj => true);
	}
}
