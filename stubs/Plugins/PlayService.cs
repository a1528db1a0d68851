// Stands in for the Google Play games service plug-in: sign-in (GooglePlayConnection),
// leaderboards and achievements (GooglePlayManager), kept in memory for the process.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePlayConnectionResult
{
	public bool isSuccess;
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPAchievement
{
	public string id;
	public GPAchievementState state;
	public GPAchievementType type;
	public int currentSteps;
	public int totalSteps;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	// Signing in takes half a second.
	public void connect()
	{
		Debug.Log("[Play service] signing in");
		doNextFrame(() =>
		{
			state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("[Play service] signed in");
			dispatch("player_connected");
			dispatch("connection_result_received", new GooglePlayConnectionResult { isSuccess = true });
		}, 30);
	}

	public void disconnect()
	{
		Debug.Log("[Play service] signed out");
		state = GPConnectionState.STATE_DISCONNECTED;
		dispatchNextFrame("player_disconnected");
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	private Dictionary<string, int> bestScores = new Dictionary<string, int>();

	public void reportAchievementById(string id)
	{
		// An unknown id becomes a new achievement here. The plug-in's list holds only the
		// achievements loaded from the game's Play Games setup.
		GPAchievement ach = find(id, GPAchievementType.TYPE_STANDARD);
		ach.state = GPAchievementState.STATE_UNLOCKED;
		Debug.Log("[Play service] achievement " + id + " unlocked");
	}

	// steps: the caller sends its progress x 10000, so 10000 steps complete it.
	public void incrementAchievementById(string id, int steps)
	{
		GPAchievement ach = find(id, GPAchievementType.TYPE_INCREMENTAL);
		if (steps > 0)
		{
			ach.currentSteps = System.Math.Min(ach.currentSteps + steps, ach.totalSteps);
		}
		if (ach.currentSteps >= ach.totalSteps)
		{
			ach.state = GPAchievementState.STATE_UNLOCKED;
		}
		Debug.Log("[Play service] achievement " + id + " " + steps + " steps: " + describe(ach));
	}

	public void loadAchievements()
	{
		Debug.Log("[Play service] loading achievements");
		// Adds nothing to achievements, unlike the plug-in, which fills the dictionary from the
		// data it loads.
		doNextFrame(() =>
		{
			bool connected = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			dispatch("achievements_loaded", new GooglePlayResult { isSuccess = connected });
		});
	}

	public void submitScore(string board, int score)
	{
		int best;
		if (!bestScores.TryGetValue(board, out best) || score > best)
		{
			bestScores[board] = score;
		}
		Debug.Log("[Play service] score " + score + " sent to " + board + ", best " + bestScores[board]);
	}

	public void showLeaderBoardsUI()
	{
		StringBuilder line = new StringBuilder("[Play service] leaderboards:");
		if (bestScores.Count == 0)
		{
			line.Append(" no scores yet");
		}
		foreach (KeyValuePair<string, int> board in bestScores)
		{
			line.Append(" " + board.Key + " best " + board.Value + ";");
		}
		Debug.Log(line.ToString());
	}

	public void showLeaderBoard(string name)
	{
		int best;
		if (bestScores.TryGetValue(name, out best))
		{
			Debug.Log("[Play service] leaderboard " + name + ": best " + best);
		}
		else
		{
			Debug.Log("[Play service] leaderboard " + name + ": no score yet");
		}
	}

	/// <summary>
	/// Only logs the list; the plug-in opens the Play Games achievements screen.
	/// </summary>
	public void showAchievementsUI()
	{
		StringBuilder line = new StringBuilder("[Play service] achievements:");
		if (achievements.Count == 0)
		{
			line.Append(" none yet");
		}
		foreach (GPAchievement ach in achievements.Values)
		{
			line.Append(" " + ach.id + " " + describe(ach) + ";");
		}
		Debug.Log(line.ToString());
	}

	private GPAchievement find(string id, GPAchievementType type)
	{
		GPAchievement ach;
		if (!achievements.TryGetValue(id, out ach))
		{
			ach = new GPAchievement();
			ach.id = id;
			ach.type = type;
			ach.state = GPAchievementState.STATE_REVEALED;
			// Every incremental achievement gets 10000 total steps here. The real ones take the
			// total set for each in the game's Play Games setup.
			ach.totalSteps = (type == GPAchievementType.TYPE_INCREMENTAL) ? 10000 : 0;
			achievements[id] = ach;
		}
		return ach;
	}

	private static string describe(GPAchievement ach)
	{
		string state = (ach.state == GPAchievementState.STATE_UNLOCKED) ? "unlocked" : "locked";
		if (ach.type == GPAchievementType.TYPE_INCREMENTAL)
		{
			return state + " " + ach.currentSteps + "/" + ach.totalSteps;
		}
		return state;
	}
}
