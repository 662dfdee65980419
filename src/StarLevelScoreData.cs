/*
 * Tracks three stars per level. starsCaptured holds the current run and is excluded from XML.
 * bestStarsCaptured keeps the best set and is saved. SetStar marks a star and copies the current
 * set over the best one when it has more.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]
public class StarLevelScoreData : BaseLevelScoreData
{
	private const int AMOUNT_STARS = 3;
	
	[XmlIgnore]
	[NonSerialized]
	public bool[] starsCaptured;
	
	[XmlAttribute]
	public bool[] bestStarsCaptured;
	
	#region Methods
	public StarLevelScoreData() : base()
	{
		
		starsCaptured = new bool[AMOUNT_STARS];
		bestStarsCaptured = new bool[AMOUNT_STARS];
	}
	
	public void SetStar(int starIndex)
	{		
		starsCaptured[starIndex] = true;
		
		// Example: best holds 2 stars and the current run reaches 3, so the current set is copied.
		// On a tie, the earlier best set stays.
		if(GetAmountCapturedStars() > GetAmountBestCapturedStars())
		{
			// The clone keeps later SetStar calls on the current run from changing the saved best
			// set.
			bestStarsCaptured = (bool[])starsCaptured.Clone();
		}		
	}

	public int GetAmountCapturedStars()
	{
		return CountCapturedStars(starsCaptured);
	}

	public int GetAmountBestCapturedStars()
	{
		return CountCapturedStars(bestStarsCaptured);		
	}
	#endregion

	#region Acessors && Modsr

	public bool isAllStarsCaptured{

		get { return CountCapturedStars(starsCaptured) == AMOUNT_STARS; }
	
	}	

	private int CountCapturedStars(bool[] stars)
	{
		int amount = 0;

		if (stars == null)
			return 0;

		foreach(var star in stars)
		{
			if(star) amount ++;
		}

		return amount;
	}
	#endregion
}
