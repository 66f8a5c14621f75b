using UnityEngine;

/// <summary>
/// A bar filled from the left by value, from 0 to 1.
/// </summary>
public class MyProgressBar : MonoBehaviour
{
	public float value;
	public Transform fill;

	void Update()
	{
		if (fill != null)
			fill.localScale = new Vector3(Mathf.Clamp01(value), fill.localScale.y, fill.localScale.z);
	}
}
