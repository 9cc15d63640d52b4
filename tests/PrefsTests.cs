/*
 * Checks what Prefs keeps across a Launch: lists are written to disk as soon as they are saved,
 * even with autosave off, while scalar values saved after autosave goes off are lost unless Save
 * is called before the Launch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PrefsTests : GameTest
	{
		[Fact]
		public void ListPrefsAreWrittenToDiskAtOnceAndReadBackInOrder()
		{
			Prefs.autosave = false;
			Prefs.saveUnlockedTrailsId(new List<int> { 3 });
			Prefs.saveBoughtCharacterPack(new List<string> { "pack1", "pack2" });
			Prefs.saveNotificationMessages(new[] { true, false, true });
			Prefs.saveUnlockedCharacters(new List<int> { 1, 2, 7 });

			Launch();
			Assert.Equal(new[] { 1, 2, 7 }, Prefs.loadUnlockedCharacters());
			Assert.Equal(new[] { 3 }, Prefs.loadUnlockedTrailsId());
			Assert.Empty(Prefs.loadUnlockedShieldsId());
			Assert.Equal(new[] { "pack1", "pack2" }, Prefs.loadBoughtCharacterPack());
			// Asked for five, it gives back the three values that were saved.
			Assert.Equal(new[] { true, false, true }, Prefs.loadNotificationMessages(5));
		}

		[Fact]
		public void ScalarPrefsWaitForSaveWhileAutosaveIsOff()
		{
			Prefs.saveSkillsBoostTimestamp(4102444800L);
			Prefs.saveUnlockHardMode(true);
			Prefs.autosave = false;
			Prefs.saveDiamonds(50);
			Prefs.saveTwitterGiftReceived(true);

			Launch();
			Assert.Equal(4102444800L, Prefs.loadSkillsBoostTimestamp());
			Assert.True(Prefs.loadUnlockHardMode());
			// These two were saved after autosave went off and never saved to disk, so the
			// relaunch reads their defaults: 0 diamonds and no gift.
			Assert.Equal(0, Prefs.loadDiamonds());
			Assert.False(Prefs.loadTwitterGiftReceived());

			Prefs.autosave = false;
			Prefs.saveDiamonds(50);
			Prefs.Save();
			Launch();
			Assert.Equal(50, Prefs.loadDiamonds());
		}
	}
}
