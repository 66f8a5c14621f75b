/*
 * Keeps the MenuHat children of this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class HatShelves : MonoBehaviour
{

    public List<MenuHat> Hats = new List<MenuHat>();

    #region Setups
    public virtual void Awake()
    {
        GetHats();
    }

    /// <summary>
    /// The list is filled from children only when it is null or empty, so a list set in the
    /// Inspector is kept; the caller gets a new array.
    /// </summary>
    public MenuHat[] GetHats()
    {
        if (Hats == null || Hats.Count == 0)
        {
            Hats = new List<MenuHat>();
            Hats.AddRange(GetComponentsInChildren<MenuHat>());
        }
        return Hats.ToArray();
    }

	void Start () {
	
	}
	
	void Update ()
    {
	
	}
    #endregion
}
