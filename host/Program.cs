// The host example's program: does Unity's part for the game's scripts. It loads a level (the
// title, 0, unless another is given), runs frames at a fixed frame time, and reads typed commands
// from standard input, printing after each what changed on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Printed once at start-up, again for any unknown command, and whenever a command's words are
	/// missing or are not numbers.
	/// </summary>
	const string HELP = "commands: wait SECONDS | tap NAME | down X Y | move X Y | up | show | quit";

	public static void Main(string[] args)
	{
		// The first argument, when given, is the level number passed to Start; with no arguments
		// the title, level 0, is loaded.
		Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		Player.Print(HELP);
		string line;
		// Reading stops at the end of standard input, where ReadLine returns null, or when Command
		// returns false for quit.
		while ((line = Console.ReadLine()) != null && Command(line)) {}
	}

	public static void Start(int level)
	{
		// Register fills Player.levels by number before Load is asked for one, so it has to come
		// first; the frame after loading means the first command already sees a drawn screen.
		Scenes.Register();
		Player.Load(level);
		Player.Frame();
	}

	// Runs one typed command; false when it is quit.
	public static bool Command(string line)
	{
		// Runs of spaces collapse: "tap   StartButton" gives two words. A blank line returns true
		// before anything is echoed or compared.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		Player.Print("> " + string.Join(" ", words));
		// A snapshot of the screen before the command, compared with a second one afterwards to
		// print only what went away and what appeared.
		List<string> before = Screen();
		try
		{
			switch (words[0])
			{
			case "quit":
				// Returns before the second snapshot, so quitting prints no changes.
				return false;
			case "wait":
				Wait(Number(words[1]));
				break;
			case "tap":
				Tap(words[1]);
				break;
			case "down":
			case "move":
				// down always presses; move keeps whatever press state Input.GetMouseButton(0)
				// reports, so "down 10 10" then "move 50 10" drags, while a move after up only
				// moves the pointer.
				Player.Touch(new Vector3(Number(words[1]), Number(words[2]), 0f), words[0] == "down" || Input.GetMouseButton(0));
				Player.Frame();
				break;
			case "up":
				// Releases at the pointer's last position, so up needs no coordinates.
				Player.Touch(Input.mousePosition, false);
				Player.Frame();
				break;
			case "show":
				// show and unknown commands return early, so no change list follows them.
				Show();
				return true;
			default:
				Player.Print(HELP);
				return true;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Player.Print(HELP);
		}
		List<string> after = Screen();
		// Except compares as sets: repeated lines collapse into one, and a line that only moved
		// within the list is not reported.
		foreach (string gone in before.Except(after)) Player.Print("  - " + gone);
		foreach (string shown in after.Except(before)) Player.Print("  + " + shown);
		return true;
	}

	static void Wait(float seconds)
	{
		// The 1e-4 margin absorbs float drift in t. With frameTime 0.02, "wait 0.1" runs 5 frames
		// even when five additions leave t slightly under 0.1. Zero or negative seconds runs no
		// frame.
		for (float t = 0f; t < seconds - 1e-4f; t += Player.frameTime) Player.Frame();
	}

	// A press and a release on the named thing (a GUI element, a collider seen by the main
	// camera, or a GUI.Button of the last frame), then a frame to draw what it did.
	static void Tap(string name)
	{
		Vector3? at = Where(name);
		if (at == null)
		{
			Player.Print("  no " + name + " on the screen");
			return;
		}
		Player.Touch(at.Value, true);
		Player.Frame();
		Player.Touch(at.Value, false);
		Player.Frame();
		Player.Frame();
	}

	static Vector3? Where(string name)
	{
		// A GUI element wins over a collider of the same name. A collider's world position is
		// projected through the main camera, and only if no object matches does the search fall to
		// GUI.Button rectangles.
		GameObject go = GameObject.Find(name);
		if (go != null && go.GetComponent<GUIElement>() != null)
			return go.GetComponent<GUIElement>().ScreenRect().center;
		if (go != null && go.GetComponent<Collider>() != null && Camera.main != null)
			return Camera.main.WorldToScreenPoint(go.transform.position);
		foreach (KeyValuePair<string, Rect> button in Player.guiButtons)
			if (button.Key == name) return new Vector3(button.Value.center.x, UnityEngine.Screen.height - button.Value.center.y, 0f);
		return null;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses in any locale; "0,5" throws FormatException, which
	/// Command catches.
	/// </summary>
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	// What the screen shows, top to bottom: texts, images and sprites that can be seen, the
	// GUI buttons of the last frame, the title's kitty models, the game's backgrounds and clouds,
	// then the sound and the game's state.
	public static List<string> Screen()
	{
		// Each entry is keyed by its object's z, the draw order of GUI items, so the sort below
		// puts what is drawn on top first.
		List<KeyValuePair<float, string>> seen = new List<KeyValuePair<float, string>>();
		foreach (GameObject go in Player.Objects())
		{
			if (!go.activeInHierarchy) continue;
			float z = go.transform.position.z;
			GUIText text = go.GetComponent<GUIText>();
			// A text counts only when it is enabled, not fully transparent and not empty, so
			// placeholders built with "" stay out of the list.
			if (text != null && text.enabled && text.color.a > 0f && text.text != "")
				seen.Add(new KeyValuePair<float, string>(z, "text " + go.name + ": \"" + text.text + "\""));
			GUITexture image = go.GetComponent<GUITexture>();
			if (image != null && image.enabled && image.color.a > 0f)
				seen.Add(new KeyValuePair<float, string>(z, "image " + go.name + ": " + (image.texture == null ? "blank" : image.texture.name)));
			ParticleEmitter particles = go.GetComponent<ParticleEmitter>();
			if (particles != null && particles.emit)
				seen.Add(new KeyValuePair<float, string>(float.MaxValue, "particles " + go.name));
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.enabled && sprite.color.a > 0f)
				seen.Add(new KeyValuePair<float, string>(float.MaxValue, "sprite " + go.name));
		}
		List<string> lines = seen.OrderByDescending(s => s.Key).Select(s => s.Value).ToList();
		foreach (KeyValuePair<string, Rect> button in Player.guiButtons)
			lines.Add("gui button \"" + button.Key + "\" at " + (int)button.Value.center.x + " " + (int)(UnityEngine.Screen.height - button.Value.center.y));
		KittySwitch kitties = (KittySwitch)UnityEngine.Object.FindObjectOfType(typeof(KittySwitch));
		if (kitties != null)
			foreach (GameObject model in kitties.kittyModels)
				lines.Add("model " + model.name + ": " + (model.renderer.sharedMaterial.mainTexture == null ? "blank" : model.renderer.sharedMaterial.mainTexture.name) + " at " + model.transform.position
					+ ", facing " + model.transform.rotation.eulerAngles.y.ToString("F1", CultureInfo.InvariantCulture));
		MainLogic main = (MainLogic)UnityEngine.Object.FindObjectOfType(typeof(MainLogic));
		if (main != null && main.bgGroup != null)
			foreach (GameObject background in main.bgGroup.backgrounds)
				Seen(lines, "background " + background.name, background.renderer.sharedMaterial);
		foreach (GameObject go in Player.Objects())
		{
			CloudDecorate cloud = go.GetComponent<CloudDecorate>();
			if (cloud != null && go.activeInHierarchy)
				foreach (Material material in cloud.decorates) Seen(lines, "cloud " + go.name, material);
		}
		// Only clips at least 10 seconds long count as music. The 0.3 to 2 second effects Scenes
		// builds are left out, while the 60 and 120 second music clips are shown.
		string music = string.Join(", ", Player.Objects().Select(o => o.GetComponent<AudioSource>())
			.Where(a => a != null && a.isPlaying && a.clip.length >= 10f).Select(a => a.clip.name));
		lines.Add("sound " + (AudioListener.volume > 0f ? "on" : "off") + (music == "" ? "" : ", playing " + music));
		if (main != null && main.Kitty != null)
			lines.Add("game " + main.state + ", score " + main.sessionStat.score + ", kitty " + main.Kitty.state);
		// TestControl is looked up only in level 2, the bench.
		SuperBox box = Application.loadedLevel == 2 ? GameObject.Find("TestControl").GetComponent<TestControl>().superBox : null;
		if (box != null)
		{
			// Lists the active direct children of the box, by name.
			string parts = string.Join(" ", Player.Objects().Where(o => o.transform.parent == box.transform && o.activeSelf).Select(o => o.name));
			lines.Add("bench box " + box.state + (box.gameObject.activeSelf ? "" : " (inactive)") + ", parts: " + parts);
		}
		return lines;
	}

	// A material that can be seen, with its alpha while it fades.
	static void Seen(List<string> lines, string what, Material material)
	{
		// The alpha is shown only between 0 and 1: a material at alpha 0.5 prints ", alpha 0.50",
		// while an opaque one prints just its name.
		if (material.color.a > 0f)
			lines.Add(what + ": " + material.name + (material.color.a < 1f ? ", alpha " + material.color.a.ToString("F2", CultureInfo.InvariantCulture) : ""));
	}

	static void Show()
	{
		// Prints the whole screen rather than the changes, followed by positions that Screen
		// leaves out.
		foreach (string line in Screen()) Player.Print("  " + line);
		MainLogic main = (MainLogic)UnityEngine.Object.FindObjectOfType(typeof(MainLogic));
		if (main != null && main.Kitty != null && main.Kitty.gameObject.activeSelf)
			Player.Print("  kitty at " + main.Kitty.transform.position + ", speed " + main.Kitty.rigidbody.velocity.magnitude.ToString("F1"));
		// The bench's cat is looked up only in level 2.
		GameObject cat = Application.loadedLevel == 2 ? GameObject.Find("Cat") : null;
		if (cat != null)
			Player.Print("  bench cat at " + cat.transform.position + ", velocity " + cat.rigidbody.velocity);
	}
}
