/*
 * Tests the three VisualCustomizationModel kinds through one generic helper, on four items: a free
 * default, two bought and one reward item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class VisualCustomizationModelTests : GameTest
	{
		/// <summary>Item 10 is free, 11 and 12 are bought, 13 is only a reward.</summary>
		static M MakeModel<M, D>() where M : VisualCustomizationModel<D> where D : VisualCustomizationItemData, new()
		{
			return Make<M>(m =>
			{
				m.items = new[]
				{
					new D { id = 10 }, new D { id = 11, cost = 50 }, new D { id = 12, cost = 80 },
					new D { id = 13, cost = 100, rewardItem = true },
				};
				m.freeItems = new[] { 10 };
				m.defaultItemId = 10;
			});
		}

		/// <summary>
		/// Unlocks an item, relaunches and checks that the unlock was saved for this model kind.
		/// </summary>
		static void UnlocksAreKept<M, D>() where M : VisualCustomizationModel<D> where D : VisualCustomizationItemData, new()
		{
			M model = MakeModel<M, D>();
			Assert.True(model.isItemUnlocked(10));
			Assert.False(model.isItemUnlocked(11));
			model.unlockItem(11);

			Launch();
			model = MakeModel<M, D>();
			// 10 is unlocked as a free item; 11 was saved; 12 and the reward 13 are not.
			Assert.Equal(new[] { 10, 11 }, model.getUnlockedItemsId());
			// All normal items needs 11 and 12 too; the reward item 13 is left out of the check.
			Assert.False(model.isAllNormalItemsUnlocked());
			model.unlockItem(12);
			Assert.True(model.isAllNormalItemsUnlocked());
		}

		[Fact]
		public void UnlocksAreKeptEachUnderItsOwnModel()
		{
			UnlocksAreKept<CharactersModel, CharactersModel.CharacterData>();
			UnlocksAreKept<ShieldVisualModel, ShieldVisualModel.ShieldData>();
			UnlocksAreKept<TrailsModel, TrailsModel.TrailData>();
		}

		[Fact]
		public void TheRandomLockedItemIsTheIdOfALockedBoughtItem()
		{
			TrailsModel trails = MakeModel<TrailsModel, TrailsModel.TrailData>();
			// Fifty draws give only 11 and 12: neither the free item nor the reward item is drawn.
			Assert.Equal(new[] { 11, 12 }, Enumerable.Range(0, 50).Select(_ => trails.getRandomLockedItemId()).Distinct().OrderBy(id => id));
			trails.unlockItem(11);
			Assert.Equal(new[] { 12 }, Enumerable.Range(0, 20).Select(_ => trails.getRandomLockedItemId()).Distinct());
		}

		/// <summary>A locked reward item shows its lock view; unlocked, its own sprite again.</summary>
		[Fact]
		public void AnUnlockedRewardItemShowsItsOwnSprite()
		{
			Make<DiamondsModel>();
			CharactersModel.CharacterData data = new CharactersModel.CharacterData { id = 6, rewardItem = true, sprite = new Sprite(), lockView = new Sprite() };
			VisualItemSelector selector = Make<VisualItemSelector>(s => { s.image = s.gameObject.AddComponent<Image>(); s.lockGameObject = new GameObject("Lock"); });
			selector.setCharacterData(data);
			// The lock is set after the data, and the assert below expects the data's lockView on
			// the image then.
			selector.isLocked = true;
			Assert.Same(data.lockView, selector.image.sprite);
			selector.removeLock();
			Assert.Same(data.sprite, selector.image.sprite);
		}
	}
}
