using UnityEngine;

public class Hat : MonoBehaviour
{
	public float speed		= 1;
	public float startYPos;		// Represents the Y distance of the gentleman holding it (y of simple hat above head)
	public float belowPos;		// Represents the Y distance of the hat below this one.  If equal to startYPos, then it is the base of the stack
	public float verticalMovement;
	
	public int stackPos;
	[HideInInspector] public float scale;
	
	private	Vector3	startColliderCenter, startColliderSize;

	public bool bKnocked = false;
	public bool bFalling = false;

	public Gentlemen owner;
	public Hat aboveHat;
	public Hat belowHat;

	void Awake()
	{
		startColliderCenter = collider.GetComponent<BoxCollider>().center;
		startColliderSize	= collider.GetComponent<BoxCollider>().size;
	}
	
	void OnEnable()
	{
		// Minus the jump height is the value that Drop and FixedUpdate treat as a completed fall.
		// This reads Player1's jump height even for the other player's hats.
		verticalMovement = -GameManager.Inst.Player1.JumpHeight();
		bFalling = false;
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.useGravity = false;
		bKnocked = false;

		HatCollection.SetCurFrame( gameObject, GameManager.Inst.currentHatInfo.animFrame );
		scale = GameManager.Inst.currentHatInfo.hatScale;
		
		// Resize the collider to the correct scale (by scaling from the bottom of the collider)
		float newColSizeY = startColliderSize.y * scale;
		// Lowering the center by half the lost height keeps the bottom edge in place, e.g. size 2
		// at scale 0.5 moves the center down 0.5 and leaves a size of 1.
		collider.GetComponent<BoxCollider>().center = startColliderCenter - Vector3.up * ( startColliderSize.y / 2 * (1-scale) );
		collider.GetComponent<BoxCollider>().size = new Vector3(startColliderSize.x, newColSizeY, startColliderSize.z);
	}
	
	/// <summary>
	/// Shared by every hat and cleared by whichever hat runs FixedUpdate first, so all stacks
	/// together catch at most one hat per physics step.
	/// </summary>
	private static bool bHitTriggerEventThisFrame = false;
	
	public void Jump()
	{
		verticalMovement = owner.JumpHeight();
		transform.Translate( 0, verticalMovement, 0 );
	}
	
	public bool IsJumping()
	{
		return transform.position.y > belowPos;
	}
	
	public void PushedDown()
	{
		// Only a hat raised above its resting slot height can be pushed down.
		if ( transform.position.y > startYPos )
		{
			verticalMovement = -owner.JumpHeight();
			transform.Translate( 0, verticalMovement, 0 );
		}
	}
	
	public void Drop()
	{
		// A hat falling at full jump speed or faster stops. It then moves down one slot, and z
		// moves by one with it.
		if ( verticalMovement <= -owner.JumpHeight() )
		{
			verticalMovement = 0;
		}
		
		--stackPos;
		transform.position = new Vector3( transform.position.x, transform.position.y, transform.position.z - 1 );
	}
	
	void FixedUpdate()
	{
		bHitTriggerEventThisFrame = false;
		
		if ( !bKnocked )
		{		
			// Resting height is the owner's head offset plus one HatSize per slot, e.g. slot 3
			// with HatSize 0.5 rests 1.5 above HatYOffset.
			startYPos = owner.HatYOffset() + stackPos * GameManager.Inst.HatSize;
			
			if ( belowHat != null )
			{
				belowPos = belowHat.transform.position.y + GameManager.Inst.HatSize;
			}
			else
			{
				belowPos = startYPos;
			}
	
			// Ride the hat below unless that hat is dropping at jump speed or faster, in which
			// case this hat follows its own arc.
			if( belowHat != null && transform.position.y <= belowPos && belowHat.verticalMovement > -owner.JumpHeight() )	// Make the hat move with the hat below it
			{
				transform.position = new Vector3( transform.position.x, belowPos, transform.position.z );
				// If this hat was just jumped, and it was clamped to a hat below, then clear the last jump hat...
				if( owner.lastHatJumped == gameObject )
				{
					owner.lastHatJumped = null;
				}
				verticalMovement = belowHat.verticalMovement;
			}
			// Hat is in jump arc
			else if( transform.position.y > belowPos )
			{
				// speed acts as gravity, taking speed * fixedDeltaTime off the upward step each
				// physics tick.
				verticalMovement -= speed * Time.fixedDeltaTime;
				transform.Translate( 0, verticalMovement, 0 );
			}
			else if( transform.position.y != belowPos )
			{
				// These are hacks to ensure the bottom hat is the right height after it has been jumped
				transform.position = new Vector3( transform.position.x, belowPos, transform.position.z );
				if( owner.lastHatJumped == gameObject )
				{
					owner.lastHatJumped = null;
				}
				
				// These tutorial states advance when a hat lands back in its slot.
				if ( TutorialManager.tutorialState == 10 || TutorialManager.tutorialState == 13 || TutorialManager.tutorialState == 30 || TutorialManager.tutorialState == 33 || TutorialManager.tutorialState == 41 )
				{
					TutorialManager.Step();
				}
			}
		}
	}
	
	public void Knock(bool bLeft)
	{
		owner.KnockHat( gameObject, bLeft );
	}
	
	void OnTriggerEnter(Collider other)
	{
		if ( other.name == "HatBounds" )
		{
			owner.DeactivateHat( gameObject );
		}
		else if ( !bHitTriggerEventThisFrame && other.GetComponent<LuggageHatHitBox>() && GameManager.Inst.gameMode != eGameMode.Score
			&& ( (other.transform.parent.GetComponent<LuggageHat>() && owner.bP2 == other.transform.parent.GetComponent<LuggageHat>().bP1Hat)
				|| (other.transform.parent.GetComponent<SkyHat>() && owner.bP2 == other.transform.parent.GetComponent<SkyHat>().bP1Hat) ) )
		{
			owner.KnockHat( gameObject, true );
			owner.lostSimpleHatStarTime = GameManager.GameTime;
		}
		else if ( !bHitTriggerEventThisFrame && other.GetComponent<SkyHat>() && owner.bP2 != other.GetComponent<SkyHat>().bP1Hat )
		{
			GameManager.Inst.DeactivateSkyHat( other.GetComponent<SkyHat>() );
			owner.AddHat( other.transform.position );
			bHitTriggerEventThisFrame = true;
		}
		else if ( !bHitTriggerEventThisFrame && other.GetComponent<LuggageHat>() && owner.bP2 != other.GetComponent<LuggageHat>().bP1Hat )
		{
			GameManager.Inst.DeactivateLuggageHat( other.gameObject );
			owner.AddHat( other.transform.position );
			bHitTriggerEventThisFrame = true;

			if ( TutorialManager.Instance.bSimpleMissedHatMsg == 1 )
			{
				TutorialManager.Instance.bSimpleMissedHatMsg = 2;
				TutorialManager.Instance.RemoveArrow();
			}
			
			if ( TutorialManager.Instance.bSimpleJumpedHatMsg == 1 )
			{
				TutorialManager.Instance.bSimpleJumpedHatMsg = 2;
				TutorialManager.Instance.HideText();
			}
		}
	}
	
	void OnDisable()
	{
		// Pooled hats have their stack links cleared so that a reused hat starts unlinked.
		GetComponent<PackedSprite>().Color = Color.black;
		belowHat = null;
		aboveHat = null;
	}
}
