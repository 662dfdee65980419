/*
 * Keeps the highest score a level has reached, stored as an XML attribute.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]			
public class BaseLevelScoreData
{
	[XmlAttribute]
	public int bestScore;
	
	private bool _isBestScore;
	
	public BaseLevelScoreData ()
	{
	}
	
	#region Acessors & Modsr
	public virtual void SetScore (int value)
	{
		// Only a strictly higher value counts: an equal or lower score leaves bestScore as is and
		// clears the flag.
		if (value > bestScore) {
			bestScore = value;
			_isBestScore = true;
		} else {
			_isBestScore = false;
		}
	}
	
	public virtual bool isBestScore {
		get { return _isBestScore; }
	}
	#endregion
}
