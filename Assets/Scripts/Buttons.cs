/*
 * Routes on-screen movement and jump buttons to one of two Gentlemen. The static PlayerIndex
 * chooses which one, and the static Instance lets SetPlayer re-point the live component. OnEnable
 * shows the half buttons or the corner buttons depending on the level and move mode. Each move
 * handler works out the side from the real touch position, not from which button fired.
 * bPressingAlready allows one move per frame, and LateUpdate clears it.
 */
using UnityEngine;

public class Buttons : MonoBehaviour
{
	public Gentlemen Gentlemen1;
	public Gentlemen Gentlemen2;
	/// <summary>
	/// Gentleman that move and jump input goes to; chosen from the two public fields by
	/// PlayerIndex.
	/// </summary>
	private Gentlemen max;
	
	public UIButton leftButton, rightButton, leftWholeButton, rightWholeButton, jumpAreaButton;
	
	/// <summary>
	/// Static, so an index set through SetPlayer before any instance is enabled still applies when
	/// OnEnable runs.
	/// </summary>
	private static int PlayerIndex = 0;
	
	/// <summary>
	/// Set by the first move handler in a frame and cleared in LateUpdate, so other button
	/// callbacks in the same frame are ignored.
	/// </summary>
	private bool bPressingAlready = false;
	
	private static Buttons Instance = null;
	void OnEnable()
	{
		if( GameManager.Inst.bFancyLevel )
		{
			leftButton.gameObject.SetActive( GameManager.Inst.MoveMode == eMoveType.Buttons );
			rightButton.gameObject.SetActive( GameManager.Inst.MoveMode == eMoveType.Buttons );
			leftWholeButton.gameObject.SetActive( GameManager.Inst.MoveMode == eMoveType.Corners );
			rightWholeButton.gameObject.SetActive( GameManager.Inst.MoveMode == eMoveType.Corners );
		}
		else
		{
			leftButton.gameObject.SetActive( false );
			rightButton.gameObject.SetActive( false );
			leftWholeButton.gameObject.SetActive( false );
			rightWholeButton.gameObject.SetActive( false );
		}
		jumpAreaButton.gameObject.SetActive( !GameManager.Inst.PreciseHatSelection );
		
		max = (PlayerIndex == 0) ? Gentlemen1 : Gentlemen2;
		
		Instance = this;
		
		bPressingAlready = false;
	}
	
	/// <summary>
	/// Stores the index for later enables and, once an instance has been enabled, re-points max
	/// straight away.
	/// </summary>
	public static void SetPlayer( int NewIndex )
	{
		PlayerIndex = NewIndex;	
		if( Instance != null ) Instance.SetPlayerInternal( NewIndex );
	}
	
	private void SetPlayerInternal( int NewIndex )
	{
		max = (PlayerIndex == 0) ? Gentlemen1 : Gentlemen2;
	}
	
	public void P1MoveLeft()
	{
		if( !GameManager.Inst.bGame || bPressingAlready )
			return;
		bPressingAlready = true;
		
		// Midpoint of the two buttons in world x, shifted by half the screen width and divided by
		// it to give a 0..1 fraction that can be compared with GetTouchPos; e.g. buttons at -400
		// and 400 on a 1920-wide screen give (0+960)/1920 = 0.5.
		float mid = (leftButton.transform.position.x + rightButton.transform.position.x)/2.0f;
		mid = (mid + GameManager.Inst.ScreenSize.x/2.0f)/GameManager.Inst.ScreenSize.x;
		float touch = GetTouchPos();
		// The touch decides the direction, so a press that lands past the midpoint moves right;
		// the button on the touched side is faded to alpha 0.25.
		if( touch > mid )
		{
			max.P1MoveRightTouch();
			rightButton.SetColor( new Color( rightButton.color.r, rightButton.color.g, rightButton.color.b, 0.25f ) );
		}
		else
		{
			max.P1MoveLeftTouch();
			
			leftButton.SetColor( new Color( leftButton.color.r, leftButton.color.g, leftButton.color.b, 0.25f ) );
		}
	}
	public void P1MoveRight()
	{
		if( !GameManager.Inst.bGame || bPressingAlready )
			return;
		bPressingAlready = true;
		
		float mid = (leftButton.transform.position.x + rightButton.transform.position.x)/2.0f;
		mid = (mid + GameManager.Inst.ScreenSize.x/2.0f)/GameManager.Inst.ScreenSize.x;
		float touch = GetTouchPos();
		if( touch < mid )
		{
			max.P1MoveLeftTouch();
			
			leftButton.SetColor( new Color( leftButton.color.r, leftButton.color.g, leftButton.color.b, 0.25f ) );
		}
		else
		{
			max.P1MoveRightTouch();
			rightButton.SetColor( new Color( rightButton.color.r, rightButton.color.g, rightButton.color.b, 0.25f ) );
		}
	}
	
	public void P1MoveLeftWhole()
	{
		if( !GameManager.Inst.bGame || bPressingAlready )
			return;
		bPressingAlready = true;
		
		float touch = GetTouchPos();
		// Corner mode splits the screen at its centre and hides the button on the touched side.
		if( touch > 0.5f )
		{
			max.P1MoveRightTouch();
			rightWholeButton.SetColor( Color.clear );
		}
		else
		{
			max.P1MoveLeftTouch();
			leftWholeButton.SetColor( Color.clear );
		}
	}
	public void P1MoveRightWhole()
	{
		if( !GameManager.Inst.bGame || bPressingAlready )
			return;
		bPressingAlready = true;
		
		float touch = GetTouchPos();
		if( touch < 0.5f )
		{
			max.P1MoveLeftTouch();
			leftWholeButton.SetColor( Color.clear );
		}
		else
		{
			max.P1MoveRightTouch();
			rightWholeButton.SetColor( Color.clear );
		}
	}
	/// <summary>
	/// Not gated by bGame or bPressingAlready; the jump goes out as an RPC to all.
	/// </summary>
	public void P1Jump()
	{		
		max.CallRPC( "P1Jump", RPCMode.All, null );
	}
	
	/// <summary>
	/// Returns a 0..1 horizontal fraction from the local player's stored touch, and falls back to
	/// the mouse position when the stored x is -1.
	/// </summary>
	public float GetTouchPos()
	{
		float x = 0.0f;
		if( GameManager.Inst.Player1.bLocalPlayer )
		{
			if( GameManager.Inst.Player1.moveTouchPos.x == -1.0f )
			{
				x = Input.mousePosition.x/Screen.width;
			}
			else
				x = GameManager.Inst.Player1.moveTouchPos.x;
		}
		else
		{
			if( GameManager.Inst.Player2.moveTouchPos.x == -1.0f )
			{
				x = Input.mousePosition.x/Screen.width;
			}
			else
				x = GameManager.Inst.Player2.moveTouchPos.x;
		}
		
		return x;
		
	}
	
	
	/// <summary>
	/// Clears the press lock at the end of each frame so the first press of the next frame is
	/// accepted.
	/// </summary>
	public void LateUpdate()
	{
		bPressingAlready = false;
	}
}
