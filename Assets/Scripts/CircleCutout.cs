/*
 * Closes by shrinking the object to a thousandth of the scale captured in Awake, and opens by
 * restoring that scale. Each plays a sound and lasts half of time, and Open first waits for delay.
 */
using UnityEngine;

public class CircleCutout : MonoBehaviour {
	Vector3 startScale;
	public float time = 1.0f;
	public float delay = 0.5f;
	void Awake()
	{
		startScale = transform.localScale;
	}

	public void Close()
	{
		AudioManager.Instance.Play("CircleFadeIn");
		iTween.ScaleTo(gameObject, iTween.Hash("scale", startScale / 1000, "time", time / 2, "easetype", iTween.EaseType.easeOutCubic));
	}

	public void Open()
	{
		AudioManager.Instance.Play("CircleFadeOut");
		iTween.ScaleTo(gameObject, iTween.Hash("scale", startScale, "time", time / 2, "delay", delay, "easetype", iTween.EaseType.easeInCubic));
	}
}
