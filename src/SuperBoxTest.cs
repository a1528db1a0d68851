/*
 * Test scene driver. Start loads the box_desc text resource, parses its boxes root and builds one
 * BoxDesc per child. The OnGUI buttons reset the SuperBox and apply the first or the third
 * description, so the Jump button needs at least three entries.
 */
using UnityEngine;
using System.Collections.Generic;

using Dratetix;


public class SuperBoxTest : MonoBehaviour {

	public SuperBox superBox;

	// boxes
	protected List<BoxDesc> boxTypes;


	void Start()
	{
		// read in level design data
		var dataSrc = Resources.Load("box_desc", typeof(TextAsset)) as TextAsset;
		var levelRoot = XmlParser.parse(dataSrc.text, "boxes");

		boxTypes = new List<BoxDesc>();

		foreach (var box in levelRoot.children)
		{
			boxTypes.Add(new BoxDesc(box));
		}
	}


	void Update()
	{

	}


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
	}

}
