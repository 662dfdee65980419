using UnityEngine;
using System;

using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Possui configurações e inforamções de cada mundo (Terminal)
/// </summary>
[System.Serializable]
public class BaseWorld<T> where T : BaseLevelScoreData
{
	[XmlAttribute]
	public string worldTitle;
	
	[XmlAttribute]
	public bool completed;

	/// <summary>
	/// bloqueia os mundos superiores (terminais)! Ex: desbloqueando o segundo mundo 
	/// o terceiro permenecera bloqueado!
	/// </summary>
	/// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
	[XmlAttribute]
	public bool locked = true;
	
	[XmlAttribute]
	[HideInInspector]
	public int worldIndex;
	
	[HideInInspector]
	[XmlAttribute]
	public int index;
	
	[XmlAttribute]
	public int amountBadgeNecessary;
	
	[XmlAttribute]
	public int amountStarsNecessary;
	
	[XmlAttribute]
	public int amountCapturedStars;
	
	[XmlAttribute]
	public int amountCapturedBadge;
	
	[XmlAttribute]
	public bool isBonus;
	
	[XmlAttribute]
	public int totalBestScore;
	
	/// <summary>
	/// correspondência de todos levels (oponentes) deste mundo (terminal)!
	/// </summary>
	public BaseLevelData<T>[] levels;
		
	#region Methods
	
	#region Acessors & Modsr
	
	public bool IsLocked {
		get { return locked; }
	}
	
	/// <summary>
	/// Obtem um level de um mundo
	/// </summary>
	/// <returns>
	/// The level.
	/// </returns>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	public BaseLevelData<T> GetLevel (int levelIndex)
	{
		if(levelIndex > levels.Length -1) return null;
		
		// The lookup is by each level's index field; it throws for a negative index, and it also
		// throws when no level carries that index.
		return levels.Where (lv => lv.index == levelIndex).ElementAt (0);
	}
	
	#endregion
	#endregion
}
