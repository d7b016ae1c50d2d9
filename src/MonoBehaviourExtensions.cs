using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions {
	// Starts routine on owner; the returned Coroutine<T> holds the last T it yields
	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour owner, IEnumerator routine) {
		return new Coroutine<T>(owner, routine);
	}
}
