/*
 * Destroys itself once detached and off screen, or when no game runs.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
	void FixedUpdate()
	{
		if ((transform.parent == null && !renderer.isVisible) || !GameManager.Inst.bGame)
		{
			Destroy(gameObject);
		}
	}
}
