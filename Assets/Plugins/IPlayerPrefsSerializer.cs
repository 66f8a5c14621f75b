using UnityEngine;
using System.Collections;

/// <summary>
/// Interface IPlayerPrefsSerializer
/// This interface is meant to show how to write a class which will
/// transform a Hashtable of player prefs into a string, and vice versa.
/// Note: you must take care not to transform the string into something
/// that Unity's PlayerPrefs class will not support. PlayerPrefs supports:
/// 	-INT
/// 	-FLOAT
///		-STRING
/// </summary>
public interface IPlayerPrefsSerializer{
	
	/// <summary>
	/// Serialize the specified Hashtable into a string.
	/// </summary>
	/// <param name="prefsHash">Prefs hash.</param>
	string Serialize(Hashtable prefsHash);
	
	
	/// <summary>
	/// Deserialize the specified string into a Hashtable.
	/// </summary>
	/// <param name="prefsString">Serialized prefs string.</param>
	Hashtable Deserialize(string prefsString);
}
