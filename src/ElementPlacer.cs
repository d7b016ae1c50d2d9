/*
 * Creates elements from prefabs by ElementType under three roots: layout, solution and landscape.
 * Which group an element belongs to is decided only by its direct parent Transform. Each placed
 * solution element takes one unit from availableElementsDrawer, and a destroy observer gives it
 * back. Hints rebuild the solution: numberOfUsedHints is raised, the solution root is cleared, and
 * the level's first numberOfUsedHints solution elements are placed again. Every placement sends
 * "OnElementCreated" to this component's own GameObject.
 */
using UnityEngine;
using System.Collections;
using System;

public class ElementPlacer : MonoBehaviour {

	[Header("Scripting")]
	public Transform layoutElementsRoot;
	public Transform solutionElementsRoot;
	public Transform landscapeElementsRoot;
	public AvailableElementsDrawer availableElementsDrawer;
	/// <summary>
	/// Invoked, if set, after each PlaceHints batch has been placed.
	/// </summary>
	public UnityEngine.Events.UnityAction OnHintsPlaced;

	public PrefabManager prefabManager;
	public LevelManager levelManager;


	/// <summary>
	/// How many of the current level's solution elements PlaceHints recreates, starting from index
	/// 0.
	/// </summary>
	private int numberOfUsedHints = 0;


	[Header("Audio SFX")]
	public AudioClip elementPlacedClip;
	public AudioSource sfxPlayer;

	public GameObject PlaceLandscapeElement(ElementType type, Vector2 position, bool flipped, float rotationZ = 0){
		return PlaceElement (landscapeElementsRoot, type, position, flipped, rotationZ);
	}

	public GameObject PlaceLayoutElement(ElementType type, Vector2 position, bool flipped, float rotationZ = 0){
		return PlaceElement (layoutElementsRoot, type, position, flipped, rotationZ);
	}

	public GameObject PlaceSolutionElement(ElementType type, Vector2 position, bool flipped, float rotationZ = 0){

		sfxPlayer.PlayOneShot (elementPlacedClip);

		return PlaceSolutionElementWithoutSound (type, position, flipped, rotationZ);
	}

	public GameObject PlaceSolutionElementWithoutSound(ElementType type, Vector2 position, bool flipped, float rotationZ = 0){
		GameObject instantiatedElement = PlaceElement (solutionElementsRoot, type, position, flipped, rotationZ);

		// Stock is taken by the type read from the instantiated prefab's ElementConfiguration, not
		// by the requested type.
		availableElementsDrawer.RemoveOneElement (instantiatedElement.GetComponent<ElementConfiguration> ().type);

		// The observer's destroy handler adds one unit back, so clearing the solution root
		// restores the drawer's counts.
		var observer = instantiatedElement.AddComponent<OnDestroyObserverScript> ();
		observer.OnDestroyEvent += OnSolutionElementDestroyed;

		return instantiatedElement;
	}

	public void PlayElementPlacedAudioClip(){
		sfxPlayer.PlayOneShot (elementPlacedClip);
	}

	private void OnSolutionElementDestroyed(GameObject objectDestroyed){
		availableElementsDrawer.AddOneElement (objectDestroyed.GetComponent<ElementConfiguration> ().type);
	}
		
	public void AddPossibleSolutionElement(ElementType type){
		// The drawer callback places the picked type at the mouse's world position, unflipped and
		// unrotated, with sound. The Vector3 becomes a Vector2 here, so z is dropped.
		availableElementsDrawer.AddElement (type, (elementType) => {
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			PlaceSolutionElement(elementType, mousePosition, false, 0);
		}, 1);
	}

	public void RemoveAllSolutionElements(){
		solutionElementsRoot.DestroyChildren ();
	}

	public void RemoveAllLandscapeElements(){
		landscapeElementsRoot.DestroyChildren ();
	}

	public bool CanPlaceNewHint(){
		if (levelManager.CurrentLevel.IsCommunityLevel ()) {
			// Community levels allow half the solution, rounded down: 5 elements give 2.5, cast to
			// 2 hints. A level with 1 element gives 0, so no hint can be placed.
			int maxNumberOfHints = (int) (levelManager.CurrentLevel.solutionElements.Length / 2f);
			return numberOfUsedHints < maxNumberOfHints;
		}
		return numberOfUsedHints < levelManager.CurrentLevel.solutionElements.Length;
	}

	public void PlaceNewHint(){
		Player.Instance.OnHintUsed ();
		StartCoroutine (PlaceNewHintCoRoutine());
	}

	public int GetNumberOfElementsUsedInSolution(){	
		return solutionElementsRoot.childCount;
	}

	public int GetMaximumNumberSolutionElements(){
		return levelManager.CurrentLevel.solutionElements.Length;
	}

	public void PlaceAllHints(){
		RemoveAllSolutionElements ();
		// Setting the count to the full length makes PlaceHints recreate every solution element.
		numberOfUsedHints = levelManager.CurrentLevel.solutionElements.Length;
		PlaceHints ();
	}


	IEnumerator PlaceNewHintCoRoutine(){
		RemoveAllSolutionElements ();
		numberOfUsedHints++;
		// The solution is cleared and the count raised in this frame, but hints are placed only
		// after WaitForEndOfFrame.
		yield return new WaitForEndOfFrame ();
		PlaceHints ();

	}

	void AddHintElement(int hintIndex){		
		ElementState hintState = levelManager.CurrentLevel.solutionElements [hintIndex];
		GameObject addedElementGameObject = PlaceSolutionElementWithoutSound (
			hintState.GetElementType (), 
			hintState.GetWorldPosition (), 
			hintState.IsFlipped (), 
			hintState.GetRotationZ ()
		);

		ElementSandboxRenderer elementRenderer = addedElementGameObject.GetComponent<ElementSandboxRenderer> ();
		// Each hint element is flashed through its renderer so it stands out from elements the
		// player placed.
		elementRenderer.Flash (1f, 1);
	}

	void PlaceHints(){
		// Hints come back in the level's stored order. With 3 used, indices 0, 1 and 2 are placed.
		for (int i = 0; i < numberOfUsedHints; i++) {	
			AddHintElement (i);	
		}

		// One sound for the whole batch, because AddHintElement uses the silent placement path.
		sfxPlayer.PlayOneShot (elementPlacedClip);

		if (OnHintsPlaced != null) {
			OnHintsPlaced ();
		}
	}

	GameObject PlaceElement(Transform root, ElementType type, Vector2 position, bool flipped, float rotationZ){
		// The element is spawned at the given world position, rotated only about Z.
		GameObject instantiatedElement = Instantiate (prefabFromElementType (type), position, Quaternion.Euler(0,0,rotationZ)) as GameObject;
		// Assigning parent keeps the world position. Local z is then forced to -1 so every element
		// sits at the same depth relative to its root.
		instantiatedElement.transform.parent = root;
		var p = instantiatedElement.transform.localPosition;
		p.z = -1f;
		instantiatedElement.transform.localPosition = p;
		if (flipped) {
			// Flipping is applied through a message. RequireReceiver makes Unity log an error if
			// the prefab has no handler.
			instantiatedElement.SendMessage ("flipButtonPressed", SendMessageOptions.RequireReceiver);
		}

		AddEditComponentsToGameObject (instantiatedElement);

		// Sent to this ElementPlacer's GameObject, not to the element. No receiver is needed.
		SendMessage ("OnElementCreated", instantiatedElement, SendMessageOptions.DontRequireReceiver);

		return instantiatedElement;
	}

	public void PlaceLayoutElement(GameObject elementGameObject, Vector2 position){
		PlaceElement (this.layoutElementsRoot, elementGameObject, position);
	}

	/// <summary>
	/// This overload re-parents an existing object. It does not instantiate, flip, or add
	/// SelectableObjectScript, and it does not touch the drawer's stock.
	/// </summary>
	void PlaceElement(Transform root, GameObject elementGameObject, Vector2 position){
		elementGameObject.transform.parent = root;	
		elementGameObject.transform.position = position;
		var p = elementGameObject.transform.localPosition;
		p.z = -1f;
		elementGameObject.transform.localPosition = p;

		SendMessage ("OnElementCreated", elementGameObject, SendMessageOptions.DontRequireReceiver);
	}

	public GameObject[] GetAllLayoutElements(){
		return layoutElementsRoot.gameObject.GetChildGameObjects ();
	}

	public GameObject[] GetAllSolutionElements(){
		return solutionElementsRoot.gameObject.GetChildGameObjects ();
	}

	public GameObject[] GetAllLandscapeElements(){
		return landscapeElementsRoot.gameObject.GetChildGameObjects ();
	}

	public GameObject[] GetAllLayoutElementsOfTypes(ElementType[] types){
		return Array.FindAll(GetAllLayoutElements(), delegate(GameObject obj){
	            // An element is kept when its ElementConfiguration type appears anywhere in types.
	            return (Array.IndexOf(types, obj.GetComponent<ElementConfiguration>().type) != -1);
	    });
	}

	public int GetNumLayoutElements(){
		return layoutElementsRoot.gameObject.GetChildCount ();
	}

	public int GetNumSolutionElements(){
		return solutionElementsRoot.gameObject.GetChildCount ();
	}

	public int GetNumLandscapeElement(){
		return landscapeElementsRoot.gameObject.GetChildCount ();
	}
			
	public void RemoveAllPlacedLayoutElements(){
		layoutElementsRoot.DestroyChildren();
	}

	public bool isElementInSolution(GameObject elementGameObject){
		// Only the direct parent counts. An object nested deeper under the root returns false.
		return elementGameObject.transform.parent == solutionElementsRoot;
	}

	public bool isElementInLayout(GameObject elementGameObject){
		return elementGameObject.transform.parent == layoutElementsRoot;
	}

	public bool isElementInLandscape(GameObject elementGameObject){
		return elementGameObject.transform.parent == landscapeElementsRoot;
	}

	public void MoveElementToSolution(GameObject elementGameObject){
		// With worldPositionStays false the local position is kept, so the world position changes
		// if the two roots differ.
		elementGameObject.transform.SetParent (solutionElementsRoot, false);
	}

	public void MoveElementToLayout(GameObject elementGameObject){
		elementGameObject.transform.SetParent (layoutElementsRoot, false);	
	}
		
	GameObject prefabFromElementType(ElementType type){
		return prefabManager.GetElementPrefab (type);
	}


	void AddEditComponentsToGameObject(GameObject gameObject){
		// Every element instantiated through PlaceElement gets this component, whatever its root.
		gameObject.AddComponent<SelectableObjectScript> ();
	}

}
