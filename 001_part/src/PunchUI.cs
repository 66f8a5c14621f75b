using System;
using UnityEngine;

/// <summary>
/// Shakes a UI element around y with an iTween punch, scaled by perc.
/// </summary>
public class PunchUI : MonoBehaviour
{
	public float force;

	public float time;

	public float delay;

	private void OnEnable()
	{
		ResetRotationTween();
	}

	public void ResetRotationTween()
	{
		// Clears any running tween and its rotation first, so punches never stack.
		base.transform.rotation = Quaternion.identity;
		if ((bool)GetComponent<iTween>())
		{
			UnityEngine.Object.Destroy(GetComponent<iTween>());
		}
	}

	public void PunchLeft(float perc)
	{
		ResetRotationTween();
		iTween.PunchRotation(base.gameObject, iTween.Hash("y", force * perc, "time", time * perc));
	}

	public void PunchRight(float perc)
	{
		ResetRotationTween();
		iTween.PunchRotation(base.gameObject, iTween.Hash("y", (0f - force) * perc, "time", time * perc));
	}

	private void OnDisable()
	{
		if ((bool)GetComponent<iTween>())
		{
			UnityEngine.Object.Destroy(GetComponent<iTween>());
		}
		if ((bool)GetComponent<iTween>())
		{
			UnityEngine.Object.Destroy(GetComponent<iTween>());
		}
	}
}
