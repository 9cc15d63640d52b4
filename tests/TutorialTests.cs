using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 21, the tutorial, from the start.</summary>
	public class TutorialTests
	{
		const string Fall = "swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 3; ";

		/// <summary>What the output shows after the given event, up to the next click.</summary>
		static string After(string run, string evt)
		{
			string rest = run.Substring(run.IndexOf("[Host] " + evt) + 1);
			int next = rest.IndexOf("[Host] click");
			return next < 0 ? rest : rest.Substring(0, next);
		}

		/// <summary>The onboarding runs complete the first mission: the missions step shows (Play
		/// waits for it), then the claim step; diamonds enough for a shield upgrade bring the skills
		/// step, then the upgrade step; with both done, the play step shows and Play hides it. None
		/// shows again on the next launch.</summary>
		[Fact]
		public void EachStepShowsWhenItsConditionsHoldAndHidesForGoodWhenActedOn()
		{
			using (Play play = new Play())
			{
				play.Run("wait 2; " + Fall + Fall + "quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1; screen; click DiamondsController.onClick; "
					+ "click MainMenuController.onMissionClick; wait 1; screen; click MissionSlot1.onClaimClick; wait 4; click LevelUpView.hide; wait 1; "
					+ "back; wait 1; screen; click MainMenuController.onSkillsClick; wait 1; screen; click ShieldSkill.onUpgradeClick; wait 1; "
					+ "back; wait 1; screen; click MainMenuController.onStartNormalGameClick; wait 1.5; screen", devBuild: true);
				string play1 = After(run, "click MainMenuController.onStartNormalGameClick");
				Assert.Contains("[Screen] TutorialLabel: Tap here to see your missions.", play1);
				Assert.DoesNotContain("ScoreCounter", play1);
				Assert.Contains("[Screen] TutorialLabel: Mission done! Claim your reward.", After(run, "click MainMenuController.onMissionClick"));
				Assert.Contains("[Screen] TutorialLabel: Tap here to upgrade your skills.", After(run, "click LevelUpView.hide"));
				Assert.Contains("[Screen] TutorialLabel: Spend diamonds to upgrade a skill.", After(run, "click MainMenuController.onSkillsClick"));
				Assert.Contains("[Screen] TutorialLabel: Tap play to start climbing.", After(run, "click ShieldSkill.onUpgradeClick"));
				string play2 = run.Substring(run.LastIndexOf("onStartNormalGameClick"));
				Assert.Contains("[Screen] ScoreCounter: 0", play2);
				Assert.DoesNotContain("TutorialLabel", play2);
				foreach (string step in new[] { "main_menu_mission", "mission_claim_button", "main_menu_skill", "skills_upgrade_button", "mission_play_button" })
					Assert.Contains("\"" + step + "\": 0", play.Prefs());

				Assert.DoesNotContain("TutorialLabel", play.Run("wait 3; screen; click MainMenuController.onMissionClick; wait 1; screen"));
			}
		}
	}

	/// <summary>Job 21: the tutorial manager alone.</summary>
	public class TutorialManagerTests : GameTest
	{
		/// <summary>A step hidden before its delay has run out stays hidden; a step's elements go back
		/// into their parent in their own order.</summary>
		[Fact]
		public void AHiddenStepStaysHiddenAndPutsItsElementsBack()
		{
			Transform parent = new GameObject("Parent").transform;
			Transform[] children = "XABY".Select(c => new GameObject(c.ToString()).transform).ToArray();
			foreach (Transform child in children) child.SetParent(parent);
			TutorialManager tutorial = Make<TutorialManager>(t =>
			{
				t.animator = t.gameObject.AddComponent<Animator>();
				t.tutorialLabel = new GameObject("Label").AddComponent<Text>();
				t.tutorialAvatar = new GameObject("Avatar").AddComponent<Image>();
				t.fadeMaskTransform = (RectTransform) new GameObject("Fade", typeof(RectTransform)).transform;
				t.elementContainer = new GameObject("Container").transform;
				t.steps = new[]
				{
					new TutorialStep { tutorialId = "late", tutorialElementToShow = new GameObject[0], elementToShow = new Transform[0] },
					new TutorialStep { tutorialId = "two", tutorialElementToShow = new GameObject[0], elementToShow = new[] { children[1], children[2] }, parentContainer = parent },
				};
			});
			tutorial.TryShowTutorialStep("late", 1);
			tutorial.HideTutorial("late", null);
			Host.Frame(1.5f);
			Frame();
			Assert.False(tutorial.animator.GetBool("show"));

			tutorial.TryShowTutorialStep("two");
			tutorial.ShowedHandler();
			Assert.Equal(2, tutorial.elementContainer.childCount);
			tutorial.HideTutorial("two", null);
			Assert.Equal("XABY", string.Concat(children.OrderBy(child => child.GetSiblingIndex()).Select(child => child.name)));
		}
	}
}
