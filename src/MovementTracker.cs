using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Vexe.Runtime.Types;

/// <summary>
/// Tracks where the current gameObject has been, so the user can see their movements
/// at the end of a run.
/// </summary>
public class MovementTracker : BaseBehaviour 
{
	private GameController gameController;

	private Transform movementTrackerRoot;

	// POSITION TRACKER STUFF

	private List<GameObject> movementTrackerPositionPoints = new List<GameObject>();
	private GameObject movementTrackerPositionPointPrefab;
	//We store them in a reuse manner
	private int currentMovementTrackerPositionPointIndex = 0;

	// COLLISION TRACKER STUFF

	private List<GameObject> movementTrackerCollisionPoints = new List<GameObject>();
	private GameObject movementTrackerCollisionPointPrefab;
	//We store them in a reuse manner
	private int currentMovementTrackerCollisionPointIndex = 0; 

	// Routine which is launched when object enters playmode
	private Coroutine trackerRoutine;

	#region Unity lifecycle

	private void Start () {

		gameController = GetComponentInParent <GameController>();
		gameController.OnPlayStateEntered += OnPlayStateEntered;
		gameController.OnSolutionStateEntered += Show;
		gameController.OnCreateStateEntered += Show;
		gameController.OnSolutionStateExited += OnSolutionStateExited;

		PrefabManager prefabManager = GetComponentInParent <PrefabManager>();

		movementTrackerRoot = GameObject.FindGameObjectWithTag ("AuxiliarGraphicsAreaTag").transform;
		movementTrackerPositionPointPrefab = prefabManager.MovementTrackerPositionPointPrefab;
		movementTrackerCollisionPointPrefab = prefabManager.MovementTrackerCollisionPointPrefab;
	}

	private void OnDestroy () {

		gameController.OnPlayStateEntered -= OnPlayStateEntered;
		gameController.OnSolutionStateEntered -= Show;
		gameController.OnCreateStateEntered -= Show;
		gameController.OnSolutionStateExited -= OnSolutionStateExited;

		for(int i = movementTrackerPositionPoints.Count, c = 0; c < i; c++){
			Destroy(movementTrackerPositionPoints[c]);
		}
		movementTrackerPositionPoints = null;

		for(int i = movementTrackerCollisionPoints.Count, c = 0; c < i; c++){
			Destroy (movementTrackerCollisionPoints[c]);
		}
		movementTrackerCollisionPoints = null;
	}

	#endregion

	#region Tracking component methods

	private void OnPlayStateEntered () {

		HideAllPoints ();

		currentMovementTrackerPositionPointIndex = 0;
		currentMovementTrackerCollisionPointIndex = 0;

		this.enabled = true;
		trackerRoutine = StartCoroutine (Track ());
	}

	private void OnSolutionStateExited () {
		HideAllPoints();
	}

	[Show]
	private void HideAllPoints() {
		for(int i = movementTrackerPositionPoints.Count, c = 0; c < i; c++){
			movementTrackerPositionPoints[c].SetActive(false);
		}
		
		for(int i = movementTrackerCollisionPoints.Count, c = 0; c < i; c++){
			movementTrackerCollisionPoints[c].SetActive(false);
		}
	}
	
	[Show]
	private void Show() {
		if (trackerRoutine != null) {
			StopCoroutine (trackerRoutine);
		}

		this.enabled = false;

		for (int i = movementTrackerPositionPoints.Count, c = 0; c < i; c++) {
			
			if (currentMovementTrackerPositionPointIndex == 0) {
				break;
			}
			
			GameObject movementTrackerPoint = movementTrackerPositionPoints[c];
			movementTrackerPoint.SetActive(true);
			
			currentMovementTrackerPositionPointIndex--;
		}
		
		for (int i = movementTrackerCollisionPoints.Count, c = 0; c < i; c++) {
			
			if (currentMovementTrackerCollisionPointIndex == 0) {
				break;
			}
			
			GameObject movementTrackerPoint = movementTrackerCollisionPoints[c];
			movementTrackerPoint.SetActive(true);
			
			currentMovementTrackerCollisionPointIndex--;
		}
	}

	IEnumerator Track () {

		Vector3 lastTrackedPosition = transform.position;

		while (true) {
		
			float timeCountdown = 0.1f;
			while (timeCountdown > 0) {
				yield return new WaitForFixedUpdate();
				timeCountdown = timeCountdown - Time.fixedDeltaTime;
			}

			if ((lastTrackedPosition - transform.position).sqrMagnitude < 0.2) {
				continue;
			}
			lastTrackedPosition = transform.position;

			if (movementTrackerPositionPoints.Count <= currentMovementTrackerPositionPointIndex) {
				GameObject movementTrackerPoint = (GameObject)Instantiate(movementTrackerPositionPointPrefab, transform.position, Quaternion.identity);
				movementTrackerPoint.transform.parent = movementTrackerRoot;
				movementTrackerPositionPoints.Add(movementTrackerPoint);
				movementTrackerPoint.SetActive(false);
			} else {
				GameObject movementTrackerPoint = movementTrackerPositionPoints[currentMovementTrackerPositionPointIndex];
				movementTrackerPoint.transform.position = transform.position;
			}
			
			currentMovementTrackerPositionPointIndex++;
		}
	}

	private void OnCollisionEnter2D (Collision2D coll) {

		//For now lets track the ones with enough impact force, to prevent lots of small ones
		if (coll.relativeVelocity.sqrMagnitude < 2) {
			return;
		}

		//Let's cycle through all of the collisions contacts, which can be more than 1
		foreach (ContactPoint2D contact in coll.contacts) {
			//We need to ajust the z so things will be in front of the object
			if(movementTrackerCollisionPoints.Count <= currentMovementTrackerCollisionPointIndex){
				//If there isn't enough items to reuse, we create a new object
				//The original z position from all the collision contact points would be far far away
				//so we ajust to its parent
				GameObject movementTrackerPoint = (GameObject)Instantiate(movementTrackerCollisionPointPrefab, new Vector3(contact.point.x,contact.point.y,transform.position.z), Quaternion.identity);
				movementTrackerPoint.transform.parent = movementTrackerRoot;
				movementTrackerCollisionPoints.Add(movementTrackerPoint);
				movementTrackerPoint.SetActive(false);
			}else{
				//If there's an item we lets reuse
				GameObject movementTrackerPoint = movementTrackerCollisionPoints[currentMovementTrackerCollisionPointIndex];
				movementTrackerPoint.transform.position = new Vector3(contact.point.x,contact.point.y,transform.position.z);
			}
			
			currentMovementTrackerCollisionPointIndex++;			
		}
	}

	#endregion
}
