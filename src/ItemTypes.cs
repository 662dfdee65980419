/**
 * @class		ItemTypes
 * @brief		Represent the differents available item types. E.g Red, Gray, ChamelonNut etc...
 * @date     	09/10/2014 (last update)
 * @file		ItemTypes.cs
 */

using System;
using UnityEngine;
using System.Linq;

// @brief Represent the differents available item types. E.g Red, Gray, ChamelonNut etc...
public class ItemTypes {
	
    #region Fields

    /// <summary>
    /// Represet a None type.
    /// </summary>
	public const string NONE = "none";

    /// <summary>
    /// Represent a Nut type.
    /// </summary>
	public const string NUT = "Nut";

    /// <summary>
    /// Represent a ChameleonNut type.
    /// </summary>
	public const string CHAMELEON_NUT = "ChameleonNut";

    /// <summary>
    /// Represent a Moloch type.
    /// </summary>
	public const string MOLOCH = "Moloch";

    /// <summary>
    /// Represent a Zarachne type.
    /// </summary>
	public const string ZARACHNE = "Zarachne";

    /// <summary>
    /// Represent an Arion type.
    /// </summary>
	public const string ARION = "Arion";

    /// <summary>
    /// Represent an ArionAdult.
    /// </summary>
	public const string ARION_ADULT = "ArionAdult";
	
    /// <summary>
    /// Represent the color Red type.
    /// </summary>
	public const string RED = "Red";

    /// <summary>
    /// Represent the color Yellow type.
    /// </summary>
	public const string YELLOW = "Yellow";

    /// <summary>
    /// Represent the color Blue type.
    /// </summary>
	public const string BLUE = "Blue";

    /// <summary>
    /// Represent the color Gray type.
    /// </summary>
	public const string GRAY = "Gray";

    /// <summary>
    /// Represent the color Purple type.
    /// </summary>
	public const string PURPLE = "Purple";

    /// <summary>
    /// Represent the color Orange type.
    /// </summary>
	public const string ORANGE = "Orange";

    /// <summary>
    /// Represent the color Green type.
    /// </summary>
	public const string GREEN = "Green";

    /// <summary>
    /// Represent the color White type.
    /// </summary>
	public const string WHITE = "White";

    /// <summary>
    /// Represent all the GOOD items availables
    /// </summary>
	public static readonly string[] GOODTYPES = {RED, YELLOW, BLUE, GRAY, PURPLE, ORANGE, GREEN, WHITE};

    /// <summary>
    /// Represent all the NEUTRAL items availables.
    /// </summary>
	public static readonly string[] NEUTRALTYPES = {ZARACHNE, MOLOCH, ARION, ARION_ADULT};

    /// <summary>
    /// The GoodItem tag
    /// </summary>
	public static readonly string GOODITEMTAG = "GoodItem";

    /// <summary>
    /// The BadItem tag
    /// </summary>
	public static readonly string BADITEMTAG = "BadItem";

    /// <summary>
    /// The NeutralItem tag
    /// </summary>
	public static readonly string NEUTRALITEMTAG = "NeutralItem";

    #endregion

	#region Methods

    /// <summary>
    /// Gets the type index from a category and a subtype.
    /// </summary>
    /// <returns>The type index.</returns>
    /// <param name="category">Category.</param>
    /// <param name="subType">Sub type.</param>
	public static int GetTypeIndex(string category, string subType) {
		// The category is turned into a field name by reflection, e.g. "Good" becomes GOODTYPES,
		// so a category without a matching array field makes GetField return null and the lookup
		// fails.
		return Tools.IndexOf((string[])typeof(ItemTypes).GetField(category.ToUpper() + "TYPES").GetValue(typeof(ItemTypes)), subType);
	}
    #endregion
}
