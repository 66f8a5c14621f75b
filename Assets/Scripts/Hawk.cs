/*
 * A ThrownItem that flies straight along its z rotation. FixedUpdate sets its velocity each
 * physics step until bFalling is set. Init launches the real hawk with its collider on. Preline
 * sends a non-colliding, blank-sprite preview that starts 10 units higher and spins and travels
 * four times as fast.
 */
using UnityEngine;

public class Hawk : ThrownItem
{
	private bool bPreline;
	private float speedMod;
	public GameObject preline;
	public float hatNumPerc = 0.0f;
	public float hatSizePerc = 0.0f;
	
	public override void Init()
	{
		bPreline = false;
		bFalling = false;
		rigidbody.useGravity = false;
		// Speed is scaled by widthScale so the flight keeps pace with the screen width.
		speedMod = GameManager.Inst.widthScale;
		bFromLeft = false;
		transform.rotation = Quaternion.Euler( Vector3.forward * 60.0f );
		
		//bring that torque back up, but keep it tied to the number of hats and their size
		float tempTorq = 0.28f / 14.4f * ( GameManager.Inst.HatNum() * 0.45f * GameManager.Inst.currentHatInfo.hatScale * hatSizePerc ) *
			( ( GameManager.Inst.HatNum() / GameManager.Inst.Player1.maxSimpleHats ) * hatNumPerc );
		rigidbody.angularVelocity = new Vector3 ( 0, 0, torque + tempTorq );
		
		collider.enabled = true;
		// A new trail is created for each launch and parented to the hawk, one unit forward in z.
		trail = (GameObject)Instantiate( trailPrefab );
		trail.transform.parent = transform;
		trail.transform.localPosition = Vector3.forward;
		GetComponent<PackedSprite>().PlayAnim( "Hawk" );
	}
	
	public virtual void Preline()
	{
		bPreline = true;
		bFalling = false;
		rigidbody.useGravity = false;
		speedMod = GameManager.Inst.widthScale;
		bFromLeft = false;
		// The preview is raised 10 units and pushed 1 unit deeper in z.
		transform.Translate( 0, 10, 1 );
		transform.rotation = Quaternion.Euler( Vector3.forward * 60.0f );
		
		float tempTorq = 0.28f / 14.4f * ( GameManager.Inst.HatNum() * 0.45f * GameManager.Inst.currentHatInfo.hatScale * hatSizePerc ) *
			( ( GameManager.Inst.HatNum() / GameManager.Inst.Player1.maxSimpleHats ) * hatNumPerc );
		rigidbody.angularVelocity = new Vector3 ( 0, 0, 4 * ( torque + tempTorq ) );
		
		collider.enabled = false;
		trail = (GameObject)Instantiate( prelineTrailPrefab );
		trail.transform.parent = transform;
		trail.transform.localPosition = Vector3.forward;
		GetComponent<PackedSprite>().PlayAnim( "Blank" );
	}
	
	void FixedUpdate()
	{
		// Velocity is set each physics step, so rotating the body turns its path; once falling,
		// this control stops.
		if( !bFalling )
		{
			if ( !bPreline )
				rigidbody.velocity = QuavivoMath.AngleToDirection( transform.eulerAngles.z ) * speed * speedMod; 
			else 
				rigidbody.velocity = QuavivoMath.AngleToDirection( transform.eulerAngles.z ) * 4.0f * speed * speedMod; 
			
		}
	}
	
	public override bool IsVisible()
	{
		return renderer.isVisible;
	}
}
