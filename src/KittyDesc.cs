/*
 * Describes one selectable cat, filled from a parsed XNode whose child elements are matched by
 * name into index, name, unlock condition, reward text and the locked and masked flags.
 */
using System.Collections.Generic;
using Dratetix;

[System.Serializable]
public class KittyDesc {
	public const int CAT_TYPE_CHOCO = 0;
	public const int CAT_TYPE_VANILLA = 1;
	public const int CAT_TYPE_MRWHITE = 2;
	public const int CAT_TYPE_HOLA = 3;
	public const int CAT_TYPE_PUDDIN = 4;
	public const int CAT_TYPE_LUCKY = 5;
	public const int CAT_TYPE_SUSHI = 6;
	public const int CAT_TYPE_PAN = 7;
	public const int CAT_TYPE_BATCAT = 8;
	public const int CAT_TYPE_GIN = 9;
	public const int CAT_TYPE_MILTON = 10;

	public int index;
	public string name;
	public string condition;
	public string rewardFor;
	public bool locked;
	public bool masked;

	private const string ENTRY_NAME = "name";
	private const string ENTRY_INDEX = "index";
	private const string ENTRY_CONDITION = "condition";
	private const string ENTRY_LOCKED = "locked";
	private const string ENTRY_MASKED = "masked";
	private const string ENTRY_REWARD_FOR = "reward_for";

    /// <summary>
    /// Children with unknown names are skipped, and absent ones leave the defaults: null strings,
    /// index 0 and false flags. A repeated name keeps its last value.
    /// </summary>
    public KittyDesc(XNode desc)
	{
        foreach (XNode entry in desc.children)
		{
			switch(entry.name){
			case ENTRY_NAME:
                name = entry.content;
				break;
			case ENTRY_INDEX:
                // int.Parse throws FormatException on non-numeric content, which aborts
                // construction.
                index = int.Parse(entry.content);
				break;
			case ENTRY_CONDITION:
                condition = entry.content;
				break;
			case ENTRY_LOCKED:
                // Only the exact text 1 sets a flag; 0, true or padded text all read as false.
                locked = (entry.content == "1");
				break;
			case ENTRY_MASKED:
                masked = (entry.content == "1");
				break;
			case ENTRY_REWARD_FOR:
                rewardFor = entry.content;
				break;
			default:
				break;
			}
		}
	}

	private static Dictionary<string, int> kittyTypeTable;
}
