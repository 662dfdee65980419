using System;
using System.Xml;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

/** 
 * @class		ItemData
 * @brief		Represent the data of an item
 * @date     	09/10/2014 (last update)
 * @file		ItemData.cs
 * @ingroup		Items
 */

[Serializable]
public class ItemData {		

    /// <summary>
    /// The value of the item.
    /// </summary>
	[XmlIgnore]
	public int Value;

    /// <summary>
    /// The category of the item.
    /// </summary>
	[XmlAttribute]
	public string Category;

    /// <summary>
    /// The type of the item.
    /// </summary>
	[XmlAttribute]
	public string Type;

    /// <summary>
    /// The sub type of the item.
    /// </summary>
	[XmlAttribute]
	public string SubType;
	
    /// <summary>
    /// The chameleon sub types of a chameleon item.
    /// @note These are more than one colors (e.g. Red-Blue) whereas the sub type of other normal items is a simple word that represent the color (e.g. Red)
    /// </summary>
	[XmlAttribute]
	public string[] ChameleonSubTypes;
	
    /// <summary>
    /// The chameleon sub types amount.
    /// </summary>
	[XmlAttribute]
	public int ChameleonSubTypesAmount;
	
    /// <summary>
    /// The chameleon change delay.
    /// @note How fast the chameleon chenge the color beetween coolors i.e the sub types colors (Red-Blue)
    /// </summary>
	[XmlAttribute]
	public float ChameleonChangeDelay;
	
    /// <summary>
    /// The play chameleon preparation sound.
    /// </summary>
	[XmlIgnore]
	public bool PlayChameleonPreparationSound;
	
    /// <summary>
    /// The Vector3 scale.
    /// </summary>
	public Vector3 Scl;

    /// <summary>
    /// The Vector3 Position
    /// </summary>
	public Vector3 Pos;

    /// <summary>
    /// The rotation of the item
    /// </summary>
	[XmlAttribute]
	public float Rot;
	
    /// <summary>
    /// The oscillation on the X axis.
    /// </summary>
	[XmlAttribute]
	public float OscX;

    /// <summary>
    /// The oscillation on the Y axis.
    /// </summary>
	[XmlAttribute]
	public float OscY;

    /// <summary>
    /// Flipping on/off of the oscillation
    /// </summary>
	[XmlAttribute]
	public bool OscFlip;

	/// <summary>
    /// The oscillation of the rotation.
    /// </summary>
	[XmlAttribute]
	public float OscRot;
	
    /// <summary>
    /// The delay between each oscillation.
    /// </summary>
	[XmlAttribute]
	public float OscDelayRot;

    /// <summary>
    /// The scale oscillation on the X axis.
    /// </summary>
	[XmlAttribute]
	public float OscSclX;

    /// <summary>
    /// The scale oscillation on the Y axis.
    /// </summary>
	[XmlAttribute]
	public float OscSclY;

    /// <summary>
    /// The delay between each oscillation on the X axis.
    /// </summary>
	[XmlAttribute]
	public float OscDelayX;

    /// <summary>
    /// The delay between each oscillation on the Y axis.
    /// </summary>
	[XmlAttribute]
	public float OscDelayY;

    /// <summary>
    /// How fast the item is moving on the X axis.
    /// </summary>
	[XmlAttribute]
	public float OscSpeedPX;

    /// <summary>
    /// How fast the item is moving on the Y axis.
    /// </summary>
	[XmlAttribute]
	public float OscSpeedPY;

	/// <summary>
    /// How fast the item is rotating.
    /// </summary>
	[XmlAttribute]
	public float OscSpeedR;

    /// <summary>
    /// How fast the item is scaling on the X axis.
    /// </summary>
	[XmlAttribute]
	public float OscSpeedSX;

    /// <summary>
    /// How fast the item is scaling on the Y axis.
    /// </summary>
	[XmlAttribute]
	public float OscSpeedSY;

    /// <summary>
    /// The index of the item in the level XML file.
    /// </summary>
	[XmlAttribute]
	public int Index;

    /// <summary>
    /// The actual color Id of the item.
    /// </summary>
	[XmlIgnore]
	public int ColorId;

    /// <summary>
    /// The original color Id of the item (e.g if an item was painted, we keep the original color id in that variable).
    /// </summary>
	[XmlIgnore]
	public int OriginalColorId;

    /// <summary>
    /// The color id of the monkey collector.
    /// </summary>
	[XmlIgnore]
	public int CollectorMonkeyColorId;

    /// <summary>
    /// The delay between each repetition.
    /// </summary>
	[XmlAttribute]
	public float Delay;
	
    /// <summary>
    /// The raw data define in the level file for this item.
    /// </summary>
	[XmlIgnore]
	public XmlNode RawData;
	
    /// <summary>
    /// Is the item Ready
    /// </summary>
	[XmlAttribute]
	public bool IsReady;

	/// <summary>
    /// Is this an item that have been collected by the Monkey.
    /// </summary>
	[XmlIgnore]
	public bool IsCollected;
	
    /// <summary>
    /// Is the item is grabbed by an enemy.
    /// </summary>
	[XmlIgnore]
	public bool IsGrabbed;
	
    /// <summary>
    /// Is the item is dead ?
    /// </summary>
	[XmlIgnore]
	public bool IsDead;

	/// <summary>
    /// Is the item is blown up ?
    /// </summary>
	[XmlIgnore]
	public bool IsBlowUp;

	/// <summary>
    /// Is the item is dropped ?
    /// </summary>
	[XmlIgnore]
	public bool IsDropped;

    /// <summary>
    /// Is the item is a chameleon item i.e item with more than one color.
    /// </summary>
	[XmlIgnore]
	public bool IsChameleon;
	
    /// <summary>
    /// The spider sensor angle variation.
    /// </summary>
	[XmlAttribute]
	public float SpiderSensorAngleVariation;

    /// <summary>
    /// The speed of the spiders.
    /// </summary>
	[XmlAttribute]
	public float SpiderSensorSpeed;

    /// <summary>
    /// The spider stopped speed fade increment.
    /// </summary>
	[XmlAttribute]
	public float SpiderStoppedSpeedFadeIncrement;

    /// <summary>
    /// The spider walking speed fade increment.
    /// </summary>
	[XmlAttribute]
	public float SpiderWalkingSpeedFadeIncrement;

    /// <summary>
    /// The spider stop area angle.
    /// </summary>
	[XmlAttribute]
	public float SpiderStopAreaAngle;
	
    /// <summary>
    /// Deflects the projectiles when a monkey throw it.
    /// </summary>
	[XmlIgnore]
	public bool DeflectProjectiles;
	
    /// <summary>
    /// The imune to moloch.
    /// </summary>
	[XmlIgnore]
	public bool ImuneToMoloch;
	
    /// <summary>
    /// Initializes a new instance of the <see cref="ItemData"/> class.
    /// </summary>
	public ItemData() {
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemData"/> class.
    /// </summary>
    /// <param name="index">Index of the item.</param>
    /// <param name="itemNode">Item node in the XML level file.</param>
	public ItemData(int index, XmlNode itemNode){
		if(itemNode == null)
			return;
		
		RawData = itemNode;
		
		Index = index;
		
		ParseItemAttributes(itemNode.Attributes);
	}

    /// <summary>
    /// Convert to string an instance of ItemData.
    /// </summary>
    /// <returns>Returns the ItemData in a string literal.</returns>
	public override string ToString() {
		return string.Format("[ItemData: Category={0}, Type={1}, SubType={2}, Scl={3}, Pos={4}, Rot={5}, OscX={6}, OscY={7}, OscRot={8}, OscSclX={9}, OscSclY={10}, OscDelayX={11}, OscDelayY={12}, ColorId={13}, Index={14}, Delay={15}, IsReady={16}, IsCollected={17}, IsDead={18}, OscSpeedPX={19}, OscSpeedPY={20}, OscSpeedSX={21}, OscSpeedSY={22}, OscSpeedR={23}]",
			Category, Type, SubType, Scl, Pos, Rot, OscX, OscY, OscRot, OscSclX, OscSclY, OscDelayX, OscDelayY, ColorId, Index, Delay, IsReady, IsCollected, IsDead, OscSpeedPX, OscSpeedPY, OscSpeedSX, OscSpeedSY, OscSpeedR);
	}

    /// <summary>
    /// Determines whether the item is good
    /// </summary>
    /// <value><c>true</c> if this instance is good; otherwise, <c>false</c>.</value>
	public bool IsGood { get { return Category == "Good"; } }

    /// <summary>
    /// Determines whether the item is bad.
    /// </summary>
    /// <value><c>true</c> if this instance is bad; otherwise, <c>false</c>.</value>
	public bool IsBad { get { return Category == "Bad"; } }
	
    /// <summary>
    /// Determines whether the item is neutral.
    /// </summary>
    /// <value><c>true</c> if this instance is neutral; otherwise, <c>false</c>.</value>
	public bool IsNeutral { get { return Category == "Neutral"; } }
	
	/// <summary>
	/// Sets up the chameleon state and the color ids of the item from its current data.
	/// </summary>
	public void Setup() {
		// An item is treated as chameleon whenever it has at least one chameleon subtype, whatever
		// its Type says.
		IsChameleon = ChameleonSubTypes != null && ChameleonSubTypes.Length > 0;
		if(IsChameleon) {
            // we setup the first subtype (i.e the first color) e.g Red 
			SubType = ChameleonSubTypes[0];
			OriginalColorId = ColorId = ItemTypes.GetTypeIndex("Good", SubType);
		} else if(Type == "Moloch" || Type == "Zarachne") { // when the item type is Moloch or Zarachne
			OriginalColorId = ColorId = ItemTypes.GetTypeIndex("Good", SubType);
		} else {
			OriginalColorId = ColorId = ItemTypes.GetTypeIndex(Category, SubType);
		}
	}

    /// <summary>
    /// Clone this instance.
    /// </summary>
    /// <returns>The clone of this ItemData instance.</returns>
	public ItemData Clone() {
        // The constructor parses the raw XML again, and every field is then overwritten from this
        // instance, so edits made after parsing win over the file.
        ItemData obj = new ItemData(Index, RawData);
        obj.Index = Index;
        obj.RawData = RawData;
        obj.Value = Value;
        obj.Category = Category;
        obj.Type = Type;
        obj.SubType = SubType;
        obj.ChameleonSubTypes = ChameleonSubTypes;
        obj.ChameleonSubTypesAmount = ChameleonSubTypesAmount;
        obj.ChameleonChangeDelay = ChameleonChangeDelay;
        obj.IsChameleon = IsChameleon;
        obj.Pos = Pos;
        obj.ColorId = ColorId;
        obj.OriginalColorId = OriginalColorId;
        obj.SpiderSensorSpeed = SpiderSensorSpeed;
        obj.SpiderSensorAngleVariation = SpiderSensorAngleVariation;
        obj.SpiderStopAreaAngle = SpiderStopAreaAngle;
        obj.SpiderStoppedSpeedFadeIncrement = SpiderStoppedSpeedFadeIncrement;
        obj.SpiderWalkingSpeedFadeIncrement = SpiderWalkingSpeedFadeIncrement;
        obj.PlayChameleonPreparationSound = PlayChameleonPreparationSound;
        obj.Rot = Rot;
        obj.Scl = Scl;
        obj.Delay = Delay;
        obj.OscSpeedPX = OscSpeedPX;
        obj.OscSpeedPY = OscSpeedPY;
        obj.OscSpeedR = OscSpeedR;
        obj.OscSpeedSX = OscSpeedSX;
        obj.OscSpeedSY = OscSpeedSY;
        obj.OscDelayX = OscDelayX;
        obj.OscDelayY = OscDelayY;
        obj.OscSclX = OscSclX;
        obj.OscSclY = OscSclY;
        obj.OscX = OscX;
        obj.OscY = OscY;
        obj.OscFlip = OscFlip;
        obj.OscRot = OscRot;
        obj.OscDelayRot = OscDelayRot;
        // Runtime state flags are reset on the clone so it starts as a fresh, not yet collected
        // item.
        obj.IsCollected = false;
        obj.IsDead = false;
        obj.IsGrabbed = false;
        obj.IsReady = false;
        obj.DeflectProjectiles = DeflectProjectiles;
        obj.ImuneToMoloch = ImuneToMoloch;
        return obj;
	}

    /// <summary>
    /// Parses the item attributes.
    /// </summary>
    /// <param name="attributes">The XML item attributes.</param>
	private void ParseItemAttributes(XmlAttributeCollection attributes) {
		// Category, Type and SubType are required; if any of them is missing, reading .Value
		// throws.
		Category = attributes["Category"].Value;
		Type = attributes["Type"].Value;
		SubType = attributes["SubType"].Value;
        IsChameleon = Type == "ChameleonNut";
		if(IsChameleon) {
			// A chameleon subtype such as Red-Blue is split on dash, space, comma, dot or colon
			// into its colours; the first one becomes the current subtype.
			ChameleonSubTypes = SubType.Split(new char[]{'-', ' ', ',', '.', ':'});
			ChameleonSubTypesAmount = ChameleonSubTypes.Length;
            // we parse the first subtype (i.e the first color) e.g Red 
			SubType = ChameleonSubTypes[0];
			// Chameleon colours are always looked up in the good colour list.
			OriginalColorId = ColorId = ItemTypes.GetTypeIndex("Good", SubType);
			if(attributes["ChameleonChangeDelay"] != null) {
				// If TryParse fails, the delay is set to 0.
				float.TryParse(attributes["ChameleonChangeDelay"].Value, out ChameleonChangeDelay);
			}
		} else {
			OriginalColorId = ColorId = ItemTypes.GetTypeIndex(Category, SubType);
		}
		
        // parse size of the item (one number to scale the two axis)
        // scale of the item / size of the item
		float scaleX = 1, scaleY = 1, scaleZ = 1;
		// A single Scl value applies to both axes and takes priority over SclX and SclY, which are
		// used only when both are present.
		if (attributes["Scl"] != null) {
			float.TryParse(attributes["Scl"].Value, out scaleX);
			scaleY = scaleX;
		} else if (attributes["SclX"] != null && attributes["SclY"] != null) {
			float.TryParse(attributes["SclX"].Value, out scaleX);
			float.TryParse(attributes["SclY"].Value, out scaleY);
		}
		// Scale defaults to 1 on every axis; a value that fails to parse becomes 0, not 1.
		Scl = new Vector3(scaleX, scaleY, scaleZ);

        // parse position of the item
        float posX = 0, posY = 0;
        if (attributes["PosX"] != null)
        {
			float.TryParse(attributes["PosX"].Value, out posX);
        }
        if (attributes["PosY"] != null)
        {
			float.TryParse(attributes["PosY"].Value, out posY);
        }
		// Items are always placed at a z depth of 15; only x and y come from the file.
		Pos = new Vector3(posX, posY, 15f);
		
        // parse rotation, flip option and oscillation settings
		if (attributes["Rot"] != null) {
			float.TryParse(attributes["Rot"].Value, out Rot);
		}
		if (attributes["OscFlip"] != null) {
			bool.TryParse(attributes["OscFlip"].Value, out OscFlip);
		}
		if (attributes["OscX"] != null) {
			float.TryParse(attributes["OscX"].Value, out OscX);
		}
		if (attributes["OscY"] != null) {
			float.TryParse(attributes["OscY"].Value, out OscY);
		}
		if (attributes["OscRot"] != null) {
			float.TryParse(attributes["OscRot"].Value, out OscRot);
		}
		if (attributes["OscSclX"] != null) {
			float.TryParse(attributes["OscSclX"].Value, out OscSclX);
		}
		if (attributes["OscSclY"] != null) {
			float.TryParse(attributes["OscSclY"].Value, out OscSclY);
		}
		if (attributes["Delay"] != null) {
			float.TryParse(attributes["Delay"].Value, out Delay);
		}
		if (attributes["OscDelayX"] != null) {
			float.TryParse(attributes["OscDelayX"].Value, out OscDelayX);
		} else {
			// Without their own delays, the oscillations take the item's Delay.
			OscDelayX = Delay;
		}
		if (attributes["OscDelayY"] != null) {
			float.TryParse(attributes["OscDelayY"].Value, out OscDelayY);
		} else {
			OscDelayY = Delay;
		}
		if (attributes["OscDelayRot"] != null) {
			float.TryParse(attributes["OscDelayRot"].Value, out OscDelayRot);
		} else {
			OscDelayRot = Delay;
		}
		if (attributes["SensorAngleVariation"] != null) { // spider sensor angle variation
			float.TryParse(attributes["SensorAngleVariation"].Value, out SpiderSensorAngleVariation);
		}
		if (attributes["SensorSpeed"] != null) { // spider sensors
			float.TryParse(attributes["SensorSpeed"].Value, out SpiderSensorSpeed);
		}
		if (attributes["StoppedSpeedFadeIncrement"] != null) {
			float.TryParse(attributes["StoppedSpeedFadeIncrement"].Value, out SpiderStoppedSpeedFadeIncrement);
		}
		if (attributes["WalkingSpeedFadeIncrement"] != null) {
			float.TryParse(attributes["WalkingSpeedFadeIncrement"].Value, out SpiderWalkingSpeedFadeIncrement);
		}
		if (attributes["StopAreaAngle"] != null) {
			float.TryParse(attributes["StopAreaAngle"].Value, out SpiderStopAreaAngle);
		}
		
		float defaultSpeed = 0; // default value for OscSpeedPX, OscSpeedPY, OscSpeedR, OscSpeedSX and OscSpeedSY
		if (attributes["OscSpeedPX"] != null) {
			float.TryParse(attributes["OscSpeedPX"].Value, out OscSpeedPX);
		} else {
			OscSpeedPX = defaultSpeed;
		}
		if (attributes["OscSpeedPY"] != null) {
			float.TryParse(attributes["OscSpeedPY"].Value, out OscSpeedPY);
		} else {
			OscSpeedPY = defaultSpeed;
		}
		if (attributes["OscSpeedR"] != null) {
			float.TryParse(attributes["OscSpeedR"].Value, out OscSpeedR);
		} else {
			// Both branches give 0, so a missing OscSpeedR always becomes 0.
			OscSpeedR = OscRot <= 0.01f ? 0 : defaultSpeed;
		}
		if (attributes["OscSpeedSX"] != null) {
			float.TryParse(attributes["OscSpeedSX"].Value, out OscSpeedSX);
		} else {
			OscSpeedSX = defaultSpeed;
		}
		if (attributes["OscSpeedSY"] != null) {
			float.TryParse(attributes["OscSpeedSY"].Value, out OscSpeedSY);
		} else {
			OscSpeedSY = defaultSpeed;
		}
	}
}
