/*
 * Singleton that spawns combo pop-ups from prefabs and tracks how many are live. Notify
 * instantiates the prefab whose AbstractNotification Type matches, parents it under Container, and
 * stacks standard pop-ups by how many are already tagged in the scene. It then assigns an index
 * and starts the animation. Pop-ups report back through DestroyNotification to lower the live
 * count, while Reset and DestroyAllNotificationsOfType act on the tagged objects found in the
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Instance is null until a manager wakes, and a later manager replaces it.
	/// </summary>
	private static NotificationsManager _ins = null;
	
	[SerializeField] public GameObject[] NotificationPrefabs = null;
	[SerializeField] public Transform Container = null;
	
	public List<ComboType> StandardTypes = new List<ComboType>();
	
	private string[] _prefabNames;
	private int _activeNotificationsAmount,_nextIndex,_prefabsAmount;
	private exSprite _spr;
	private string _tag = "Notification";
	
	
	public static NotificationsManager Instance
	{
    	get
		{
      		return _ins;
    	}
	}
	
	public int NotificationsAmount
	{
    	get
		{
      		return _activeNotificationsAmount;
    	}
	}
	
	public bool HasActiveNotifications
	{
    	get
		{
      		// _activeNotificationsAmount is decremented through DestroyNotification and clamped at 0.
      		return _activeNotificationsAmount >= 1;
    	}
	}
	
	private void Awake()
	{
		_ins = this;
		StandardTypes.Add(ComboType.BestPath);
		StandardTypes.Add(ComboType.Chain);
		StandardTypes.Add(ComboType.SuperChain);
		StandardTypes.Add(ComboType.MegaChain);
		StandardTypes.Add(ComboType.LightningFast);
		
		_spr = gameObject.GetComponent<exSprite>();
		// Only a manager that carries an exSprite gets the orthographic camera; the lookup by tag
		// runs only in that case.
		if(_spr)
		{
			_spr.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		}
		
		_prefabsAmount = NotificationPrefabs.Length;
		_prefabNames = new string[_prefabsAmount];
		for(int i = 0; i < _prefabsAmount; i++)
		{
			_prefabNames[i] = NotificationPrefabs[i].name;
		}
	}
	
	/// <summary>
	/// depth overrides position.z, and the two delays, movement and oscillate pass straight to
	/// Animate.
	/// </summary>
	public AbstractNotification Notify(ComboType comboType, Vector3 position, float transitionOutDelay = 0.5f, float transitionInDelay = 0, float movement = 2, float depth = -30, bool oscillate = false)
	{
		position.z = depth;
		GameObject notificationGameObject = Instantiate(GetComboPrefab(comboType)) as GameObject;
		AbstractNotification notification = notificationGameObject.GetComponent<AbstractNotification>();
		ApplyCameraToEXSprite ecam = notificationGameObject.GetComponent<ApplyCameraToEXSprite>();
		// Prefabs without ApplyCameraToEXSprite get one added, with Recursive set and Init called
		// before the object is placed.
		if(ecam == null)
		{
			ecam = notificationGameObject.AddComponent<ApplyCameraToEXSprite>();
			ecam.Recursive = true;
			ecam.Init();
		}
		// Because the parent is set before localPosition, position is read in Container's local
		// space.
		notificationGameObject.transform.parent = Container;
		
		// Counted before this pop-up is placed; it is already tagged in the scene, so a standard
		// one takes itself off the count.
		int standardAmount = GetStandardNotificationsAmount() - 1;
		
		// For example, with three standard pop-ups counted, standardAmount is 2, so the new one
		// drops by 60 units on y and by 2 on z. Non-standard pop-ups keep the given position.
		if(standardAmount > 0 && notification.StandardNotification)
		{
			position.y -= standardAmount * 30;
			position.z -= standardAmount;
		}
		
		
		notificationGameObject.transform.localPosition = position;
		// _nextIndex only grows until Reset and gives each pop-up a unique index.
		notification.Index = _nextIndex;
		notification.Animate(transitionOutDelay, transitionInDelay, movement, oscillate);
		_activeNotificationsAmount++;
		_nextIndex++;
		
		return notification;
	}
	
	public void Reset()
	{
		// This destroys every tagged object found and restarts both counters, whether or not those
		// objects reported back.
		GameObject[] notifications = GameObject.FindGameObjectsWithTag(_tag);
		Tools.DestroyItemsIn(notifications, false);
		_activeNotificationsAmount = 0;
		_nextIndex = 0;
	}
	
	/// <summary>
	/// Persistant pop-ups survive unless removePersistant is true. Tagged objects without an
	/// AbstractNotification are skipped.
	/// </summary>
	public void DestroyAllNotificationsOfType(ComboType comboType, bool removePersistant = false)
	{
		GameObject[] notifications = GameObject.FindGameObjectsWithTag(_tag);
		int length = notifications.Length;
		
		if(length > 0)
		{
			for(int i = 0; i < length; i++)
			{			
				AbstractNotification notification = notifications[i].GetComponent<AbstractNotification>();
				if(notification && notification.Type == comboType)
				{
					if(removePersistant)
					{
						notification.DestroyNotify();
					}
					else
					{
						if(!notification.Persistant)
							notification.DestroyNotify();
					}
				}
			}
		}
	}
	
	public void DestroyNotification(ComboType comboType, int notificationIndex)
	{
		_activeNotificationsAmount--;
		if(_activeNotificationsAmount <= 0)
		{
			_activeNotificationsAmount = 0;
		}
	}
	
	private GameObject GetPrefab(String name)
	{
		int index = Tools.IndexOf(_prefabNames, name);
		if(index != -1)
		{
			return NotificationPrefabs[index];
		}
		return null;
	}
	
	/// <summary>
	/// A linear search returns the first prefab whose Type matches, or null when none does. Every
	/// prefab must carry an AbstractNotification, or reading Type fails.
	/// </summary>
	private GameObject GetComboPrefab(ComboType comboType)
	{
		GameObject comboPrefab = null;
		for(int i = 0; i < _prefabsAmount; i++)
		{
			AbstractNotification notification = NotificationPrefabs[i].GetComponent<AbstractNotification>();
			if(notification.Type == comboType)
			{
				comboPrefab = notification.gameObject;
				break;
			}
		}
		
		return comboPrefab;
	}
	
	/// <summary>
	/// Counts the tagged scene objects whose component is flagged StandardNotification; objects
	/// without the component are not counted.
	/// </summary>
	private int GetStandardNotificationsAmount()
	{
		
		GameObject[] notifications = GameObject.FindGameObjectsWithTag(_tag);
		int length = notifications.Length;
		int standardNotificationsAmount = 0;
		
		if(length > 0)
		{
			for(int i = 0; i < length; i++)
			{			
				AbstractNotification notification = notifications[i].GetComponent<AbstractNotification>();
				if(notification && notification.StandardNotification)
				{
					standardNotificationsAmount++;
				}
			}
		}
		return standardNotificationsAmount;
	}
}
