/*
 * Keeps a UIScrollList of hat items in step with a list of its own objects and tells max which hat
 * sits at the scroll position. AddItem and LoseItem are static and use the instance that Awake
 * sets, so they must not run before Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scrolling : MonoBehaviour {
	private static Scrolling instance;
	public UIScrollList scrollList;
	public GameObject item;
	List<GameObject> items;
	
	public Gentlemen max;
	
	public float scrollPos;
	public int scrollID;
	int itemID, lastItemID;
	
	
	void Awake()
	{
		instance = this;
		items = new List<GameObject>();
	}
	
	void Update()
	{
		scrollPos = scrollList.ScrollPosition;
		
		// Maps scroll position 0 to 1 onto item slots; with 4 items, 0.5 gives 2 and 1.0 gives 4,
		// which the clamp below turns into 3.
		scrollID = (int)Mathf.Floor( scrollList.ScrollPosition * items.Count );
		
		if (items.Count > 0 && scrollList.SnappedItem != null)
		{
			itemID = Mathf.Clamp(scrollID,0,items.Count-1);
			
			// lastItemID starts at 0, so item 0 gets no SelectHat call until another item has been
			// picked.
			if (itemID != lastItemID)
			{ // Somebody new was selected
				max.SelectHat( itemID );
			}
			
			lastItemID = itemID;
		}
	}
	
	public static void AddItem()
	{
		GameObject newItem = (GameObject)Instantiate( instance.item );
		newItem.GetComponentInChildren<UIButton>().scriptWithMethodToInvoke = instance.max;
		instance.items.Add( newItem );
		
		instance.scrollList.AddItem( newItem );
		if (instance.items.Count == 1)
			instance.scrollList.ScrollToItem( 0, 0f );
	}
	
	public static void LoseItem(int i)
	{
		// Both lists lose the same index so their positions stay matched.
		instance.items.RemoveAt(i);
		instance.scrollList.RemoveItem(i, true);
	}
}
