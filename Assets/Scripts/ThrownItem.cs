/*
 * Moves a thrown item horizontally across the play field with a spin, starting from the side it
 * spawns on. Once it has passed the centre and left the view, or it touches HatBounds, it returns
 * itself to GameManager's matching pool by item type. Hitting a local player's hat while not
 * falling knocks the hat and hands the fall to GameManager. Along the way it advances certain
 * tutorial states.
 */
using UnityEngine;

public class ThrownItem : MonoBehaviour 
{
	public ThrownItem.eItemType itemType = eItemType.Primary;
	
	public GameObject trailPrefab;
	public GameObject prelineTrailPrefab;
	protected GameObject trail;
	
	public float speed = 0;
	public float torque = 0;
	
	protected bool bFalling;
	public bool bFromLeft;

	/// <summary>
	/// True once the item has passed x = 0 from the side it started on.
	/// </summary>
	protected bool bAcross
	{
		get
		{
			if (bFromLeft)
			{
				if (transform.position.x > 0)
				{
					return true;
				}
			}
			if (!bFromLeft)
			{
				if (transform.position.x < 0)
				{
					return true;
				}
			}
			return false;
		}
	}
	

	/// <summary>
	/// The side is chosen by the sign of x, and the velocity and spin signs are mirrored between
	/// the sides; horizontal speed is scaled by widthScale.
	/// </summary>
	public virtual void Init()
	{
		bFalling = false;
		rigidbody.useGravity = false;
		
		if(transform.position.x > 0)
		{
			bFromLeft = false;
			rigidbody.velocity = new Vector3(speed * GameManager.Inst.widthScale, 0, 0);
			rigidbody.angularVelocity = new Vector3(0, 0, torque);
		}
		else
		{
			bFromLeft = true;
			rigidbody.velocity = new Vector3( -speed * GameManager.Inst.widthScale, 0, 0);
			rigidbody.angularVelocity = new Vector3(0, 0, -torque);
		}
		
		collider.enabled = true;
	}	

	void Update()
	{
		// An item with no renderer of its own and no PackedSprite child counts as not visible, so
		// it deactivates as soon as it crosses the centre.
		if (!IsVisible() && bAcross)
		{
			if (TutorialManager.tutorialState == 9 || TutorialManager.tutorialState == 38)
			{
				TutorialManager.Step();
			}

			if (!bFalling)
			{
				if (TutorialManager.Instance.bLostHatsMsg == 1)
				{
					TutorialManager.Instance.HideText();
					TutorialManager.Instance.RemoveArrow();
				}

				// Only reached for an item that was not falling; a lost-hats message still showing
				// (1) is cleared before the flag moves to 2.
				TutorialManager.Instance.bLostHatsMsg = 2;				
			}
			
			Deactivate();
		}
		
		// Each check advances the tutorial only once, because Step moves the state off 12 or 40
		// straight away; the item becomes the arrow parent for that group.
		if (TutorialManager.tutorialState == 12 && Vector3.Distance(transform.position, GameManager.Inst.Player1.hats[0].transform.position) < 100)
		{
			TutorialManager.Instance.tutorialGroup[8].arrow1Parent = gameObject;
			TutorialManager.Step();
		}
		
		if (TutorialManager.tutorialState == 40 && Vector3.Distance(transform.position, GameManager.Inst.Player1.hats[0].transform.position) < 100)
		{
			TutorialManager.Instance.tutorialGroup[20].arrow1Parent = gameObject;
			TutorialManager.Step();
		}
	}
	
	public virtual bool IsVisible()
	{
		if (renderer)
		{
			return renderer.isVisible;
		}
		else if (GetComponentInChildren<PackedSprite>() && GetComponentInChildren<PackedSprite>().renderer)
		{
			return GetComponentInChildren<PackedSprite>().renderer.isVisible;
		}
		return false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "HatBounds")
		{
			if (TutorialManager.tutorialState == 9 || TutorialManager.tutorialState == 38)
			{
				TutorialManager.Step();
			}
			Deactivate();
		}
		else if (other.GetComponent<Hat>() && !bFalling)
		if (other.GetComponent<Hat>().owner.bLocalPlayer)
		{
			if (GameManager.Inst.bGodMode)
			{
				return;
			}
			
			CameraManager.Instance.Shake(12, 0.4f);
			// The knock flag is true when speed is zero or negative.
			other.GetComponent<Hat>().Knock((speed > 0) ? false : true);
			bFalling = true;
			
			GameManager.Inst.StartFall(this);
		}
	}
	
	public void StartFall()
	{
		rigidbody.useGravity = true;
		bFalling = true;
		
		// Removes any running iTween so it no longer drives the transform while gravity takes
		// over.
		if (GetComponent<iTween>() != null)
		{
			Destroy(GetComponent<iTween>());
		}
	}
	
	public void Deactivate()
	{
		// The trail is detached and given its own gravity-free rigidbody with the item's velocity,
		// so it keeps drifting; Trail destroys it once it is parentless and off screen.
		if (trail != null)
		{
			trail.transform.parent = null;
			trail.AddComponent <Rigidbody>();
			trail.rigidbody.useGravity = false;
			trail.rigidbody.velocity = rigidbody.velocity;
		}

		if (itemType == eItemType.Primary)
		{
			GameManager.Inst.DeactivateItem(this);
		}
		else if (itemType == eItemType.Secondary)
		{
			GameManager.Inst.DeactivateSecondaryItem(this);
		}
		else if (itemType == eItemType.Third)
		{
			GameManager.Inst.DeactivateThirdItem(this);
		}
	
		iTween.Stop(gameObject);
	}
	
	public enum eItemType
	{
		Primary = 0,
		Secondary,
		Third
	}
}
