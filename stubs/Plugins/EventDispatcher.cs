// Stands in for the phone plug-ins' event dispatcher, their CEvent and their SA_Singleton<T> base.
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public string name;
	public object data;

	public CEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
	}
}

public class EventDispatcher : MonoBehaviour
{
	// Listeners by event name, in the order they were added (EventHandlerFunction or DataEventHandlerFunction).
	private Dictionary<string, List<System.Delegate>> listeners = new Dictionary<string, List<System.Delegate>>();
	// Answers for a later frame, with the last frame before they come.
	private List<KeyValuePair<int, System.Action>> answers = new List<KeyValuePair<int, System.Action>>();

	public void addEventListener(string name, EventHandlerFunction listener)
	{
		add(name, listener);
	}

	public void addEventListener(string name, DataEventHandlerFunction listener)
	{
		add(name, listener);
	}

	public void removeEventListener(string name, DataEventHandlerFunction listener)
	{
		remove(name, listener);
	}

	// Calls every listener of this name now. A listener may add or remove listeners while called:
	// the call goes over a copy, and one removed meanwhile is skipped.
	public void dispatch(string name, object data = null)
	{
		List<System.Delegate> list;
		if (!listeners.TryGetValue(name, out list) || list.Count == 0)
		{
			return;
		}
		CEvent e = new CEvent(name, data);
		foreach (System.Delegate listener in list.ToArray())
		{
			if (!list.Contains(listener))
			{
				continue;
			}
			EventHandlerFunction plain = listener as EventHandlerFunction;
			if (plain != null)
			{
				plain();
			}
			else
			{
				((DataEventHandlerFunction)listener)(e);
			}
		}
	}

	// Dispatches on the next frame, as the plug-in's Java side answers.
	protected void dispatchNextFrame(string name, object data = null)
	{
		doNextFrame(() => dispatch(name, data));
	}

	// frames: how many frames the answer takes (one, unless a longer wait is meant).
	protected void doNextFrame(System.Action answer, int frames = 1)
	{
		answers.Add(new KeyValuePair<int, System.Action>(Time.frameCount + frames - 1, answer));
	}

	protected void Update()
	{
		foreach (KeyValuePair<int, System.Action> answer in answers.ToArray())
		{
			if (answer.Key < Time.frameCount)
			{
				answers.Remove(answer);
				answer.Value();
			}
		}
	}

	private void add(string name, System.Delegate listener)
	{
		List<System.Delegate> list;
		if (!listeners.TryGetValue(name, out list))
		{
			list = new List<System.Delegate>();
			listeners[name] = list;
		}
		list.Add(listener);
	}

	private void remove(string name, System.Delegate listener)
	{
		List<System.Delegate> list;
		if (listeners.TryGetValue(name, out list))
		{
			list.Remove(listener);
		}
	}
}

// One persistent object per T, made when first asked for (again if it was destroyed).
public class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
{
	private static T cached;

	public static T instance
	{
		get
		{
			if (cached == null)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				cached = holder.AddComponent<T>();
				Object.DontDestroyOnLoad(holder);
			}
			return cached;
		}
	}
}
