using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 5, the continue after a lost run of 10 lines or more.</summary>
	public class ContinueTests
	{
		/// <summary>A fall after 10 lines offers the continue with its countdown; too few diamonds
		/// open quick-buy (with the no-ads pack) and take nothing; the countdown running out shows
		/// the stats. On the replay a video continues the run from the last brick it stood on, and
		/// the next fall shows the stats without a second offer. Offline no video is offered: the
		/// cost in diamonds shows, and paying it (a dev build's 1000) revives the run.</summary>
		[Fact]
		public void TheCountdownEndsInTheStatsAndAVideoRevivesTheRunOnce()
		{
			using (Play play = new Play())
			{
				play.Run("wait 4; quit");
				string run = play.Run("wait 3; click MainMenuController.onStartNormalGameClick; wait 1.5; " + Jumps.Of("LRLRLLLRLRL")
					+ "wait 1; click ContinueGameController.continueGameForDiamonds; wait 0.5; screen; click QuickBuy.hide; wait 6; screen; "
					+ "click NormalStatsController.restartGame; wait 3; " + Jumps.Of("LLRRRRRLRLL") + "wait 1; screen; "
					+ "click ContinueGameController.continueGameForVideo; wait 1; screen; " + Jumps.Of("RLL") + "wait 1.5; screen");

				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("[Screen] ContinueCountdown: ", screens[1]);
				Assert.Contains("[Screen] Pack0Price: ", screens[1]);
				Assert.Contains("end_game.normal {time=2999, diamonds=1, deathCause=fall, continue_game=no, levelIndex=0, score=10,", screens[1]);
				Assert.Contains("[Screen] StatsScore: 10", screens[2]);
				Assert.Contains("[Screen] StatsDiamonds: 1", screens[2]);
				Assert.Contains("[Screen] ContinueCountdown: ", screens[3]);
				Assert.Contains("[Ads] rewarded video continue_game: watched", screens[3]);
				Assert.Contains("[Screen] ScoreCounter: 10", screens[4]);
				Assert.DoesNotContain("ContinueCountdown", screens[4] + screens[5]);
				Assert.Contains("end_game.normal {time=3599, diamonds=6, deathCause=fall, continue_game=ads, levelIndex=0, score=12,", screens[4]);
				Assert.Contains("[Screen] StatsScore: 12", screens[5]);
			}

			using (Play play = new Play { offline = true })
			{
				play.Run("wait 4; quit", devBuild: true);
				string run = play.Run("wait 3; click DiamondsController.onClick; click MainMenuController.onStartNormalGameClick; wait 1.5; "
					+ Jumps.Of("LRLRLLLRLRL") + "wait 1; screen; click ContinueGameController.continueGameForDiamonds; wait 1; "
					+ Jumps.Of("RLL") + "wait 1.5; screen", devBuild: true);
				string[] screens = run.Split("[Screen] DiamondsText");
				Assert.Contains("[Screen] ContinueCost: 5", screens[1]);
				Assert.Contains("[Screen] ScoreCounter: 13", screens[2]);
				Assert.DoesNotContain("StatsScore", screens[2]);
				Assert.Contains("\"diamonds\": 998", play.Prefs());
			}
		}
	}

	/// <summary>The rules of the continue: its cost, the one way to pay that it offers, and what
	/// each way does.</summary>
	public class ContinueRulesTests : RunInProcess
	{
		static ContinueGameController Offer { get { return GameOverController.i.continueGameController; } }

		/// <summary>Falls on line 11 or later, so that the continue is offered.</summary>
		void LoseFromLineTen()
		{
			ClimbAndJump((line, x) => line > 10 && Cell(line, x) == GameModel.BRICK_NONE);
			Run("wait 1");
			Assert.True(Offer.gameObject.activeSelf);
		}

		static void SetDiamonds(int diamonds)
		{
			DiamondsModel.i.removeDiamonds(DiamondsModel.i.diamonds);
			DiamondsModel.i.addDiamonds(diamonds);
		}

		/// <summary>Half the score, rounded to even (9 costs 4, 11 costs 6); in time attack, which
		/// scores nothing, half the line (13 costs 6).</summary>
		[Fact]
		public void TheCostIsHalfTheScoreOrInTimeAttackHalfTheLine()
		{
			StartRun();
			ClimbTo(9);
			Assert.Equal(4, Game.getContinueCost());
			ClimbTo(11);
			Assert.Equal(6, Game.getContinueCost());

			StartRun("onStartTimeAttackGameClick");
			ClimbTo(13);
			Assert.Equal(0, Game.scoreModel.getScore());
			Assert.Equal(6, Game.getContinueCost());
		}

		/// <summary>One button shows: premium for a premium player, else the video when an ad is ready
		/// and the device is online, else diamonds, with the cost coloured by whether it can be paid.</summary>
		[Fact]
		public void TheOfferShowsOneWayToPay()
		{
			StartRun();
			LoseFromLineTen();
			Assert.True(Offer.videoButton.activeSelf);
			Assert.False(Offer.diamondsButton.activeSelf || Offer.premiumButton.activeSelf);
			Assert.Equal(Game.getContinueCost().ToString(), Offer.diamondsText.text);

			try
			{
				Application.internetReachability = NetworkReachability.NotReachable;
				SetDiamonds(Game.getContinueCost() - 1);
				Offer.show();
				Assert.True(Offer.diamondsButton.activeSelf);
				Assert.False(Offer.videoButton.activeSelf || Offer.premiumButton.activeSelf);
				Assert.Equal(Offer.colorNegative, Offer.diamondsButton.GetComponent<UnityEngine.UI.Image>().color);
				SetDiamonds(Game.getContinueCost());
				Offer.show();
				Assert.Equal(Offer.colorPositive, Offer.diamondsButton.GetComponent<UnityEngine.UI.Image>().color);
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}

			AdsManager.i.removeAdsPurchased();
			Offer.show();
			Assert.True(Offer.premiumButton.activeSelf);
			Assert.False(Offer.videoButton.activeSelf || Offer.diamondsButton.activeSelf);
		}

		/// <summary>Too few diamonds open quick-buy, pause the countdown and take nothing; enough pay
		/// the cost and revive the run; a premium player's continue is free.</summary>
		[Fact]
		public void DiamondsPayTheCostAndPremiumIsFree()
		{
			StartRun();
			LoseFromLineTen();
			int cost = Game.getContinueCost();
			SetDiamonds(cost - 1);
			Run("click ContinueGameController.continueGameForDiamonds; wait 1");
			Assert.Same(QuickBuy.i, Game.currentPopup);
			Assert.True(Offer.paused);
			Assert.True(Game.isGameOver());
			Assert.Equal(cost - 1, DiamondsModel.i.diamonds);

			Run("click QuickBuy.hide; wait 0.5");
			Assert.False(Offer.paused);
			Assert.Same(Offer, Game.currentPopup);
			SetDiamonds(cost + 3);
			Run("click ContinueGameController.continueGameForDiamonds; wait 1");
			Assert.False(Game.isGameOver());
			Assert.Equal(3, DiamondsModel.i.diamonds);
			Assert.Equal(GameStats.CONTINUE_USED_DIAMONDS, GameStats.i.runContinueGameUsed);

			StartRun();
			AdsManager.i.removeAdsPurchased();
			LoseFromLineTen();
			int diamonds = DiamondsModel.i.diamonds;
			Run("click ContinueGameController.continueGameForFree; wait 1");
			Assert.False(Game.isGameOver());
			Assert.Equal(diamonds, DiamondsModel.i.diamonds);
			Assert.Equal(GameStats.CONTINUE_USED_PREMIUM, GameStats.i.runContinueGameUsed);
		}
	}
}
