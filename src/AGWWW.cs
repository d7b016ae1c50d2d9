using System.Collections;
using UnityEngine;

// A request to the backend over WWW: a GET for a url, a POST when a form is given.
// After Perform's coroutine ends, error, text and errorOcurred tell how it went.
public class AGWWW {
	public string error;
	public string text;
	public bool errorOcurred;

	private string url;
	private WWWForm form;

	public AGWWW(string url) {
		this.url = url;
	}

	public AGWWW(string url, WWWForm form) {
		this.url = url;
		this.form = form;
	}

	public Coroutine Perform(MonoBehaviour owner) {
		return owner.StartCoroutine(PerformRoutine());
	}

	// The parsed JSON reply is the Value (null when the request failed)
	public Coroutine<JSONObject> PerformAndParseJSON(MonoBehaviour owner) {
		return owner.StartCoroutine<JSONObject>(PerformAndParseJSONRoutine(owner));
	}

	private IEnumerator PerformRoutine() {
		WWW www = form == null ? new WWW(url) : new WWW(url, form);
		yield return www;

		error = www.error;
		errorOcurred = !string.IsNullOrEmpty(error);
		if (errorOcurred) {
			AGLog.sLogError(AGLog.Topic.WWW, url + " : " + error);
		}
		else {
			text = www.text;
		}
	}

	private IEnumerator PerformAndParseJSONRoutine(MonoBehaviour owner) {
		yield return Perform(owner);

		if (!errorOcurred) {
			yield return new JSONObject(text);
		}
	}
}
