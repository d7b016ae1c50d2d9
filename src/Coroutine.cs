using System;
using System.Collections;
using UnityEngine;

// A coroutine that gives back a result: yield on `coroutine`, then read `Value`, the last
// object of type T the routine yielded. An exception thrown by the routine comes out of Value.
public class Coroutine<T> {
	public Coroutine coroutine;

	private T returnValue;
	private Exception exception;

	public T Value {
		get {
			if (exception != null) {
				throw exception;
			}
			return returnValue;
		}
	}

	public Coroutine(MonoBehaviour owner, IEnumerator routine) {
		coroutine = owner.StartCoroutine(InternalRoutine(routine));
	}

	private IEnumerator InternalRoutine(IEnumerator routine) {
		while (true) {
			try {
				if (!routine.MoveNext()) {
					yield break;
				}
			}
			catch (Exception e) {
				exception = e;
				yield break;
			}

			object yielded = routine.Current;
			if (yielded is T) {
				returnValue = (T)yielded;
			}
			else {
				yield return yielded;
			}
		}
	}
}
