/*
 * Per-level record saved as XML. Title, flags, indices and the star requirement become attributes,
 * and the score of type T becomes a child element. Levels start locked and not completed, and
 * IsLocked gives read-only access to locked.
 */
using System;
using System.Xml.Serialization;
using FMSMachine.Core;
using UnityEngine;

[Serializable]
public class BaseLevelData<T> where T : BaseLevelScoreData
{
    [XmlAttributeAttribute]
    public string levelTitle;

    [XmlAttributeAttribute]
    public bool completed = false;

    [XmlAttributeAttribute]
    public bool locked = true;

    [XmlAttributeAttribute]
    [HideInInspector]
    public int worldIndex;

    [XmlAttributeAttribute]
    [HideInInspector]
    public int index;

    [XmlElementAttribute]
    [HideInInspector]
    public T score;

    [XmlAttributeAttribute]
    public int amountStarsNecessary = 0;

    public bool IsLocked { get { return locked; } }

}
