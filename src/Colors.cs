/*
 * Keeps the game's palette as a scene singleton: four base colors, four mixed colors, and a table
 * that maps a pair of base color ids to their mix. Awake has to run before anything reads Instance
 * or the arrays, because it registers the instance and fills every array. In the combined array,
 * ids 0 to 3 are the base colors and 4 to 7 the mixed ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Colors : MonoBehaviour {

	public Color STANDARDITEMSPLATTER = Tools.Int2FloatColor(252,242,215,255);
	public Color RED = Tools.Int2FloatColor(237,27,33,255);
	public Color YELLOW = Tools.Int2FloatColor(255,208,0,255);
	public Color BLUE = Tools.Int2FloatColor(24,142,229,255);
	public Color GRAY = Tools.Int2FloatColor(93,93,93,255);
	public Color PURPLE = Tools.Int2FloatColor(154,0,224,255);
	public Color ORANGE = Tools.Int2FloatColor(255,136,0,255);
	public Color GREEN = Tools.Int2FloatColor(113,215,55,255);
	public Color SPECIAL = Tools.Int2FloatColor(255,255,255,255);

	/// <summary>
	/// Only _allColors gets an eight-slot array here; _colors and _mixedColors stay null until
	/// Awake assigns them.
	/// </summary>
	private Color[] _colors, _mixedColors, _allColors = new Color[8];
	private Dictionary<String, int> _mixColorList = new Dictionary<String, int>();

	private static Colors instance;

	public static Colors Instance {
		get { return instance; }
	}

	public Color[] GetMonkeyColors() {
		return _colors;
	}
	public Color[] GetMixedMonkeyColors() {
		return _mixedColors;
	}
	public Color[] GetAllMonkeyColors() {
		return _allColors;
	}

	public void Awake () {
		instance = this;
		_colors = new Color[]{RED, YELLOW, BLUE, GRAY};
		_mixedColors = new Color[]{PURPLE, ORANGE, GREEN, SPECIAL};
		_colors.CopyTo(_allColors, 0);
		_mixedColors.CopyTo(_allColors, 4);

		// Each key is the two ids written one after the other, listed in both orders so the result
		// ignores order. Each value indexes _mixedColors, and any pair that includes gray (3)
		// gives SPECIAL. Equal ids such as "11" have no key, so MixFrom or ColorIdFrom throws
		// KeyNotFoundException for them.
		_mixColorList.Add("02", 0); _mixColorList.Add("20", 0);		// 0	0	// PURPLE
		_mixColorList.Add("01", 1); _mixColorList.Add("10", 1);		// 1	1	// ORANGE
		_mixColorList.Add("12", 2); _mixColorList.Add("21", 2);		// 2	2	// GREEN
		_mixColorList.Add("03", 3); _mixColorList.Add("13", 3);		// 3	3	// WHITE
		_mixColorList.Add("23", 3); _mixColorList.Add("32", 3);		//		3	// WHITE
		_mixColorList.Add("31", 3); _mixColorList.Add("30", 3);		//		3	// WHITE
	}
	public Color MixFrom(int colorId1, int colorId2) {
		// An id above 3 is already a mixed color, so the result is SPECIAL. For example, ids 0 and
		// 2 build "02", which maps to 0, which gives PURPLE.
		if(colorId1 > 3 || colorId2 > 3) return _mixedColors[3];
		else return _mixedColors[_mixColorList[colorId1.ToString()+colorId2.ToString()]];
	}
	public int ColorIdFrom(int colorId1, int colorId2) {
		// Adds 4 to turn the mixed index into an index of _allColors: 0 and 2 give 0 + 4 = 4, the
		// PURPLE slot. Any id above 3 gives 7, the SPECIAL slot.
		if(colorId1 > 3 || colorId2 > 3) return 7;
		else return _mixColorList[colorId1.ToString()+colorId2.ToString()]+4;
	}
	public bool IsMixedColor(int colorId) {
		// Compares color values, not ids: it looks for the color stored at that slot of _allColors
		// among the mixed colors.
		return Tools.IndexOf(_mixedColors, _allColors[colorId]) != -1;
	}

	void OnApplicationQuit() {
	}
	void OnApplicationPause() {
	}

}
