using System;
using System.Collections.Generic;
using System.Reflection;
using Example;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Host events for a line of jumps, as a player swipes them: L and R, each followed by a
	/// wait.</summary>
	public static class Jumps
	{
		public static string Of(string moves, string wait = "0.25")
		{
			string events = "";
			foreach (char move in moves)
				events += (move == 'L' ? "swipe left" : "swipe right") + "; wait " + wait + "; ";
			return events;
		}
	}

	/// <summary>
	/// The start in this process (example/'s scenes and player loop, driven by host events), so that
	/// a test can look at the run between events: the lines built, where the square stands.
	/// </summary>
	public abstract class RunInProcess : GameTest
	{
		HostLoop host;

		/// <summary>A launch: GameTest's (caches cleared, objects gone, prefs read again) without its
		/// asleep progress sync, as the scene brings its own; no billing set-up or special offer
		/// start left from an earlier launch in this process.</summary>
		protected void Start(string events)
		{
			Launch();
			Host.Reset();
			typeof(PurchaseApi).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			SpecialOfferController.init = false;
			host = new HostLoop();
			host.Start();
			Run(events);
		}

		protected void Run(string events)
		{
			foreach (string e in events.Split("; ")) host.Execute(e);
		}

		bool installed;

		/// <summary>A run of the mode started from the menu (after a first launch, on a fresh install).</summary>
		protected void StartRun(string startClick = "onStartNormalGameClick")
		{
			if (!installed) Start("wait 4; quit");
			installed = true;
			Start("wait 3; click MainMenuController." + startClick + "; wait 1.5");
		}

		protected static GameController Game { get { return GameController.i; } }

		protected static T Field<T>(object owner, string name)
		{
			return (T) owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		protected static List<GameController.LineConfig> Lines { get { return Field<List<GameController.LineConfig>>(Game, "lines"); } }

		protected static int X { get { return Field<int>(Game, "currentX"); } }

		/// <summary>The brick a jump lands on: odd lines sit half a brick left of even ones, so from an
		/// even line left keeps the index and right adds one; from an odd line left takes one off
		/// and right keeps it.</summary>
		protected static int Landing(int line, int x, bool left)
		{
			return line % 2 == 0 ? (left ? x : x + 1) : (left ? x - 1 : x);
		}

		/// <summary>What lies at a cell of a line; outside the line, nothing.</summary>
		protected static int Cell(int line, int x)
		{
			return x < 0 || x >= GameModel.BRICKS_PER_LINE ? GameModel.BRICK_NONE : Lines[line].bricks[x];
		}

		protected void Jump(bool left)
		{
			Run(left ? "swipe left; wait 0.25" : "swipe right; wait 0.25");
		}

		/// <summary>Jumps up to the given line, each time onto a brick the square can stand on (left
		/// first).</summary>
		protected void ClimbTo(int line)
		{
			while (Game.getCurrentLine() < line)
			{
				if (Game.isGameOver()) throw new InvalidOperationException("The run ended on line " + Game.getCurrentLine() + " (" + GameStats.i.runDeathCause + ").");
				int here = Game.getCurrentLine();
				Jump(Game.isHarmlessBrick(here + 1, Landing(here, X, true)));
			}
		}

		/// <summary>Climbs until a jump (left first) would land where wanted (the line,
		/// the index), and takes it. Returns where the square stood before that jump.</summary>
		protected Vector3 ClimbAndJump(Func<int, int, bool> wanted)
		{
			while (true)
			{
				int here = Game.getCurrentLine(), x = X;
				Vector3 stand = Game.square.transform.position;
				foreach (bool left in new[] { true, false })
				{
					if (wanted(here + 1, Landing(here, x, left)))
					{
						Jump(left);
						return stand;
					}
				}
				ClimbTo(here + 1);
			}
		}
	}
}
