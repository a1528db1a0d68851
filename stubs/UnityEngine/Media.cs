// Stand-in for Unity's camera, GUI elements, rendering, sound and animation. Apart from the
// camera's projection, the GUI elements' screen rects and an audio clock, they keep state only:
// nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object {}
	public class Texture2D : Texture {}
	public class Sprite : Object {}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() {}
		/// <summary>
		/// Copies only the name, colour and main texture. Unity's copy takes the shader and all of
		/// its properties.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool instanced;

		public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
		// As in Unity, the first use makes this renderer's own copy of the material.
		public Material material
		{
			get
			{
				if (!instanced) shared = shared == null ? new Material() : new Material(shared);
				instanced = true;
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}

	public class TrailRenderer : Renderer {}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Player.Objects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		float Focal { get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3(Screen.width * 0.5f + l.x / z * Focal, Screen.height * 0.5f + l.y / z * Focal, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 l = new Vector3((s.x - Screen.width * 0.5f) * s.z / Focal, (s.y - Screen.height * 0.5f) * s.z / Focal, s.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3((s.x - Screen.width * 0.5f) / Focal, (s.y - Screen.height * 0.5f) / Focal, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public abstract class GUIElement : Behaviour
	{
		// Where it sits on the screen in pixels, from transform.position in 0..1.
		internal Vector2 Anchor { get { return new Vector2(transform.position.x * Screen.width, transform.position.y * Screen.height); } }
		public abstract Rect ScreenRect();
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		public override Rect ScreenRect()
		{
			return new Rect(Anchor.x + pixelInset.x, Anchor.y + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public Vector2 pixelOffset;

		// Roughly the size the text takes, centred on its anchor.
		public override Rect ScreenRect()
		{
			float h = fontSize > 0 ? fontSize : 16f, w = h * 0.5f * (text ?? "").Length;
			return new Rect(Anchor.x + pixelOffset.x - w / 2f, Anchor.y + pixelOffset.y - h / 2f, w, h);
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	// Plays nothing; its time runs while it plays, up to the clip's length.
	public class AudioSource : Behaviour
	{
		internal static readonly List<AudioSource> playing = new List<AudioSource>();

		public AudioClip clip;
		public float time;
		bool paused;

		public bool isPlaying { get { return playing.Contains(this); } }

		public void Play()
		{
			if (!paused) time = 0f;
			paused = false;
			if (!playing.Contains(this)) playing.Add(this);
		}

		public void Stop()
		{
			paused = false;
			time = 0f;
			playing.Remove(this);
		}

		public void Pause()
		{
			if (!isPlaying) return;
			paused = true;
			playing.Remove(this);
		}

		internal static void Tick(float dt)
		{
			foreach (AudioSource a in playing.ToArray())
			{
				if (a.destroyed || !a.gameObject.activeInHierarchy)
				{
					playing.Remove(a);
					continue;
				}
				a.time += dt;
				if (a.clip != null && a.clip.length > 0f && a.time >= a.clip.length)
				{
					a.Stop();
				}
			}
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, int> integers = new Dictionary<int, int>();
		public string state = "";

		public void Play(string stateName) { state = stateName; }
		public void SetInteger(int id, int value) { integers[id] = value; }
		/// <summary>
		/// Always false here. Unity answers whether that layer is blending between states.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }

		public static int StringToHash(string name)
		{
			int h = unchecked((int)2166136261);
			foreach (char c in name) h = unchecked((h ^ c) * 16777619);
			return h;
		}
	}
}
