using System.Collections.Generic;

/// <summary>
/// Sent to Achievements and analytics when a run ends: the mode name (GameModel.getGameModeName)
/// and the run's values by name ("score", "time", "diamonds" ...).
/// </summary>
public class EndGameEvent
{
	private string gameModeName;
	private Dictionary<string, object> data;

	public EndGameEvent(string gameModeName, Dictionary<string, object> data)
	{
		this.gameModeName = gameModeName;
		this.data = data;
	}

	public string getGameModeName()
	{
		return gameModeName;
	}

	public Dictionary<string, object> getData()
	{
		return data;
	}
}
