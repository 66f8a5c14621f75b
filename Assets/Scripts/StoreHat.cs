/*
 * Shows the sprite frame of the chosen hat, reapplied every frame.
 */
using UnityEngine;

public class StoreHat : MonoBehaviour {

	public eHat hat;

	public void Update () {
		HatCollection.SetCurFrame(gameObject, (int)hat);
	}
}
