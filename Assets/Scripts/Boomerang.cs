/*
 * Flies a thrown item across the screen with gravity off, to 85% of the spawn bound on the far
 * side. When that move completes, iTween calls Return, which waits one second and sends it back
 * past the bound of the side it started from, at 1.2 times the speed. The second move's completion
 * then calls Deactivate.
 */
using UnityEngine;

public class Boomerang : ThrownItem
{
	public float returnGoal;
	
	public Boomerang() {}
	
	public override void Init()
	{
		bFalling = false;
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		float goal = 0.0f;
		// The start side follows from the position. An item at x = 3 counts as coming from the
		// right, so its goal is -0.85 × spawnBound.
		if(transform.position.x > 0.0f)
		{
			bFromLeft = false;
			goal = -GameManager.Inst.spawnBound * 0.85f;
		}
		else
		{
			bFromLeft = true;
			goal = GameManager.Inst.spawnBound * 0.85f;
		}
		iTween.MoveTo(gameObject, iTween.Hash("x", goal, "speed", speed * GameManager.Inst.widthScale, "easetype", iTween.EaseType.linear, "oncomplete", "Return"));
		// Spins the sprite child by torque every second, looping for as long as it flies.
		iTween.RotateBy(GetComponentInChildren<PackedSprite>().gameObject, iTween.Hash("z", torque, "time", 1.0f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
		collider.enabled = true;
		StartCoroutine(AudioManager.Instance.PlayAttachedPan("Boomerang", this.gameObject, true));
	}
	
	public void Return()
	{
		if(bFromLeft) {
			iTween.MoveTo(gameObject, iTween.Hash("x", GameManager.Inst.leftBounds.transform.position.x * 2.0f, "speed", speed * 1.2f * GameManager.Inst.widthScale, "delay", 1.0f, "easetype", iTween.EaseType.linear, "oncomplete", "Deactivate"));
		}
		else {
			iTween.MoveTo(gameObject, iTween.Hash("x", GameManager.Inst.rightBounds.transform.position.x * 2.0f, "speed", speed * 1.2f * GameManager.Inst.widthScale, "delay", 1.0f, "easetype", iTween.EaseType.linear, "oncomplete", "Deactivate"));
		}
		// Flipped so that the flag names the side the item now travels from.
		bFromLeft = !bFromLeft;
	}
}
