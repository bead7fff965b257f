/*
 * Drives the store modal and the free-coin video against stubs. The static Store.Paying switch
 * decides whether a purchase is paid, and AdstirVideoReward.Skipping decides whether the video is
 * skipped. Both switches are static, so each test resets them in finally to keep later tests on
 * the declined and watched defaults. Coins are read from ZPlayerPrefs, and the digit shift from
 * CoinDig's local position.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	static int Coins() { return ZPlayerPrefs.GetInt("recCoinCnt"); }

	static float CoinShift() { return Play.Find("CoinDig").transform.localPosition.x; }

	[Fact]
	public void UnpaidPurchaseLeavesTheCoinsAndFreesInput()
	{
		using Play play = new Play();
		string said = play.Do("tap StoreBtn", "tap Coin2", "show");
		Assert.Contains("[store] purchase of Coin2 declined", said);
		Assert.Contains("dialog: 決済に失敗しました", said);
		// A declined purchase keeps input locked behind the loading overlay until the dialog is
		// answered.
		Assert.Contains("(busy: input locked)", said);
		Assert.NotNull(Play.Find("LoadingObj"));
		Assert.DoesNotContain("[Coin0", said);
		// Locked: neither the close button nor the packs under the overlay answer.
		said = play.Do("tap CloseBtn", "tap Coin0", "show");
		// While locked, the close button and the packs do nothing, so the modal stays.
		Assert.DoesNotContain("Purchase Start", said);
		Assert.Contains("StoreModal/CloseBtn", said);
		said = play.Do("answer yes", "show");
		Assert.Contains("StartScene/CoinDig 100", said);
		Assert.Equal(100, Coins());
		Assert.DoesNotContain("busy", said);
		Assert.Null(Play.Find("LoadingObj"));
		// Answering clears the lock, leaves coins at 100 and lists the packs again.
		Assert.Contains("[Coin0 \"500 coins\"]", said);
		// No-ads goes through the restore, which finds nothing.
		said = play.Do("tap NoAds", "answer yes", "show");
		Assert.Contains("[store] restore: no purchases found", said);
		Assert.Contains("NoAds: Failed", said);
		Assert.Contains("[NoAds \"Remove ads\"]", said);
		// A restore that finds nothing reports Failed and leaves the flag at 0.
		Assert.Equal(0, ZPlayerPrefs.GetInt("setNoAdsFlag"));
		Assert.DoesNotContain("busy", said);
		Assert.Contains("StartScene/StoreBtn", play.Do("tap CloseBtn", "show"));
	}

	[Fact]
	public void PaidPacksAddTheirCoinsAndMoveTheDigits()
	{
		using Play play = new Play();
		Store.Paying = true;
		try {
			Assert.Contains("StartScene/CoinDig 600", play.Do("tap StoreBtn", "tap Coin0", "show"));
			Assert.Equal(0.32f, CoinShift(), 3);
			Assert.Contains("StartScene/CoinDig 2600", play.Do("tap Coin1", "show"));
			// The shift grows by 0.16 per added digit: 3 digits give 0.32, 4 give 0.48 and 5 give
			// 0.64.
			Assert.Equal(0.48f, CoinShift(), 3);
			Assert.Contains("StartScene/CoinDig 7600", play.Do("tap Coin2", "show"));
			string screen = play.Do("tap Coin3", "show");
			// Four packs add 500, 2000, 5000 and 10000: 100 to 600, 2600, 7600, then 17600.
			Assert.Contains("StartScene/CoinDig 17600", screen);
			Assert.Equal(0.64f, CoinShift(), 3);
			Assert.DoesNotContain("busy", screen);
			Assert.Equal(17600, Coins());
		} finally {
			Store.Paying = false;
		}
		play.Restart();
		Assert.Contains("StartScene/CoinDig 17600", play.Screen());
		// The saved coins and the digit shift are both rebuilt after the restart.
		Assert.Equal(0.64f, CoinShift(), 3);
	}

	[Fact]
	public void PaidNoAdsSetsTheFlagAndHidesItsButtonAndTheBanner()
	{
		using Play play = new Play();
		Store.Paying = true;
		string said;
		try {
			// Nothing comes back from the restore, so after 5 s it is bought.
			said = play.Do("tap StoreBtn", "tap NoAds", "wait 5.1", "show");
		} finally {
			Store.Paying = false;
		}
		Assert.Contains("[store] purchase of NoAds paid", said);
		Assert.Contains("[ad] ADG banner hidden", said);
		Assert.DoesNotContain("[NoAds", said);
		Assert.DoesNotContain("busy", said);
		Assert.Equal(1, ZPlayerPrefs.GetInt("setNoAdsFlag"));
		// Buying no-ads sets only the flag and leaves coins untouched.
		Assert.Equal(100, Coins());
		play.Restart();
		said = play.Do("tap StoreBtn", "show");
		Assert.DoesNotContain("[NoAds", said);
		// Only the restarted session's output is searched, from its last "session start".
		Assert.DoesNotContain("ADG banner created", play.Out.ToString().Substring(play.Out.ToString().LastIndexOf("session start")));
	}

	[Fact]
	public void FreeCoinVideoAddsTenAndSavesThemASecondAfterTheCount()
	{
		using Play play = new Play();
		string said = play.Do("tap FreeCoinBtn", "show");
		Assert.Contains("[ad] reward video played", said);
		Assert.Contains("StartScene/CoinDig 100 | StartScene/BestDig 0 | EarnObj/EarnDig 10", said);
		Assert.DoesNotContain("FreeCoinBtn", said);
		// While the reward plays out, the button leaves the list and drops to 0.4 alpha.
		Assert.Equal(0.4f, Play.Find("FreeCoinBtn").GetComponent<SpriteRenderer>().color.a, 3);
		said = play.Do("wait 1.5", "show");
		Assert.Contains("StartScene/CoinDig 110", said);
		Assert.Contains("StartScene/FreeCoinBtn", said);
		// After 1.5 s the digits show 110, but the saved coins stay 100 until a second later.
		Assert.Equal(100, Coins());
		said = play.Do("wait 1", "show");
		Assert.Equal(110, Coins());
		Assert.DoesNotContain("EarnDig", said);
		// A skipped video gives nothing.
		AdstirVideoReward.Skipping = true;
		try {
			said = play.Do("tap FreeCoinBtn", "wait 3", "show");
		} finally {
			AdstirVideoReward.Skipping = false;
		}
		Assert.Contains("[ad] reward video skipped", said);
		Assert.Contains("StartScene/CoinDig 110", said);
		// A skipped video changes neither the digits nor the saved coins.
		Assert.Equal(110, Coins());
	}
}
