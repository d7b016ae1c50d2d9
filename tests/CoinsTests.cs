// Coins: the HUD counter, a coin pack bought in the Get More Coins popup (billing stand-in), coins for a watched video ad.
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class CoinsTests : GameTest
{
	[Fact]
	public void PacksGiveCoinsOnlyWhenPaidAndVideosOnlyWhenFinishedAndTheHudCounts()
	{
		// Purchases and ad results are static test switches. The finally block restores them so
		// other tests see the defaults.
		try {
			Load("CampaignScene");
			Player player = Player.Instance;
			CollectedGems hud = Find<CollectedGems>();
			Assert.Equal("0", hud.numberOfGemsText.text);

			// the first pack from the HUD's Get More Coins popup: nothing while the market leaves it unpaid
			Press(Find<GetMoreCoinsButton>().GetComponent<Button>());
			Button firstPack = GetMoreCoins.Instance.GetComponentsInChildren<Button>().First(b => b.name.Contains(StoreAssets.CoinsFirstPack.ProductID));
			Press(firstPack);
			Assert.Equal(0u, player.CurrentAmountGems());
			// Only from here on does the market complete a purchase; the press above went unpaid.
			SoomlaStore.TestPurchasesSucceed = true;
			Press(firstPack);
			uint pack = GameConfig.Instance.coinsFirstPackAmount;
			Assert.Equal(pack, player.CurrentAmountGems());
			Assert.Equal(pack.ToString(), hud.numberOfGemsText.text);
			// The HUD shows the gain as "+" followed by the pack's amount.
			Assert.Equal("+" + pack, hud.differenceAmountText.text);

			// a video ad: nothing when it fails, the reward when it is watched to the end
			Button video = Find<WatchVideoToEarnCoinsButton>().button;
			Advertisement.SetTestResult(true, ShowResult.Failed);
			Press(video);
			Assert.Equal(pack, player.CurrentAmountGems());
			Advertisement.SetTestResult(true, ShowResult.Finished);
			Press(video);
			// The video's reward comes on top of the pack's coins.
			Assert.Equal(pack + GameConfig.Instance.gemsRewardOnVideoAdWatched, player.CurrentAmountGems());
			Assert.Equal((pack + GameConfig.Instance.gemsRewardOnVideoAdWatched).ToString(), hud.numberOfGemsText.text);
		}
		finally {
			SoomlaStore.TestPurchasesSucceed = false;
			Advertisement.SetTestResult(false, ShowResult.Failed);
		}
	}
}
