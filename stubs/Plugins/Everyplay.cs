// Stands in for the Everyplay video recording plug-in: always ready, keeps recording state and
// counts finished recordings; playing, sharing and its screen are printed.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);

	private static ReadyForRecordingDelegate readyListeners;
	private static bool recording;
	private static bool paused;
	private static int recordings;
	private static Dictionary<string, object> metadata = new Dictionary<string, object>();
	private static string lastMetadata = "";

	// The recorder is ready: each new listener is told so at once.
	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add
		{
			readyListeners += value;
			if (value != null)
			{
				value(true);
			}
		}
		remove
		{
			readyListeners -= value;
		}
	}

	public static bool IsRecordingSupported()
	{
		// Always true here; Everyplay itself answers by whether the device can record.
		return true;
	}

	public static bool IsRecording()
	{
		return recording;
	}

	public static bool IsPaused()
	{
		return paused;
	}

	public static void StartRecording()
	{
		if (recording)
		{
			return;
		}
		recording = true;
		paused = false;
		Debug.Log("[Everyplay] recording " + (recordings + 1) + " started");
	}

	// Completes the recording: it becomes the last one.
	public static void StopRecording()
	{
		if (!recording)
		{
			return;
		}
		recording = false;
		paused = false;
		recordings++;
		lastMetadata = describeMetadata();
		Debug.Log("[Everyplay] recording " + recordings + " finished");
	}

	public static void PauseRecording()
	{
		if (!recording || paused)
		{
			return;
		}
		paused = true;
		Debug.Log("[Everyplay] recording paused");
	}

	public static void ResumeRecording()
	{
		if (!recording || !paused)
		{
			return;
		}
		paused = false;
		Debug.Log("[Everyplay] recording resumed");
	}

	public static void PlayLastRecording()
	{
		Debug.Log("[Everyplay] " + lastRecording("playing"));
	}

	public static void ShowSharingModal()
	{
		Debug.Log("[Everyplay] " + lastRecording("sharing"));
	}

	public static void SetMetadata(string key, object value)
	{
		metadata[key] = value;
	}

	public static void Show()
	{
		Debug.Log("[Everyplay] Everyplay screen shown, " + recordings + " recording(s)");
	}

	private static string lastRecording(string action)
	{
		if (recordings == 0)
		{
			return "no recording for " + action;
		}
		return action + " recording " + recordings + " (" + lastMetadata + ")";
	}

	private static string describeMetadata()
	{
		if (metadata.Count == 0)
		{
			return "no metadata";
		}
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, object> entry in metadata)
		{
			if (text.Length > 0)
			{
				text.Append(", ");
			}
			text.Append(entry.Key + " " + entry.Value);
		}
		return text.ToString();
	}
}
