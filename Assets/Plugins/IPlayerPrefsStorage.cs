using UnityEngine;
using System.Collections;

/// <summary>
/// Interface IPlayerPrefsStorage - 
/// This interface is meant to provide a solution for how to store/persist
/// key value pairs of data, (in a Hashtable.)
/// </summary>
public interface IPlayerPrefsStorage {
	
	/// <summary>
	/// Loads the storage resource and into a Hashtable.
	/// </summary>
	/// <returns>The from storage.</returns>
	Hashtable LoadFromStorage();
	
	/// <summary>
	/// Writes the values of the Hashtable to the persistent store.
	/// </summary>
	/// <param name="prefsHash">Prefs hash.</param>
	void WriteToStorage(Hashtable prefsHash);
}
