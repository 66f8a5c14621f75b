/*
 * Watches for a hat of its own gentleman's side, for a human player only, and keeps the most
 * recent one in hat. Each LateUpdate it hands that hat to gent.MoveHat, no more often than
 * verticalScrollDelay allows. It uses the per-player timestamp in InputManager, so every selector
 * for the same side shares one delay.
 */
using UnityEngine;

public class HatSelector : MonoBehaviour
{
	public Gentlemen gent = null;
	
	/// <summary>
	/// A null argument keeps the current gentleman.
	/// </summary>
	public virtual void SetActiveGentlemen( Gentlemen NewActiveGent )
	{
		if( NewActiveGent != null )
			gent = NewActiveGent;
	}
	
	public Hat hat = null;
	public Hat lastHat = null;
		
	private void OnTriggerEnter(Collider other) 
	{
		if( other.transform.parent != null
			&& other.transform.parent.GetComponent<Hat>()
			&& other.transform.parent.GetComponent<Hat>().owner.bP2 == gent.bP2
			&& !gent.bAI )
		{
			hat = other.transform.parent.GetComponent<Hat>();
		}
	}
	
	private void OnTriggerStay(Collider other) 
	{
		if( other.transform.parent != null
			&& other.transform.parent.GetComponent<Hat>()
			&& other.transform.parent.GetComponent<Hat>().owner.bP2 == gent.bP2
			&& !gent.bAI )
		{
			hat = other.transform.parent.GetComponent<Hat>();
		}
	}
	
	void LateUpdate()
	{
		if(!gent.bP2)
		{
			// For example, with a delay of 0.2 and a last move at 10.0, the next move can happen
			// only after time 10.2.
			if( GameManager.GameTime > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay
					&& hat != null )
			{
				InputManager.GetInstance().P1LastVerticalScroll = GameManager.GameTime;
				gent.MoveHat( hat );
			}
		}
		else
		{
			if( GameManager.GameTime > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay
					&& hat != null )
			{
				InputManager.GetInstance().P2LastVerticalScroll = GameManager.GameTime;
				gent.MoveHat( hat );
			}
		}
	}
}
