/*
 * Plays a rotation punch around the y axis with iTween: force sets the amount and time sets the
 * duration, both multiplied by perc, with left positive and right negative. Each punch and each
 * enable first removes any running iTween and resets the rotation to identity, so punches do not
 * stack.
 */
using UnityEngine;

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
		transform.rotation = Quaternion.identity;
		if (GetComponent<iTween>())
		{
			Destroy(GetComponent<iTween>());
		}
	}

	public void PunchLeft(float perc)
	{
		ResetRotationTween();
		// Force 20, time 1 and perc 0.5 give a punch of 10 lasting 0.5 seconds.
		iTween.PunchRotation(gameObject, iTween.Hash("y", force * perc, "time", time * perc));
	}

	public void PunchRight(float perc)
	{
		ResetRotationTween();
		iTween.PunchRotation(gameObject, iTween.Hash("y", -force * perc, "time", time * perc));
	}

	private void OnDisable()
	{
		if (GetComponent<iTween>())
		{
			Destroy(GetComponent<iTween>());
		}
		if (GetComponent<iTween>())
		{
			Destroy(GetComponent<iTween>());
		}
	}
}
