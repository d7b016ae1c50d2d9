using UnityEngine;

/// <summary>
/// This class is a child for a "PreventPhysicsOverlap" class, whose purpose is to delegate
/// OnTriggerEvents from its collider to the functions defined in the "Master object"
/// as to keep control over a group of triggers in different objects which are
/// childs from the Master object itself
/// </summary>
public class PreventPhysicsOverlapChildScript : MonoBehaviour 
{

	public PreventPhysicsOverlapScript masterObject;
	public Rigidbody2D rigidbodyToTest;

	#region Unity lifecycle

	private void OnTriggerEnter2D (Collider2D otherCollider) {
		
		if (!this.enabled || otherCollider.transform.IsChildOf(masterObject.transform)) {
			// Overlapping with its non-trigger collider and child objects shouldn't trigger an InvalidState call.
			return;
		}
		
		masterObject.OnTriggerEnter2D(otherCollider);
	}
	
	private void OnTriggerExit2D (Collider2D otherCollider) {
		
		if (!this.enabled || otherCollider.transform.IsChildOf(masterObject.transform)) {
			// Leaving its non-trigger collider and child objects shouldn't trigger a ValidState call.
			return;
		}
		
		// Trigger collider needs to be exiting AND the otherCollider actually exits the rigidbody
		// IMPORTANT: For the ShadowChildBaseRigidbody to exist by this time, its parent needs to be
		// set in the Awake method. The ShadowChild ListPrefab does it so we don't have to do it again here
		// or in the script itsef!
		if (rigidbodyToTest == null || !rigidbodyToTest.IsTouchingLayers()) {
			masterObject.OnTriggerExit2D(otherCollider);
		}
	}

	#endregion
}
