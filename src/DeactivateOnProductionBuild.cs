/*
 * Deactivates its GameObject at Awake in any build without the debug flag.
 */
using UnityEngine;

public class DeactivateOnProductionBuild : MonoBehaviour
{
	void Awake ()
	{
		if (!Debug.isDebugBuild)
			this.gameObject.SetActive(false);
	}
}
