/*
 * Moves the object back and forth along x around its starting x, reversing once it passes half of
 * distance on either side.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
	public float speed;

	public float distance;

	private float startX;

	private bool bFlip;

	private void Awake()
	{
		startX = transform.position.x;
	}

	private void Update()
	{
		if (bFlip)
		{
			transform.Translate(new Vector3(speed * Time.smoothDeltaTime, 0f, 0f));
			// With a start of 0 and a distance of 4, it turns above 2 and below -2; it starts
			// moving left because bFlip begins false.
			if (transform.position.x > startX + distance / 2f)
			{
				bFlip = !bFlip;
			}
		}
		else
		{
			transform.Translate(new Vector3(-speed * Time.smoothDeltaTime, 0f, 0f));
			if (transform.position.x < startX - distance / 2f)
			{
				bFlip = !bFlip;
			}
		}
	}
}
