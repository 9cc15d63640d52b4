// Stand-in for Google Play Games saved games (BasicApi.SavedGame): each save's data is kept in
// playgames_<name>.dat in the data folder and its description and played time in playgames.json;
// callbacks come at once. Without sign-in every call answers AuthenticationError.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Only two of the real statuses exist here. The real enum also has TimeoutError, InternalError
	/// and BadInputError, which this stub never gives.
	/// </summary>
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
		/// <summary>
		/// Null for a save that was never written.
		/// </summary>
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	public class SavedGameMetadataUpdate
	{
		internal string description;
		internal TimeSpan? playedTime;

		public class Builder
		{
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

			public Builder WithUpdatedDescription(string description)
			{
				update.description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				update.playedTime = newPlayedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return update;
			}
		}
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public string Filename;

		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }
	}

	class SavedGameClient : ISavedGameClient
	{
		PlayGamesPlatform platform;

		public SavedGameClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		static string dataPath(string filename)
		{
			return Path.Combine(Application.persistentDataPath, "playgames_" + filename + ".dat");
		}

		/// <summary>
		/// source and resolutionStrategy are ignored here, unlike in the real client. There is one
		/// local copy, so there is no network read and no conflict to resolve.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!platform.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}

			PlayGamesState.SavedGameInfo info;
			SavedGameMetadata metadata = new SavedGameMetadata { Filename = filename };
			if (PlayGamesState.load().savedGames.TryGetValue(filename, out info))
			{
				metadata.Description = info.description;
				metadata.TotalTimePlayed = TimeSpan.FromTicks(info.totalTimePlayedTicks);
			}
			System.Console.WriteLine("[PlayGames] opened saved game " + filename + (metadata.Description != null ? ": " + metadata.Description : " (new)"));
			callback(SavedGameRequestStatus.Success, metadata);
		}

		/// <summary>
		/// A save that was never written reads as no bytes.
		/// </summary>
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!platform.authenticated)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}

			string path = dataPath(((SavedGameMetadata) metadata).Filename);
			byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			System.Console.WriteLine("[PlayGames] read saved game " + ((SavedGameMetadata) metadata).Filename + ": " + data.Length + " bytes");
			completedCallback(SavedGameRequestStatus.Success, data);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!platform.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}

			SavedGameMetadata saved = (SavedGameMetadata) metadata;
			SavedGameMetadata written = new SavedGameMetadata
			{
				Filename = saved.Filename,
				Description = updateForMetadata.description ?? saved.Description,
				TotalTimePlayed = updateForMetadata.playedTime ?? saved.TotalTimePlayed
			};

			PlayGamesState state = PlayGamesState.load();
			state.savedGames[written.Filename] = new PlayGamesState.SavedGameInfo
			{
				description = written.Description,
				totalTimePlayedTicks = written.TotalTimePlayed.Ticks
			};
			File.WriteAllBytes(dataPath(written.Filename), updatedBinaryData);
			state.save();
			System.Console.WriteLine("[PlayGames] wrote saved game " + written.Filename + ": " + written.Description);
			callback(SavedGameRequestStatus.Success, written);
		}
	}
}
