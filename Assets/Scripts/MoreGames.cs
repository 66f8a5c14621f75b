/*
 * Opens a store page when a button calls BringUpOrganTrail.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {
	
	public void BringUpOrganTrail()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.fenlavio.OrganTrail");
	}
}
