// Test helper: starts the host from a clean slate (no saved settings, a fixed random seed, the
// Play service signed out), as a new start of the program on a new phone would be.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Run
{
	// saved: the settings kept from earlier sessions, set before the program starts.
	public static void Start(int level, Action saved = null, int seed = 1)
	{
		Player.Reset();
		Player.output = null;
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(seed);
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		Everyplay.StopRecording();
		if (saved != null) saved();
		Host.Start(level);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Host.Command(command);
	}

	public static bool Shows(string line) { return Host.Screen().Contains(line); }

	// A player who has been through the tutorial and the intro levels.
	public static void Returning()
	{
		PlayerPrefs.SetInt("TutorialFlags", 0);
	}

	public static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static bool Printed(string text) { return Player.log.Any(l => l.Contains(text)); }

	public static void NoErrors() { Assert.Empty(Player.errors); }
}
