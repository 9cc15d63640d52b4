using Xunit;

namespace Game.Tests
{
	/// <summary>Job 9: characters, shields and trails: select owned ones, buy locked ones.</summary>
	public class CustomizeTests
	{
		/// <summary>A locked character costs more than the player has: quick-buy. With diamonds it is
		/// bought and selected; a shield (its tab opens with the shield skill) and a trail are bought,
		/// then the random trail is selected; the next run wears them.</summary>
		[Fact]
		public void LockedItemsAreBoughtAndSelectedAndKept()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				// The selectors of the lists: characters 0-8 (@1-@9), shields 0-4 (@10-@14), trails 0-4 (@15-@19).
				string run = play.Run("wait 4; click MainMenuController.onCharacterCustomizationClick; wait 0.5; "
					+ "click CustomizeCharacterController.focusOnItem ItemSelector(Clone)@3; click CustomizeCharacterController.buttonClick; wait 0.5; screen; "
					+ "click QuickBuy.hide; wait 0.5; click DiamondsController.onClick; click CustomizeCharacterController.buttonClick; screen; back; wait 1; "
					+ "click MainMenuController.onSkillsClick; wait 0.5; click ShieldSkill.onUpgradeClick; back; wait 1; "
					+ "click MainMenuController.onCharacterCustomizationClick; wait 0.5; click CustomizeCharacterController.showShieldSelection; "
					+ "click CustomizeCharacterController.focusOnItem ItemSelector(Clone)@11; click CustomizeCharacterController.buttonClick; "
					+ "click CustomizeCharacterController.showTrailSelection; click CustomizeCharacterController.focusOnItem ItemSelector(Clone)@16; "
					+ "click CustomizeCharacterController.buttonClick; click CustomizeCharacterController.focusOnItem RandomTrail; back; wait 1", devBuild: true);

				string[] parts = run.Split("[Host] click QuickBuy.hide");
				Assert.Contains("[Screen] CharacterName: Dice", parts[0]);
				Assert.Contains("[Screen] ItemCost: 100", parts[0]);
				Assert.Contains("[Screen] Pack1Price:", parts[0]);
				Assert.DoesNotContain("ItemCost", parts[1].Substring(0, parts[1].IndexOf("onSkillsClick")));
				string prefs = play.Prefs();
				Assert.Contains("\"unlocked_characters\": \"0|1|2\"", prefs);
				Assert.Contains("\"unlocked_shields\": \"0|1\"", prefs);
				Assert.Contains("\"unlocked_trails\": \"0|1\"", prefs);
				Assert.Contains("\"diamonds\": 500", prefs);

				Assert.Contains("start_game {character=Dice, trail=Random, game_mode=normal, control_method=swipe, shield=Knight}",
					play.Run("wait 4; click MainMenuController.onStartNormalGameClick; wait 1"));
			}
		}
	}
}
