/*
 * Contract for items that set themselves up from an ItemData value.
 */
using UnityEngine;

public interface IItem
{
    void Init(ItemData itemData);
}
