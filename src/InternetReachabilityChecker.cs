using UnityEngine;

// Tells whether the device has a network connection.
public class InternetReachabilityChecker : Singleton<InternetReachabilityChecker> {

	public bool IsInternetReachable() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
