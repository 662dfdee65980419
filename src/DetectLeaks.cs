using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour {

	/// <summary>
	/// Rescans every loaded object on each GUI event, which can happen several times per frame.
	/// </summary>
	void OnGUI(){
		var assets = FindObjectsOfType(typeof(Object));
		Dictionary<string,int> countedTypes = new Dictionary<string,int>();
		foreach(var obj in assets){
			string typeName = obj.GetType().ToString();
			if(countedTypes.ContainsKey(typeName)){
				countedTypes[typeName]++;
			}else{
				countedTypes[typeName] = 1;
			}
		}
		var sortedTypes = new List<KeyValuePair<string,int>>(countedTypes);
		
		// Comparing next against first sorts by count, largest first, so the most numerous types
		// head the list.
		sortedTypes.Sort(delegate (KeyValuePair<string,int> firstPair, KeyValuePair<string,int> nextPair){return nextPair.Value.CompareTo(firstPair.Value);});
		
		// get each item calling key for type, and value for count. Show it in the GUI label.
		foreach(var item in sortedTypes){GUILayout.Label(item.Key+": "+item.Value);}
	}
}
