using UnityEngine;

public class LuggageHat : MonoBehaviour {
	public bool bP1Hat = true; //assume p1 hat belongs
	
	/// <summary>
	/// Resets to the player-one default each time the object is disabled, so the next enable starts
	/// from that state.
	/// </summary>
	void OnDisable()
	{	//sets p1 hat state to default
		bP1Hat = true;
	}
}
