// Stand-in for Unity's static services: Time, Screen, Input, Application, PlayerPrefs,
// Resources, Debug and GUI.Button.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta;
		internal static bool inFixedStep;

		public static float timeScale { get; set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		// Inside FixedUpdate it is the fixed step, as in Unity.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		static Time() { timeScale = 1f; }

		internal static void Advance(float dt)
		{
			frameCount++;
			frameDelta = dt;
			time += dt * timeScale;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			time = 0f;
			frameDelta = 0f;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	// One mouse, or one touch, as the host sets it before each frame.
	public static class Input
	{
		static Vector3 position, previous;
		static bool held, down, up;

		internal static void NextFrame(Vector3 newPosition, bool newHeld)
		{
			down = newHeld && !held;
			up = !newHeld && held;
			previous = position;
			position = newPosition;
			held = newHeld;
		}

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }

		// The drag since the last frame, at Unity's default sensitivity of 0.1 per pixel.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return (position.x - previous.x) * 0.1f;
			return 0f;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return Player.loadedLevel; } }

		// The level loads between this frame and the next.
		public static void LoadLevel(int index) { Player.pendingLevel = index; }
		public static void OpenURL(string url) { Player.Print("[OpenURL] " + url); }
	}

	// Kept in memory for the life of the process.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Resources/<path>.xml beside the program.
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			if (!File.Exists(file)) return null;
			return new TextAsset { name = path, text = File.ReadAllText(file) };
		}

		public static void UnloadAsset(Object assetToUnload) {}
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Print(message == null ? "Null" : message.ToString()); }
		public static void DrawRay(Vector3 start, Vector3 dir) {}
	}

	public static class GUI
	{
		// True in the OnGUI of the frame a press is released inside the rect (GUI coordinates:
		// y grows downwards from the top of the screen).
		public static bool Button(Rect position, string text)
		{
			Player.guiButtons.Add(new KeyValuePair<string, Rect>(text, position));
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
