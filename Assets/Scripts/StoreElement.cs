/*
 * Scrolls the list to this element's parent item and plays a switch sound.
 */
using UnityEngine;

public class StoreElement : MonoBehaviour {

	public UIScrollList scrollList;

	public void FocusOnMe() {
		int count = 0; 
		// If the parent is not found, count ends equal to the number of items.
		foreach(IUIListObject item in scrollList.items){
			if(item.gameObject == transform.parent.gameObject) {
				break;
			}
			count++;
		}

		scrollList.ScrollToItem(count, 0.2f);
		AudioManager.Instance.Play("UI Switch");
	}
}
