/*
 * Singleton for a box test scene. Awake records the instance, creates the event manager exposed as
 * Events and loads the box descriptions, so users of Events must run after this Awake. Start
 * applies the third description to the SuperBox. The OnGUI buttons reconfigure the box, make it
 * hop, push the cat rigidbody or raise KittySlideBegin.
 */
using UnityEngine;
using System.Collections.Generic;

using Dratetix;


public class TestControl : SingletonBase<TestControl>
{
	public SuperBox superBox;
	public Rigidbody cat;


	// boxes
	protected List<BoxDesc> boxTypes;

	private bool initialized = false;

	
	#region lifeCycle

	private EventManager eventMngr;

	void Awake()
	{
		instance = this;

		initialize();
	}


	void Start()
	{
		superBox.reset();
		superBox.modify(boxTypes[2]);
	}

	#endregion


	#region internalMethods

	private void initialize()
	{
		// The guard keeps a second call from replacing the manager and losing registered handlers.
		if (!initialized)
		{
			eventMngr = new EventManager();

			readBoxDesc("box_desc");

			initialized = true;
		}
	}


	private void readBoxDesc(string path)
	{
		// read in level design data
		var dataSrc = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		var levelRoot = XmlParser.parse(dataSrc.text, "boxes");

		boxTypes = new List<BoxDesc>();

		foreach (var box in levelRoot.children)
		{
			boxTypes.Add(new BoxDesc(box));
		}
	}

	#endregion


	#region portals

	/// <summary>
	/// Reads through the static instance, so it fails before Awake has run.
	/// </summary>
	public static EventManager Events {
		get { return instance.eventMngr; }
	}

	#endregion


	void OnGUI()
	{
		if (GUI.Button(new Rect(10.0f, 10.0f, 100.0f, 30.0f), "Slide"))
		{
			superBox.reset();
			superBox.modify(boxTypes[0]);
		}
		else if (GUI.Button(new Rect(110.0f, 10.0f, 100.0f, 30.0f), "Jump"))
		{
			superBox.reset();
			superBox.modify(boxTypes[2]);
		}
		else if (GUI.Button(new Rect(250.0f, 10.0f, 100.0f, 30.0f), "Hop"))
		{
			superBox.jump();
		}
		else if (GUI.Button(new Rect(350.0f, 10.0f, 100.0f, 30.0f), "Dash"))
		{
			// VelocityChange adds 5 units per second along x at once, whatever the mass.
			cat.AddForce(Vector3.right * 5.0f, ForceMode.VelocityChange);
		}
		else if (GUI.Button(new Rect(450.0f, 10.0f, 100.0f, 30.0f), "Jump"))
		{
			cat.AddForce(Vector3.up * 10.0f, ForceMode.VelocityChange);
		}
		else if (GUI.Button(new Rect(550.0f, 10.0f, 100.0f, 30.0f), "Slide"))
		{
			eventMngr.trigger(EventName.KittySlideBegin, this, this);
		}
	}

}
