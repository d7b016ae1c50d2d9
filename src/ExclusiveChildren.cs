/*
 * Keeps one branch of a hierarchy active. Each candidate child that is the target, or one of its
 * ancestors, stays active, and the rest are deactivated. The candidates are the children array
 * when it is non-empty, otherwise the direct children of this transform. Awake either activates
 * every candidate or applies the start selection.
 */
using UnityEngine;

public class ExclusiveChildren : MonoBehaviour
{
	public Transform[] children;
	public Transform startSelectedChild;
	public bool editorModeOnly;

	public void ActivateExclusiveChild (Transform child)
	{
		if (children != null && children.Length > 0) {
			DeactivateSomeChildrenNotParentOf (children, child);
		} else {		
			DeactivateAllChildrenNotParentOf (child);
		}
	}

	void Awake ()
	{
		// editorModeOnly takes priority, so when it is set startSelectedChild is ignored and every
		// candidate is shown.
		if (editorModeOnly) {
			ActivateAllChildren ();
		} else if (startSelectedChild != null) {
			ActivateExclusiveChild (startSelectedChild);
		}
	}

	void ActivateAllChildren ()
	{
		if (children != null && children.Length > 0) {
			for (int i = 0; i < children.Length; i++) {
				Transform child = children [i];
				child.gameObject.SetActive (true);
			}
		} else {
			int childCount = transform.childCount;
			for (int i = 0; i < childCount; i++) {
				Transform child = transform.GetChild (i);
				child.gameObject.SetActive (true);
			}
		}
	}

	void DeactivateAllChildrenNotParentOf (Transform transform)
	{
		// The parameter hides the component's own transform, so this.transform is needed to reach
		// the owner's children.
		int childCount = this.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			Transform child = this.transform.GetChild (i);
			// IsChildOf is true for the target itself and for any of its ancestors. For example,
			// targeting a grandchild keeps its parent, a direct child here, active.
			child.gameObject.SetActive (transform.IsChildOf (child));
		}
	}

	void DeactivateSomeChildrenNotParentOf (Transform[] children, Transform transform)
	{
		int numOfChildren = children.Length;
		for (int i = 0; i < numOfChildren; i++) {
			var child = children [i];
			child.gameObject.SetActive (transform.IsChildOf (child));
		}
	}

	/// <summary>
	/// Returns true when child is at or below any of the given parents. An empty array gives false.
	/// </summary>
	bool IsTranformChildOfAnyTransforms (Transform child, Transform[] testParents)
	{
		int numParents = testParents.Length;
		for (int i = 0; i < numParents; i++) {
			if (child.IsChildOf (testParents [i])) {
				return true;
			}
		}
		return false;
	}
}
