using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 14: the settings popup and the control method offer.</summary>
	public class SettingsTests
	{
		/// <summary>Sound and music go off; local notifications go on (the next trip to the background
		/// schedules them) and off again; the control method popup opened from settings sets tap and
		/// gives settings back; back closes settings. The dev build shows the console button, a
		/// release build doesn't; the choices are kept.</summary>
		[Fact]
		public void SettingsSwitchSoundMusicNotificationsAndTheControlMethod()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 4; pause; resume; click SettingsController.open; wait 0.5; click MusicButton.onClick; "
					+ "click NotificationsButton.onClick; pause; resume; click NotificationsButton.onClick; pause; resume; "
					+ "click SettingsViewController.onSelectControlMethodClick; wait 0.5; click SelectControlMethod.setTapControlMethod; wait 1; "
					+ "click SoundButton.onClick; back; wait 0.5; click SoundButton.onClick; screen", devBuild: true);

				Assert.Equal(2, Regex.Matches(run, @"\[Notifications\] scheduled").Count);
				Assert.Contains("scheduled", run.Split("click NotificationsButton.onClick")[1]);
				Assert.DoesNotContain("scheduled", run.Split("click NotificationsButton.onClick")[2]);
				Assert.Contains("[Host] click SoundButton.onClick", run);
				Assert.Contains("[Host] nothing to click: SoundButton.onClick", run);
				Assert.Contains("[Screen] ConsoleCaption: Console", run);

				Assert.DoesNotContain("ConsoleCaption", play.Run("wait 4; screen"));
				string prefs = play.Prefs();
				Assert.Contains("\"sound_state\": 0", prefs);
				Assert.Contains("\"music_state\": 0", prefs);
				Assert.Contains("\"input_mode\": 1", prefs);
				Assert.Contains("\"local_notifications_state\": 2", prefs);
			}
		}

		/// <summary>The first three games offer no control method; the fourth does (tap is chosen),
		/// and a later game doesn't again, in the chosen mode.</summary>
		[Fact]
		public void TheControlMethodIsOfferedOnceOnTheFourthGame()
		{
			using (Play play = new Play())
			{
				string first = play.Run("wait 3; swipe left; swipe left; wait 3; swipe left; swipe left; wait 3; "
					+ "click SelectControlMethod.setSwipeControlMethod; swipe left; swipe left; wait 3; click SelectControlMethod.setTapControlMethod");
				Assert.Equal(4, Regex.Matches(first, "start_game").Count);
				Assert.Contains("[Host] nothing to click: SelectControlMethod.setSwipeControlMethod", first);
				Assert.Contains("[Host] click SelectControlMethod.setTapControlMethod", first);

				// The claimable mission's tutorial step holds the Play button until the mission is claimed.
				string next = play.Run("wait 4; click MainMenuController.onMissionClick; wait 1; click MissionSlot1.onClaimClick; wait 4; "
					+ "click LevelUpView.hide; wait 1; back; wait 1; click MainMenuController.onStartNormalGameClick; wait 1; click SelectControlMethod.setSwipeControlMethod");
				Assert.Contains("start_game {character=Cube, trail=Dust, game_mode=normal, control_method=tap", next);
				Assert.Contains("[Host] nothing to click: SelectControlMethod.setSwipeControlMethod", next);
				Assert.Contains("\"ask_for_control_method\": 4", play.Prefs());
			}
		}
	}

	/// <summary>Muted sound plays nothing; muted music plays silent; both states are kept. The close
	/// button hides the settings panel.</summary>
	public class SoundStateTests : GameTest
	{
		Sound click = new Sound { name = "click", clip = new AudioClip() };
		Music music = new Music { name = "JumpingJoe_music_01", clip = new AudioClip() };

		SoundModel MakeAudio()
		{
			Make<AudioManager>(a =>
			{
				typeof(AudioManager).GetField("sounds", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(a, new[] { click });
				typeof(AudioManager).GetField("musics", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(a, new[] { music });
			});
			SoundModel model = Make<SoundModel>();
			AudioManager.i.soundModel = model;
			Frame();
			AudioManager.i.PlayMusic(GameModel.GameMode.Normal);
			return model;
		}

		[Fact]
		public void MutedSoundAndMusicAreSilentAndKept()
		{
			SoundModel model = MakeAudio();
			AudioManager.i.PlaySound("click");
			Assert.True(click.source.isPlaying);
			Assert.True(music.source.volume > 0);

			model.setSoundState(SoundModel.SoundState.Mute);
			Assert.False(click.source.isPlaying);
			AudioManager.i.PlaySound("click");
			Assert.False(click.source.isPlaying);
			model.setMusicState(SoundModel.SoundState.Mute);
			Assert.True(music.source.isPlaying);
			Assert.Equal(0, music.source.volume);

			Launch();
			click = new Sound { name = "click", clip = new AudioClip() };
			music = new Music { name = "JumpingJoe_music_01", clip = new AudioClip() };
			model = MakeAudio();
			Assert.Equal(SoundModel.SoundState.Mute, model.getSoundState());
			Assert.Equal(0, music.source.volume);
			AudioManager.i.PlaySound("click");
			Assert.False(click.source.isPlaying);

			model.setMusicState(SoundModel.SoundState.On);
			Assert.True(music.source.volume > 0);
		}

		[Fact]
		public void TheCloseButtonHidesTheSettingsPanel()
		{
			MakeAudio();
			SettingsController settings = Make<SettingsController>(s => s.gameObject.AddComponent<Animator>());
			settings.show();
			settings.close();
			Assert.Equal(0, settings.GetComponent<Animator>().GetInteger("state"));
		}
	}
}
