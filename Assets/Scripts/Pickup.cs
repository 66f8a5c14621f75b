/*
 * Handles a pickup that grants one of four random effects. Init resets its physics and picks the
 * type, and OnTriggerEnter either applies the effect when it touches a hat's bottom part or knocks
 * it away spinning when it hits the hat itself. Touching the object named HatBounds, or being
 * collected, hands it back through GameManager.DeactivatePickup.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	public enum ePowerup
	{
		speed,
		jump,
		hat,
		five
	}

	/// <summary>
	/// Set once the pickup is knocked off a hat; it blocks any further collection or knock-back.
	/// </summary>
	private bool bFalling;

	private ePowerup powerupType;

	public float speed;

	public float torque;

	private PackedSprite sprite;

	private void Awake()
	{
		sprite = GetComponent<PackedSprite>();
	}

	public void Init()
	{
		bFalling = false;
		rigidbody.useGravity = false;
		collider.enabled = true;
		rigidbody.velocity = Vector3.zero;
		// Integer Range excludes the max, so values 0..3 pick each of the four types equally; the
		// animation index matches the enum order.
		switch (UnityEngine.Random.Range(0, 4))
		{
		case 0:
			powerupType = ePowerup.speed;
			sprite.PlayAnim(0);
			break;
		case 1:
			powerupType = ePowerup.jump;
			sprite.PlayAnim(1);
			break;
		case 2:
			powerupType = ePowerup.hat;
			sprite.PlayAnim(2);
			break;
		case 3:
			powerupType = ePowerup.five;
			sprite.PlayAnim(3);
			break;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "HatBounds")
		{
			GameManager.Inst.DeactivatePickup(this);
		}
		else if (other.GetComponent<BottomOfHat>() && !bFalling)
		{
			// Speed and jump effects are timed by stamping the owner's start time; hat gains a
			// life and five scores 5.
			Gentlemen owner = other.GetComponent<BottomOfHat>().GetOwner();
			switch (powerupType)
			{
			case ePowerup.speed:
				owner.powerupSpeedStartTime = Time.realtimeSinceStartup;
				break;
			case ePowerup.jump:
				owner.powerupJumpStartTime = Time.realtimeSinceStartup;
				break;
			case ePowerup.hat:
				GameManager.Inst.GainLife(false);
				break;
			case ePowerup.five:
				GameManager.Inst.Score(false, 5);
				break;
			}
			GameManager.Inst.DeactivatePickup(this);
		}
		else if (other.GetComponent<Hat>() && !bFalling)
		{
			// Knock-back picks a random side: left gives velocity (-speed, speed, 0) and spin
			// -torque around z. Gravity turns on and the collider turns off, so the pickup falls
			// away without further triggers.
			bool bLeft = UnityEngine.Random.Range(0, 2) == 0;
			rigidbody.velocity = new Vector3(bLeft ? -speed : speed, speed, 0f);
			rigidbody.angularVelocity = new Vector3(0f, 0f, bLeft ? -torque : torque);
			rigidbody.useGravity = true;
			bFalling = true;
			collider.enabled = false;
		}
	}
}
