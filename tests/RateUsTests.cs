using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 22, rate us, from the start.</summary>
	public class RateUsTests
	{
		/// <summary>The path of seed 1's first menu run up to line 12; then three left swipes fall.</summary>
		static readonly string[] Climb = { "left", "right", "left", "right", "left", "left", "left", "right", "left", "right", "right", "left" };

		/// <summary>A new best of 13 (at least the popup's 10) offers the rating once the stats show;
		/// rating opens the store link and is kept, so it is not offered again.</summary>
		[Fact]
		public void ANewBestOffersTheRatingWhichOpensTheStore()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; "
					+ string.Concat(Climb.Select(m => "swipe " + m + "; wait 0.5; "))
					+ "swipe left; wait 0.5; swipe left; wait 0.5; swipe left; wait 1; click GameOverController.hideContinueShowStats; wait 2; screen; "
					+ "click RateUsPopup.onRateClick; wait 1");
				Assert.Contains("[Screen] StatsBestScore: 13", run);
				Assert.Contains("[Analytics] open_rate_us", run.Substring(run.IndexOf("hideContinueShowStats")));
				Assert.Contains("[Application] OpenURL market://details?id=com.example.jumpingsquare", run.Substring(run.IndexOf("onRateClick")));
				Assert.Contains("\"rate_us_available\": 0", play.Prefs());
			}
		}
	}

	/// <summary>RateUsPopup's rule: a score of at least minScore, not rated yet, and no runs left
	/// to wait after a Later.</summary>
	public class RateUsCounterTests : GameTest
	{
		[Fact]
		public void LaterWaitsTheDelayInRunsAndRatingEndsTheOffers()
		{
			GameObject scene = new GameObject("GameController");
			scene.SetActive(false);
			GameController.i = scene.AddComponent<GameController>();
			GameController.i.androidStoreLink = "market://store";
			Make<AnalyticsManager>();
			Make<AudioManager>(a =>
			{
				a.soundModel = a.gameObject.AddComponent<SoundModel>();
				foreach (string field in new[] { "sounds", "musics" })
				{
					FieldInfo f = typeof(AudioManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
					f.SetValue(a, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
			});
			RateUsPopup rateUs = Make<RateUsPopup>(r =>
			{
				r.animator = r.gameObject.AddComponent<Animator>();
				r.minScore = 10;
				r.gamesDelay = 2;
			});
			Frame();
			bool Offered(int score)
			{
				rateUs.animator.SetBool("show", false);
				rateUs.tryOpenRateUsPopup(score);
				return rateUs.animator.GetBool("show");
			}

			Assert.False(Offered(9));
			Assert.True(Offered(10));
			rateUs.onBackButtonHandler();
			Assert.Equal(2, Prefs.loadRateUsGameDelayCount());
			Assert.False(Offered(50));
			rateUs.updateRateUsGameCounter();
			Assert.False(Offered(50));
			rateUs.updateRateUsGameCounter();
			rateUs.updateRateUsGameCounter();
			Assert.Equal(0, Prefs.loadRateUsGameDelayCount());
			Assert.True(Offered(50));

			rateUs.onRateClick();
			Assert.False(Offered(100));
			Launch();
			Assert.False(Prefs.loadRateUsAvailable());
		}
	}
}
