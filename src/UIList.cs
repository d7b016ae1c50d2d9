/*
 * Fills a ScrollRect's content with copies of a template item, adding one per frame, or shows a
 * text message in place of the list. Awake detaches the template and empties the content. When an
 * ExclusiveChildren component sits on the same object, SetInfoMessage and Reload make the info
 * text or the list content its one active child.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(ScrollRect))]
public class UIList : MonoBehaviour {
	public GameObject listItemTemplate;

	public Text infoText;

	private ScrollRect scrollRect;
	private RectTransform listRectTransform;

	private ExclusiveChildren exclusiveChildren;
	private bool hasExclusiveChildren = false;
	
	void Awake() {
		scrollRect = GetComponent<ScrollRect>();
		exclusiveChildren = GetComponent<ExclusiveChildren>();
		if (exclusiveChildren != null)
			hasExclusiveChildren = true;
		listRectTransform = scrollRect.content;
		// Detaching the template first keeps DestroyChildren from removing it when it sits inside
		// the content.
		listItemTemplate.gameObject.GetComponent<RectTransform>().SetParent(null);
		listRectTransform.DestroyChildren();
	}

	public void SetInfoMessage(string message) {
		if (hasExclusiveChildren)
			exclusiveChildren.ActivateExclusiveChild(infoText.transform);
		infoText.text = message;
	}

	public void Reload<T> (int numItems, System.Func<int, T, T> itemForIndex) where T : MonoBehaviour {
		if (hasExclusiveChildren)
			exclusiveChildren.ActivateExclusiveChild(listRectTransform);
		StartCoroutine(ReloadRoutine(numItems, itemForIndex));
	}

	IEnumerator ReloadRoutine<T>(int numItems, System.Func<int, T, T> itemForIndex) where T : MonoBehaviour {
		for (int i = 0; i < numItems; i++) {
			var entry = Instantiate(listItemTemplate);
			// The callback gets the index and the new copy's T component and returns the object to
			// insert, whose GameObject then replaces the copy.
			entry = itemForIndex(i, entry.GetComponent<T>()).gameObject;
			entry.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			// Passing false keeps the local position and scale instead of the world ones.
			entry.gameObject.GetComponent<RectTransform>().SetParent(listRectTransform, false);
			// For example, numItems of 5 adds its last item on the fifth frame after Reload.
			yield return null;
		}
	}
}
