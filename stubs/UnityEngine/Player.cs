// Stand-in for the Unity player loop, the part the host drives: the scene's objects, level
// loading through the builders the host registers, one frame at a time in Unity's callback order
// (a level asked for loads first, then mouse events, Start, FixedUpdate with physics, Update,
// coroutines, OnGUI, end of frame, destruction), Instantiate's deep copy, and what is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float frameTime = 1f / 60f;

		// Level builders by index, as the scenes would be; Application.LoadLevel reaches them.
		public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		// Every line printed, and every exception a callback threw.
		public static readonly List<string> log = new List<string>();
		public static readonly List<string> errors = new List<string>();
		public static Action<string> output = Console.WriteLine;
		// The GUI.Button calls of the last OnGUI pass: label and rect in GUI coordinates.
		public static readonly List<KeyValuePair<string, Rect>> guiButtons = new List<KeyValuePair<string, Rect>>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> doomed = new List<Object>();
		static bool building;
		static float fixedClock;
		static Vector3 touchPosition;
		static bool touchHeld;
		static GameObject mouseTarget;
		internal static int pendingLevel = -1;
		internal static int loadedLevel;

		internal class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal Routine waitingOn;
			internal int resumeFrame;
			internal float resumeTime;
			internal bool endOfFrame, done;
			internal Coroutine handle = new Coroutine();
		}

		public static void Print(string line)
		{
			log.Add(line);
			if (output != null) output(line);
		}

		internal static void Report(MonoBehaviour m, string where, Exception e)
		{
			string line = "Exception in " + m.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message;
			string[] trace = (e.StackTrace ?? "").Split('\n');
			if (trace.Length > 0) line += " " + trace[0].Trim();
			errors.Add(line);
			Print(line);
		}

		// The scene's objects, active or not, in the order they were made.
		public static List<GameObject> Objects() { return objects; }

		// The mouse (one touch) as the host sets it for the next frames.
		public static void Touch(Vector3 position, bool held)
		{
			touchPosition = position;
			touchHeld = held;
		}

		// Removes a tree from the scene: it becomes a prefab, a template that only Instantiate copies.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in Tree(go.transform))
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
				foreach (Component c in t.gameObject.components)
					if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			return go;
		}

		// Ends everything, kept objects included, as a new start of the program would.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) Destroy(go);
			DestroyDoomed();
			routines.Clear();
			errors.Clear();
			log.Clear();
			pendingLevel = -1;
			fixedClock = 0f;
			guiButtons.Clear();
			mouseTarget = null;
			Touch(Vector3.zero, false);
			Input.NextFrame(Vector3.zero, false);
			Time.Reset();
			Physics.Reset();
			AudioSource.playing.Clear();
		}

		// Destroys every object not kept by DontDestroyOnLoad, then builds level n.
		public static void Load(int n)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.persistent) Destroy(go);
			DestroyDoomed();
			loadedLevel = n;
			building = true;
			try
			{
				levels[n]();
			}
			finally
			{
				building = false;
			}
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (!m.awoken && m.owner.activeInHierarchy) Wake(m);
		}

		public static void Frame()
		{
			if (pendingLevel >= 0)
			{
				int n = pendingLevel;
				pendingLevel = -1;
				Load(n);
			}
			Time.Advance(frameTime);
			Input.NextFrame(touchPosition, touchHeld);
			MouseEvents();
			foreach (MonoBehaviour m in behaviours.ToArray())
			{
				if (m.awoken && !m.started && !m.destroyed && m.isActiveAndEnabled)
				{
					m.started = true;
					m.Call("Start");
				}
			}
			fixedClock += Time.deltaTime;
			while (fixedClock >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedClock -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Each("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			// LateUpdate is never sent in this stub, while Unity calls it each frame after Update
			// and after the coroutines that resume following it.
			Each("Update");
			Resume(false);
			AudioSource.Tick(Time.unscaledDeltaTime);
			guiButtons.Clear();
			// OnGUI runs once a frame here, while Unity calls it more than once a frame, for
			// layout and repaint, and again for each input event.
			Each("OnGUI");
			Resume(true);
			DestroyDoomed();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.started && !m.destroyed && m.isActiveAndEnabled) m.Call(message);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(MonoBehaviour m)
		{
			behaviours.Add(m);
			if (!building && m.owner.activeInHierarchy) Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			m.awoken = true;
			m.Call("Awake");
			if (m.enabled && !m.destroyed && m.owner.activeInHierarchy) m.Call("OnEnable");
		}

		// Awake, OnEnable or OnDisable for the scripts whose object just became active or inactive.
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null) continue;
				if (!nowActive)
				{
					foreach (Routine r in routines) if (r.owner == m) r.done = true;
					if (m.awoken && m.enabled) m.Call("OnDisable");
				}
				else if (!m.awoken)
				{
					if (!building) Wake(m);
				}
				else if (m.enabled) m.Call("OnEnable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.selfActive) ActivationChanged(child.gameObject, nowActive);
		}

		internal static IEnumerable<Transform> Tree(Transform root)
		{
			yield return root;
			foreach (Transform child in root.children.ToArray())
				foreach (Transform t in Tree(child)) yield return t;
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void DestroyDoomed()
		{
			while (doomed.Count > 0)
			{
				Object obj = doomed[0];
				doomed.RemoveAt(0);
				if (obj.destroyed) continue;
				if (obj is GameObject)
				{
					GameObject go = (GameObject)obj;
					foreach (Transform t in Tree(go.transform))
						foreach (Component c in t.gameObject.components.ToArray()) End(c);
					foreach (Transform t in Tree(go.transform))
					{
						t.gameObject.destroyed = true;
						objects.Remove(t.gameObject);
					}
					go.transform.SetParent(null);
				}
				else if (obj is Component)
				{
					End((Component)obj);
					((Component)obj).owner.components.Remove((Component)obj);
				}
				else obj.destroyed = true;
			}
		}

		static void End(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				// Only OnDestroy is sent here, while Unity first sends OnDisable when it destroys
				// an enabled script on an active object.
				if (m.awoken) m.Call("OnDestroy");
				behaviours.Remove(m);
				foreach (Routine r in routines) if (r.owner == m) r.done = true;
			}
			c.destroyed = true;
		}

		// Instantiate: copies a tree, then points the copy's references inside the tree at the copy.
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, parent, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (Transform t in Tree(copy.transform))
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour) Added((MonoBehaviour)c);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.selfActive = source.selfActive;
			go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(d);
				map[c] = d;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// Unity copies serialized state: an engine component's fields, a script's public fields.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A script's private fields are skipped even when marked SerializeField, which
					// Unity copies, and every public field is copied whatever its type, while
					// Unity leaves fields of types it cannot serialize at their defaults.
					if ((engine || f.IsPublic) && !f.IsInitOnly && !f.IsNotSerialized)
						f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
				return copy;
			}
			// A List or an instance of a serializable class is shared with the original here,
			// while Unity gives the copy its own.
			return value;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			r.handle.routine = r;
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			r.waitingOn = null;
			r.endOfFrame = false;
			try
			{
				if (!r.body.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				r.done = true;
				Report(r.owner, "coroutine", e);
				return;
			}
			object wait = r.body.Current;
			r.resumeFrame = Time.frameCount + 1;
			r.resumeTime = wait is WaitForSeconds ? Time.time + ((WaitForSeconds)wait).seconds : 0f;
			r.endOfFrame = wait is WaitForEndOfFrame;
			if (wait is Coroutine) r.waitingOn = ((Coroutine)wait).routine;
			else if (wait is IEnumerator) r.waitingOn = StartRoutine(r.owner, (IEnumerator)wait).routine;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
				{
					r.done = true;
					continue;
				}
				if (endOfFrame ? r.endOfFrame : !r.endOfFrame && (r.waitingOn != null ? r.waitingOn.done :
					Time.frameCount >= r.resumeFrame && Time.time >= r.resumeTime)) Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		/// <summary>
		/// Only the left button's down, drag and up messages are sent here, while Unity also sends
		/// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
		/// </summary>
		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = HitTest(Input.mousePosition);
				Send(mouseTarget, "OnMouseDown");
			}
			else if (Input.GetMouseButton(0)) Send(mouseTarget, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0))
			{
				Send(mouseTarget, "OnMouseUp");
				mouseTarget = null;
			}
		}

		static void Send(GameObject target, string message)
		{
			if (target != null) target.SendMessage(message);
		}

		// What a press at this screen point reaches: the topmost GUI element, else the first
		// collider under the main camera's ray.
		public static GameObject HitTest(Vector3 screen)
		{
			GUIElement best = null;
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					GUIElement e = c as GUIElement;
					if (e != null && e.enabled && e.ScreenRect().Contains(screen)
						&& (best == null || e.transform.position.z >= best.transform.position.z)) best = e;
				}
			}
			if (best != null) return best.gameObject;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screen), out hit, Mathf.Infinity, ~4)) return hit.collider.gameObject;
			return null;
		}
	}
}
