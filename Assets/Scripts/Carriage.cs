/*
 * Carriage that drifts left without gravity, at a speed scaled by widthScale. It returns itself
 * and its luggage hat to GameManager once it has crossed and then left the view, or when it
 * touches HatBounds.
 */
using UnityEngine;

public class Carriage : MonoBehaviour
{
	public float width = 698;
	public float Width{ get{ return transform.localScale.x * width; } }
	
	public float speed;
	
	public GameObject luggageHat;
	
	private bool bAcross;

	void Awake()
	{
		Init();
	}
	
	public void Init()
	{
		rigidbody.useGravity = false;
		rigidbody.velocity = new Vector3( -speed * GameManager.Inst.widthScale, 0f, 0f );
		bAcross = false;
	}
	
	void Update()
	{
		if( renderer.isVisible )
			bAcross = true;
		else if( !renderer.isVisible && bAcross )
		{
			Deactivate();
		}
		
		// Tutorial state 32 advances when the carriage comes within 400 units of Player1's first
		// hat.
		if( TutorialManager.tutorialState == 32 && Vector3.Distance( transform.position, GameManager.Inst.Player1.hats[0].transform.position ) < 400f )
		{
			TutorialManager.Step();
		}
	}
	
	void OnTriggerEnter( Collider other )
	{
		if( other.name == "HatBounds" )
			Deactivate();
	}
	
	void Deactivate()
	{
		GameManager.Inst.DeactivateLuggageHat( luggageHat );
		GameManager.Inst.DeactivateCarriage( this );
	}
	
}
