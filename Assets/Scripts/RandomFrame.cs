/*
 * One frame after each enable, plays animation 0 and jumps to a random frame from 0 to 18, since
 * the integer Range excludes 19.
 */
using System.Collections;
using UnityEngine;

public class RandomFrame : MonoBehaviour
{
	private PackedSprite sprite;

	private void Awake()
	{
		sprite = GetComponent<PackedSprite>();
	}

	private void OnEnable()
	{
		StartCoroutine(Frame());
	}

	private IEnumerator Frame()
	{
		yield return null;
		sprite.PlayAnim(0);
		sprite.SetCurFrame(UnityEngine.Random.Range(0, 19));
	}
}
