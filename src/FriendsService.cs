/*
 * Hands out the player's friends, the player included, as a coroutine result.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsService : MonoBehaviour
{
	public Coroutine<List<GamePlayer>> GetFriendsIncludingSelf()
	{
		return Singleton<Player>.Instance.GetFriendPlayersIncludingSelf();
	}
}
