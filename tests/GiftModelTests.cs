/*
 * Tests GiftModel's choice of which gift kind to show and its reward draw. Each gift model gets a
 * 30-minute free gift frequency, a Boosts first reward and two random rewards at 0.5 each:
 * diamonds and a character.
 */
using System.Linq;
using Xunit;
using GiftType = GiftModel.GiftType;

namespace Game.Tests
{
	public class GiftModelTests : GameTest
	{
		static GiftModel MakeGifts()
		{
			Make<AdsManager>();
			return Make<GiftModel>(g =>
			{
				g.freeGiftFrequencyInMinutes = 30;
				g.firstReward = new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Boosts, amount = 1 };
				g.rewards = new[]
				{
					new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Diamonds, amount = 50, probability = 0.5f },
					new GiftModel.GiftReward { type = GiftModel.GiftRewardType.Character, probability = 0.5f },
				};
			});
		}

		/// <summary>
		/// Samples 200 calls, then keeps the distinct kinds sorted by enum value, so a random
		/// choice compares as the fixed set of kinds it can return.
		/// </summary>
		static GiftType[] Shown(GiftModel gifts)
		{
			return Enumerable.Range(0, 200).Select(_ => gifts.getTypeToShow()).Distinct().OrderBy(t => t).ToArray();
		}

		[Fact]
		public void TheFreeGiftIsShownWhenDueAndOtherwiseAnAvailableKind()
		{
			GiftModel gifts = MakeGifts();
			Assert.Equal(new[] { GiftType.Free }, Shown(gifts));
			// The next gift time is saved, so after the relaunch on the same data the free gift is
			// no longer available.
			gifts.setNewNextGiftTime();

			Launch();
			gifts = MakeGifts();
			Assert.False(gifts.isFreeGiftAvailable());
			Assert.Equal(new[] { GiftType.None, GiftType.Free, GiftType.Twitter, GiftType.Video }, Shown(gifts));
			// Once the Twitter gift counts as received, Twitter drops out of the kinds shown.
			Prefs.saveTwitterGiftReceived(true);
			Assert.Equal(new[] { GiftType.None, GiftType.Free, GiftType.Video }, Shown(gifts));
		}

		[Fact]
		public void TheFirstGiftIsTheFirstRewardThenNoCharacterOnceAllAreUnlocked()
		{
			CharactersModel characters = Make<CharactersModel>(c =>
			{
				c.items = new[] { new CharactersModel.CharacterData { id = 1 }, new CharactersModel.CharacterData { id = 2, cost = 100 } };
				// Only character 1 is free, so character 2, costing 100, is the one locked item a
				// Character reward can give.
				c.freeItems = new[] { 1 };
				c.defaultItemId = 1;
			});
			characters.getUnlockedItemsId();
			GiftModel gifts = MakeGifts();
			// The first draw returns the firstReward object itself; later draws come from rewards.
			Assert.Same(gifts.firstReward, gifts.getRandomGiftReward());
			Assert.Equal(gifts.rewards, Enumerable.Range(0, 50).Select(_ => gifts.getRandomGiftReward()).Distinct().OrderBy(r => r.type));
			characters.unlockItem(2);
			// With character 2 unlocked every character is owned, so the Character reward drops
			// out and only the diamonds reward is drawn.
			Assert.Equal(new[] { gifts.rewards[0] }, Enumerable.Range(0, 50).Select(_ => gifts.getRandomGiftReward()).Distinct());
		}
	}
}
