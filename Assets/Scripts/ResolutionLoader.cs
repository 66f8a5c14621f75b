/*
 * On start, begins loading the Bar scene asynchronously.
 */
using UnityEngine;

public class ResolutionLoader : MonoBehaviour
{
	private void Start()
	{
		Application.LoadLevelAsync("Bar");
	}
}
