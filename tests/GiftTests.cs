using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 12, the gifts, from the start.</summary>
	public class GiftTests
	{
		/// <summary>The first free gift is the fixed 100 diamonds, doubled by a video; the button then
		/// counts down to the next one and the notifications question follows. On a later launch the
		/// button offers the Twitter gift (booked on returning to the app), then the video gift.</summary>
		[Fact]
		public void TheFreeGiftThenTheTwitterAndVideoGiftsAddTheirDiamonds()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string free = play.Run("wait 3; screen; click MainMenuController.onGiftOpenClick; wait 1; "
					+ "click GiftRewardController.onClickDoubleAds; wait 0.5; screen; click MainMenuController.onGiftRewardSkipClick; wait 1; screen; "
					+ "click LocalNotificationsDialog.onYesClick");
				Assert.Contains("[Screen] Caption: Open me!", free.Substring(0, free.IndexOf("onGiftOpenClick")));
				Assert.Contains("[Analytics] double_reward {type=gift}", free);
				Assert.Contains("[Screen] GiftRewardText: +200", free);
				Assert.Contains("[Screen] Caption: Free gift in ", free.Substring(free.IndexOf("onGiftRewardSkipClick")));
				Assert.Contains("[Host] click LocalNotificationsDialog.onYesClick", free);
				Assert.Contains("\"diamonds\": 200", play.Prefs());
				Assert.Contains("\"local_notifications_state\": 1", play.Prefs());

				string social = play.Run("wait 3; screen; click MainMenuController.onGiftOpenClick; wait 1; pause; resume; wait 1; screen; "
					+ "click MainMenuController.onGiftRewardSkipClick; wait 1; screen; click MainMenuController.onGiftOpenClick; wait 1; screen; "
					+ "click MainMenuController.onGiftRewardSkipClick; wait 1", "16");
				Assert.Contains("[Application] OpenURL https://example.com/twitter-page", social);
				Assert.Contains("[Analytics] open_gift {type=twitter}", social);
				Assert.Contains("[Analytics] open_gift {type=ads}", social);
				Assert.Contains("[Screen] GiftRewardText: +25", social);
				Assert.Contains("\"diamonds\": 275", play.Prefs());
				Assert.Contains("\"twitter_gift_received\": 1", play.Prefs());
			}
		}

		/// <summary>Once the timer is due again, the free gift is drawn from the random rewards (here
		/// an item: a locked character, unlocked and selected); the notifications question, answered
		/// before, is not asked again.</summary>
		[Fact]
		public void ADueFreeGiftAfterTheFirstIsARandomRewardItemsIncluded()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				play.Run("wait 3; click MainMenuController.onGiftOpenClick; wait 1; click MainMenuController.onGiftRewardSkipClick; wait 1; "
					+ "click LocalNotificationsDialog.onNoClick");
				string prefs = Path.Combine(play.data, "prefs.json");
				File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"next_gift_timestamp\": \"\\d+\"", "\"next_gift_timestamp\": \"0\""));
				string run = play.Run("wait 3; screen; click MainMenuController.onGiftOpenClick; wait 1; screen; "
					+ "click MainMenuController.onGiftRewardSkipClick; wait 1; click LocalNotificationsDialog.onNoClick", "6");
				Assert.Contains("[Screen] Caption: Open me!", run);
				Assert.Contains("[Screen] GiftRewardText: Robot", run);
				Assert.Contains("[Host] nothing to click: LocalNotificationsDialog.onNoClick", run);
				Assert.Contains("\"unlocked_characters\": \"0|1|4\"", play.Prefs());
				Assert.Contains("\"selected_character\": 4", play.Prefs());
				Assert.Contains("\"diamonds\": 100", play.Prefs());
			}
		}
	}

	/// <summary>The free gift's timer and the random draw, on the model.</summary>
	public class GiftTimerAndDrawTests : GameTest
	{
		static GiftModel MakeGifts(int minutes, params GiftModel.GiftReward[] rewards)
		{
			Make<AdsManager>();
			return Make<GiftModel>(g =>
			{
				g.freeGiftFrequencyInMinutes = minutes;
				g.firstReward = new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Diamonds, amount = 100 };
				g.rewards = rewards;
			});
		}

		static M Items<M, D>() where M : VisualCustomizationModel<D> where D : VisualCustomizationItemData, new()
		{
			return Make<M>(m =>
			{
				m.items = new[] { new D { id = 0 }, new D { id = 1, cost = 100 } };
				m.freeItems = new[] { 0 };
				m.defaultItemId = 0;
			});
		}

		/// <summary>A frequency of 0 makes the gift due again at once; the due time is kept.</summary>
		[Fact]
		public void TheGiftIsDueOnceItsTimeIsReached()
		{
			GiftModel gifts = MakeGifts(0);
			gifts.setNewNextGiftTime();
			Assert.True(gifts.isFreeGiftAvailable());
			Assert.Equal(GiftModel.GiftType.Free, gifts.getTypeToShow());

			Launch();
			Assert.True(MakeGifts(30).isFreeGiftAvailable());
		}

		/// <summary>Helmets and trails drop out of the draw once all are owned; the share that no
		/// entry takes goes to the first entry, though its chance is 0.</summary>
		[Fact]
		public void OwnedItemKindsDropOutAndTheFirstEntryIsTheFallback()
		{
			ShieldVisualModel helmets = Items<ShieldVisualModel, ShieldVisualModel.ShieldData>();
			TrailsModel trails = Items<TrailsModel, TrailsModel.TrailData>();
			helmets.getUnlockedItemsId();
			trails.getUnlockedItemsId();
			Prefs.saveFirstRewardReceived(true);
			GiftModel gifts = MakeGifts(30,
				new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Boosts, amount = 1, probability = 0 },
				new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Helmet, probability = 0.5f },
				new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Trail, probability = 0.5f });
			GiftModel.GiftReward[] Drawn() { return Enumerable.Range(0, 50).Select(_ => gifts.getRandomGiftReward()).Distinct().OrderBy(r => r.type).ToArray(); }

			Assert.Equal(new[] { gifts.rewards[1], gifts.rewards[2] }, Drawn());
			trails.unlockItem(1);
			Assert.Equal(new[] { gifts.rewards[0], gifts.rewards[1] }, Drawn());
			helmets.unlockItem(1);
			Assert.Equal(new[] { gifts.rewards[0] }, Drawn());
		}
	}
}
