/*
 * A level score record that adds a badge and a restart count to the star data, both serialized as
 * XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

public class InkMonkeyLevelScoreData : StarLevelScoreData {
   
    [XmlAttribute]
    public bool badge;

    [XmlAttribute]
    public int amountRestartLevel;

    public InkMonkeyLevelScoreData() { }

    /// <summary>
    /// Thresholds sit at one third, two thirds and full: 0.7 sets FIRST and SECOND, 0.2 sets none,
    /// and 1.0 also sets PERFECT.
    /// </summary>
    public void SetPercentFruitCaptured(float value) {
     
        if (value >= 1f) {
            SetStar((int)eStarCaptured.PERFECT);
            SetStar((int)eStarCaptured.SECOND);
            SetStar((int)eStarCaptured.FIRST);
        } else if (value >= (2f / 3f)) {
            SetStar((int)eStarCaptured.SECOND);
            SetStar((int)eStarCaptured.FIRST);
        } else if(value >= (1f / 3f)) {
            SetStar((int)eStarCaptured.FIRST);
        }
    }

    public void SetBadge(bool value) {
        // Once true, the badge stays true, and later false values are ignored.
        if(!badge) 
            badge = value;
    }
}
