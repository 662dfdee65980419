using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One level file as SerializeHelper reads it: the items to create and the best-path limits. A
/// level written without a file is an empty one.
/// </summary>
[Serializable]
public class LevelData {

	/// <summary>
	/// The items of the level, created by ItemsManager in this order.
	/// </summary>
	public List<ItemData> ItemsData = new List<ItemData>();

	/// <summary>
	/// The sum of the tails' lengths a best path may not exceed.
	/// </summary>
	[XmlAttribute]
	public int LevelTailLength;

	/// <summary>
	/// The number of drags a best path may not exceed.
	/// </summary>
	[XmlAttribute]
	public int LevelMinimumMovements;

	[XmlAttribute]
	public bool showHelpOnOpen;

	/// <summary>
	/// The help shown when the level opens with showHelpOnOpen.
	/// </summary>
	[XmlAttribute]
	public int tutoriaID;
}
