/*
 * Fixed gem reward tagged with its origin. Rewards can be combined and compared by amount.
 */
using UnityEngine;

public class PlayerReward {
	public readonly uint Gems;
	public readonly Origin origin;
	private static PlayerReward _noReward;

	public PlayerReward(uint gems, Origin origin) {
		this.Gems = gems;
		this.origin = origin;
	}

	/// <summary>
	/// Sums the gems and keeps only the first reward's origin.
	/// </summary>
	public PlayerReward(PlayerReward reward1, PlayerReward reward2) {
		this.Gems = reward1.Gems + reward2.Gems;
		this.origin = reward1.origin;
	}

	public static PlayerReward WithGems(uint amount, Origin origin) {
		return new PlayerReward(amount, origin);
	}

	/// <summary>
	/// Equality and hash use gems only, so rewards of equal amount but different origin count as
	/// equal.
	/// </summary>
	public override bool Equals (object obj)
	{
		PlayerReward reward = obj as PlayerReward;
		if (reward == null) {
			return false;
		}
		return reward.Gems == this.Gems;
	}

	public override int GetHashCode ()
	{
		return Gems.GetHashCode ();
	}

	/// <summary>
	/// A shared zero-gem reward, created on first use. It equals any other zero-gem reward.
	/// </summary>
	public static PlayerReward NoReward {
		get {
			if (_noReward == null) {
				_noReward = new PlayerReward(0, Origin.Unknown);
			}
			return _noReward;
		}
	}

	public enum Origin {
		Unknown,
		FinishedCampaignLevel,
		InvitedFacebookFriend,
		BoughWithRealMoney,
		FinishedCommunityLevel,
		CommunityLikes,
		WatchedVideoAd,
		CollectedRewardInMessage,
		FacebookLogin,
		SharedVideoReplay
	}
}
