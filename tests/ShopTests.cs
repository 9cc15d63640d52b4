using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 13, the shop and quick-buy.</summary>
	public class ShopTests
	{
		/// <summary>Every purchase, from the special offer, the shop and the quick-buy popup, is
		/// answered unpaid: the game logs the failure and grants nothing, the quick-buy popup stays;
		/// restoring restores nothing here; the store badge is gone once the shop has been visited.</summary>
		[Fact]
		public void UnpaidPurchasesGrantNothingAndTheStoreBadgeClears()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				// A day later: the special offer's window is open.
				string prefs = Path.Combine(play.data, "prefs.json");
				JsonNode json = JsonNode.Parse(File.ReadAllText(prefs));
				json["strings"][Prefs.LAST_SPECIAL_OFFER_TIME] = DateTime.Now.AddHours(-1).Ticks.ToString();
				File.WriteAllText(prefs, json.ToJsonString());

				string run = play.Run("wait 4; click Console.toggleConsole; screen; click SpecialOfferController.onClickSpecialOffer; wait 0.5; "
					+ "screen; click SpecialOfferController.onClickBuy; wait 0.5; click MainMenuController.onShopClick; wait 1; screen; "
					+ "click ShopController.onClickPack4; click ShopController.onClickRemoveAds; click ShopController.onClickCharacterPack1; "
					+ "click ShopController.onClickRestorePurchases; back; wait 1; screen; "
					+ "click MainMenuController.onUnlockHardModeClick; wait 0.5; click Purchaser.buyPack1; wait 0.5; screen");
				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("[Screen] StoreCount: !", screens[1]);
				Assert.Contains("[Screen] SpecialOfferTime: ", screens[1]);
				Assert.Contains("[Screen] SpecialOfferPrice: Buy $0.99", screens[2]);
				Assert.Contains("[Screen] CharacterPack1Price: $0.99", screens[3]);
				Assert.DoesNotContain("StoreCount", screens[4]);
				Assert.Contains("[Screen] Pack1Price: $0.99", screens[5]);
				foreach (string product in new[] { "special_offer", "pack4_remove_ads", "remove_ads", "charpack1", "pack1_remove_ads" })
				{
					Assert.Contains("[Billing] purchase com.obriria.jumpingjoe." + product + ": not paid", run);
					Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.obriria.jumpingjoe." + product + "', PurchaseFailureReason: PaymentDeclined", screens[5]);
				}
				Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", screens[5]);
				Assert.DoesNotContain("\"diamonds\":", play.Prefs());
				Assert.DoesNotContain("\"premium\": 1", play.Prefs());
			}
		}
	}

	/// <summary>What a paid answer does: the start in this process, so that the test's own
	/// UnityPurchasing.AnswerPaidForTests reaches the billing stand-in.</summary>
	public class PaidPurchaseTests : GameTest, IDisposable
	{
		static HostLoop host;

		/// <summary>A launch: GameTest's (caches cleared, objects gone, prefs read again) without its
		/// asleep progress sync, as the scene brings its own; and, as in a new process, no billing
		/// set-up in PurchaseApi's static fields and no earlier Start of the special offer.</summary>
		static void Start(string events)
		{
			Launch();
			Host.Reset();
			ForgetBilling();
			SpecialOfferController.init = false;
			host = new HostLoop();
			host.Start();
			Run(events);
		}

		static void ForgetBilling()
		{
			typeof(PurchaseApi).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		static void Run(string events)
		{
			foreach (string e in events.Split("; ")) host.Execute(e);
		}

		public PaidPurchaseTests()
		{
			Start("wait 4; quit");
			// A day later: the special offer's window is open.
			Prefs.saveLastSpecialOfferTime(DateTime.Now.AddHours(-1).Ticks);
			Start("wait 4");
			UnityPurchasing.AnswerPaidForTests(true);
		}

		public new void Dispose()
		{
			UnityPurchasing.AnswerPaidForTests(false);
			ForgetBilling();
			base.Dispose();
		}

		static ShopController Shop { get { return UnityEngine.Object.FindObjectOfType<ShopController>(); } }
		static bool OfferShown { get { return UnityEngine.Object.FindObjectOfType<SpecialOfferController>().specialOfferButton.activeSelf; } }

		/// <summary>Bought while ads are on, each product gives its diamonds and premium: the shop's
		/// remove-ads shows sold out, the special offer goes.</summary>
		[Theory]
		[InlineData("click MainMenuController.onShopClick; wait 1; click ShopController.onClickRemoveAds", "remove_ads", 0)]
		[InlineData("click MainMenuController.onShopClick; wait 1; click ShopController.onClickPack3", "pack3_remove_ads", 40000)]
		[InlineData("click SpecialOfferController.onClickSpecialOffer; wait 0.5; click SpecialOfferController.onClickBuy", "special_offer", 10000)]
		public void EachProductGivesItsDiamondsAndPremium(string events, string product, int diamonds)
		{
			Assert.True(OfferShown);
			Run(events + "; wait 0.5");
			Assert.Contains("ProcessPurchase: PASS. Product: 'com.obriria.jumpingjoe." + product + "'", Console.i.consoleText.text);
			Assert.Equal(diamonds, Prefs.loadDiamonds());
			Assert.True(Prefs.loadPremium());
			Assert.True(Shop.itemRemoveAds.soldOutLabel.activeSelf);
			Assert.False(OfferShown);
		}

		/// <summary>The quick-buy popup, opened for a mode unlock, buys its pack (the no-ads one) and
		/// closes; once premium, the shop buys the plain pack.</summary>
		[Fact]
		public void QuickBuyThenAPlainPackOncePremium()
		{
			Run("click MainMenuController.onUnlockHardModeClick; wait 0.5; click Purchaser.buyPack1; wait 1");
			Assert.Equal(5000, Prefs.loadDiamonds());
			Assert.True(Prefs.loadPremium());
			Assert.False(QuickBuy.i.gameObject.activeSelf);
			Run("click MainMenuController.onShopClick; wait 1; click ShopController.onClickPack2; wait 0.1");
			Assert.Contains("ProcessPurchase: PASS. Product: 'com.obriria.jumpingjoe.pack2'", Console.i.consoleText.text);
			Assert.Equal(20000, Prefs.loadDiamonds());
		}

		/// <summary>A character pack unlocks and selects its items and is sold out from then on.</summary>
		[Fact]
		public void CharacterPacksUnlockAndSelectTheirItems()
		{
			Run("click MainMenuController.onShopClick; wait 1; click ShopController.onClickCharacterPack1; wait 0.1");
			Assert.Equal(0, Prefs.loadDiamonds());
			Assert.Equal(7, Prefs.loadSelectedCharacterId(0));
			Assert.Equal(4, Prefs.loadSelectedShieldId(0));
			Assert.True(Shop.packItems[0].soldOutLabel.activeSelf);
			Assert.False(Shop.packItems[1].soldOutLabel.activeSelf);
			Run("click ShopController.onClickCharacterPack2; wait 0.1");
			Assert.Equal(new[] { 0, 1, 7, 8 }, Prefs.loadUnlockedCharacters());
			Assert.Equal(8, Prefs.loadSelectedCharacterId(0));
			Assert.Equal(4, Prefs.loadSelectedTrailId(0));
			Assert.Contains(4, Prefs.loadUnlockedShieldsId());
			Assert.Equal(new[] { PurchaseApi.i.productIdCharacterPack1, PurchaseApi.i.productIdCharacterPack2 }, Prefs.loadBoughtCharacterPack());
			Assert.True(Shop.packItems[1].soldOutLabel.activeSelf);
		}
	}
}
