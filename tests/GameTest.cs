using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test is a fresh install: its own empty data folder, then a launch.</summary>
	public abstract class GameTest : IDisposable
	{
		readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("GAME_DATA", dataFolder);
			Launch();
		}

		/// <summary>A launch of the app on the same data folder: the static caches that a cloud load
		/// clears are cleared, every object is gone, the prefs are read from disk again, and the
		/// progress sync that every Prefs setter reports to is there (asleep: its Start, which reads
		/// the tutorial and mission managers, is left to the tests that start it).</summary>
		protected static void Launch()
		{
			foreach (GameObject go in GameProgressManager.objectToDestroy)
				go.GetComponent<IDestroyObject>()?.Clean();
			GameProgressManager.objectToDestroy.Clear();
			Host.Reset();
			Prefs.autosave = true;
			GameModel.reset();
			UnityEngine.Random.InitState(1);
			Make<GameProgressManager>().enabled = false;
		}

		/// <summary>Adds a script as a scene does: inspector fields set before Awake.</summary>
		protected static T Make<T>(Action<T> inspector = null) where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T component = go.AddComponent<T>();
			inspector?.Invoke(component);
			go.SetActive(true);
			return component;
		}

		protected static void Frame() { Host.Frame(1f / 60); }

		public void Dispose()
		{
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}
	}
}
