/*
 * Destroys its object once it leaves view after having been seen.
 */
using UnityEngine;

public class CannonHat : MonoBehaviour
{
	public bool bWasVisible;
	
	void OnBecameVisible()
	{
		bWasVisible = true;
	}
	
	void OnBecameInvisible()
	{
		if( bWasVisible )
		{
			Destroy( gameObject );
		}
	}
}
