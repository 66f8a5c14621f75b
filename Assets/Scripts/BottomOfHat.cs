/*
 * Returns the owner of the Hat on this object's parent transform.
 */
using UnityEngine;

public class BottomOfHat : MonoBehaviour
{
	public BottomOfHat() {}
	
	public Gentlemen GetOwner()
	{
		return this.transform.parent.GetComponent<Hat>().owner;
	}
}
