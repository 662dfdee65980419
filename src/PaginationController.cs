/*
 * Builds one indicator per page from the prefab, spaces them by itemDistance and centres the row,
 * then destroys the prefab and highlights the first indicator. A touch highlights the touched
 * indicator and reports its index through OnPageChange.
 */
using UnityEngine;
using System;

public class PaginationController : MonoBehaviour {
	
	public PaginationItem paginationPrefab;
	public Vector3 itemDistance;

	public Action<int> OnPageChange;

	private int currentIndex;
	private PaginationItem[] items;

	public void Init(int totalPage){

		items = new PaginationItem[totalPage];

		for (int i =0; i < totalPage; i++) {
				
			PaginationItem item = (GameObject.Instantiate(paginationPrefab) as PaginationItem);
			item.gameObject.transform.parent = this.gameObject.transform;

			item.gameObject.transform.localPosition = this.itemDistance * i;
				
			items[i] = item;

			item.Init((i+1).ToString());
			item.index = i;
			item.Deactive();
			item.OnTouch += HandleItemTouched;

		
		}
		
		// Centres the row on its parent: 4 pages with itemDistance.x 40 give x = -80 + 10 = -70.
		this.transform.localPosition = new Vector3(-1 * ((totalPage*0.5f)*this.itemDistance.x) + this.itemDistance.x*0.25f, this.transform.localPosition.y, this.transform.localPosition.z);
			
		GameObject.Destroy(paginationPrefab.gameObject);
		
		// Requires totalPage to be at least 1. Item 0 starts highlighted, which matches
		// currentIndex's default of 0.
		items[0].Active();

	}

	void HandleItemTouched(Touchable sender){

		int index = ((PaginationItem)sender).index;

		ActiveItem (index);
		
		if(OnPageChange != null)
			OnPageChange (index);

	}

	public void ActiveItem(int index){

		// Returns early when that page is already highlighted.
		if (index == currentIndex)
			return;

		foreach(PaginationItem item in items){
			if(item.index == index) {
				item.Active();
				this.currentIndex = item.index;
			} else {
				item.Deactive();
			}
		}
	}
	
}
