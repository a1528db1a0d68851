/*
 * Holds one box variant read from a parsed XML node. The constructor walks the node's children and
 * fills the field whose element name matches. Unknown names are skipped, and absent ones keep
 * their defaults: Slide, None, zero and false.
 */
using UnityEngine;

using Dratetix;


[System.Serializable]
public class BoxDesc
{
	// box desc xml entries
	private const string ENTRY_NAME = "name";
	private const string ENTRY_TYPE = "type";
	private const string ENTRY_INDEX = "idx";
	private const string ENTRY_RATING = "rating";
	private const string ENTRY_SKIN_IDX = "skin";
	private const string ENTRY_ATTACHMENT = "attachment";
	private const string ENTRY_ENABLED = "enabled";
	private const string ENTRY_UNLOCK_AT = "unlock_at";


	public enum BoxType
	{
		Slide,
		Jump
	}

	public enum Attachment
	{
		None,
		Wings,
		Legs
	}


	public string name;
	public BoxType type;
	public Attachment attachment;
	public int index;
	public int skinIdx;
	public float rating;
	public float unlockAt;
	public bool enabled;


	public BoxDesc(XNode desc)
	{
		foreach (var entry in desc.children)
		{
			switch (entry.name)
			{
			case ENTRY_NAME:
				name = entry.content;
				break;
			case ENTRY_TYPE:
				// Enum.Parse is case-sensitive here and throws on a name that is not a member.
				type = (BoxType)System.Enum.Parse(typeof(BoxType), entry.content);
				break;
			case ENTRY_INDEX:
				index = int.Parse(entry.content);
				break;
			case ENTRY_RATING:
				// Parsing with the invariant culture reads "0.5" the same on any device locale.
				rating = float.Parse(entry.content, System.Globalization.CultureInfo.InvariantCulture);
				break;
			case ENTRY_SKIN_IDX:
				skinIdx = int.Parse(entry.content);
				break;
			case ENTRY_ATTACHMENT:
				attachment = (Attachment)System.Enum.Parse(typeof(Attachment), entry.content);
				break;
			case ENTRY_ENABLED:
				// bool.Parse accepts "true" or "false" in any letter case and throws otherwise.
				enabled = bool.Parse(entry.content);
				break;
			case ENTRY_UNLOCK_AT:
				unlockAt = float.Parse(entry.content, System.Globalization.CultureInfo.InvariantCulture);
				break;
			}
		}
	}

}
