// Stand-in for Unity's UnityEngine.Transform and RectTransform (the engine is not here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// World = parent's world transform applied to the local position, rotation and scale.
	public class Transform : Component, IEnumerable
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public virtual void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform) return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("Cannot make " + name + " a child of its own child " + parent.name);
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = owner.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasActive != owner.activeInHierarchy) Engine.RefreshTree(owner);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a snapshot of the children, so reparenting them inside a foreach still visits
		/// each one once; Unity's enumerator walks the live list by index and can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A child by name, or by path ("a/b"), inactive ones too
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform root { get { Transform current = this; while (current.parentTransform != null) current = current.parentTransform; return current; } }

		public bool IsChildOf(Transform parent)
		{
			for (Transform current = this; current != null; current = current.parentTransform)
				if (current == parent) return true;
			return false;
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform != null ? parentTransform.TransformPoint(localPositionValue) : localPositionValue; }
			set { localPositionValue = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentTransform != null ? parentTransform.rotation * localRotationValue : localRotationValue; }
			set { localRotationValue = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores any rotation in between. Unity derives it
		/// from the world matrix, so under a parent with scale (2,1,1) turned 90° about z, Unity
		/// gives about (1,2,1) where this gives (2,1,1).
		/// </summary>
		public Vector3 lossyScale { get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScaleValue) : localScaleValue; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, position);
			return parentTransform != null ? parentTransform.TransformPoint(inParent) : inParent;
		}
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = parentTransform != null ? parentTransform.InverseTransformPoint(position) : position;
			Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
			return new Vector3(Divide(unrotated.x, localScaleValue.x), Divide(unrotated.y, localScaleValue.y), Divide(unrotated.z, localScaleValue.z));
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		static float Divide(float value, float by) { return by == 0f ? 0f : value / by; }

		// The RectTransform that takes this one's place, keeping its hierarchy and local values
		internal RectTransform ToRectTransform()
		{
			RectTransform replacement = new RectTransform();
			replacement.owner = owner;
			replacement.localPositionValue = localPositionValue;
			replacement.localRotationValue = localRotationValue;
			replacement.localScaleValue = localScaleValue;
			replacement.parentTransform = parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
			replacement.children.AddRange(children);
			foreach (Transform child in children) child.parentTransform = replacement;
			children.Clear();
			destroyed = true;
			return replacement;
		}
	}

	// Anchors and pivot at the centre: the anchoredPosition is the local position's x and y, the rect is sizeDelta around the pivot.
	public sealed class RectTransform : Transform
	{
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }


		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
