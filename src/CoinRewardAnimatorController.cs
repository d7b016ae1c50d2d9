using UnityEngine;
using System.Collections;

// Shows one coin of the reward screen
[RequireComponent(typeof(Animator))]
public class CoinRewardAnimatorController : MonoBehaviour
{
	public float showDuration = 0.5f;

	public IEnumerator Show()
	{
		GetComponent<Animator>().SetTrigger("Show");
		yield return new WaitForSeconds(showDuration);
	}
}
