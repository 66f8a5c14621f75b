/*
 * Turns the raw iCade state from iCadeManager into the IInputDevice queries for two players.
 * Update must run once per frame before any query. It reads the stick and eight buttons, then
 * steps a small counter for each key that reports edges. Player one uses the stick and button A,
 * and player two uses buttons. Binding, start, pause and most B or shift queries are fixed
 * answers.
 */
using UnityEngine;

public class iCadeDevice : IInputDevice
{
	public float P1LastVerticalScroll;
	public float P2LastVerticalScroll;
	public static bool bIsActive = true;
	
	private Vector2 Joystick;
	private bool[] Buttons = new bool[8];
	/// <summary>
	/// Each counter is 0 when the key is up, 1 on the first frame it is down, and 2 on every frame
	/// after that while it stays down.
	/// </summary>
	private int iCadeStillUp = 0;
	private int iCadeStillDown = 0;
	private int iCadeStillLeft = 0;
	private int iCadeStillRight = 0;
	private int iCadeStillA = 0;
	private int iCadeStillC = 0;
	private int iCadeStillH = 0;
	private int iCadeStillF = 0;
	
	public float verticalScrollDelay = 0.1f;
	
	public virtual bool bIsConnected()
	{
		return true;
	}
	
	public virtual void Initialize()
	{
	}
	
	public virtual void SaveMappingsToFile()
	{
	}
	
	public virtual bool DeviceBindingUsesDefault( bool bPlayer1, InputDefines.ButtonMappingButtons Button )
	{
		return true;
	}
	
	public virtual string GetCurrentBinding( bool bPlayer1, InputDefines.ButtonMappingButtons Button )
	{
		return string.Empty;
	}
	
	public virtual void ResetBindingsToDefault()
	{
	}
	
	public virtual void Update()
	{
		iCadeManager.Update();
		// The stick axes are only ever -1, 0 or 1, so the exact comparisons below match.
		Joystick = iCadeManager.GetJoystick();
		Buttons[0] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.A );
		Buttons[1] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.B );
		Buttons[2] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.C );
		Buttons[3] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.D );
		Buttons[4] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.E );
		Buttons[5] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.F );
		Buttons[6] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.G );
		Buttons[7] = iCadeManager.IsButtonDown( iCadeManager.iCadeButtons.H );

		// Holding up across three frames steps the counter 0 → 1 → 2 → 2, so P1Up is true on the
		// first frame only; releasing sets it back to 0.
		if( Joystick.y == 1f )
		{
			if( iCadeStillUp == 0 )
			{
				iCadeStillUp = 1;
			}
			else
			{
				iCadeStillUp = 2;
			}
		}
		else
		{	
			iCadeStillUp = 0;
		}

		if( Joystick.y == -1f )
		{
			if( iCadeStillDown == 0 )
			{
				iCadeStillDown = 1;
			}
			else
			{
				iCadeStillDown = 2;
			}
		}
		else
		{	
			iCadeStillDown = 0;
		}

		if( Joystick.x == 1f )
		{
			if( iCadeStillRight == 0 )
			{
				iCadeStillRight = 1;
			}
			else
			{
				iCadeStillRight = 2;
			}
		}
		else
		{	
			iCadeStillRight = 0;
		}

		if( Joystick.x == -1f )
		{
			if( iCadeStillLeft == 0 )
			{
				iCadeStillLeft = 1;
			}
			else
			{
				iCadeStillLeft = 2;
			}
		}
		else
		{	
			iCadeStillLeft = 0;
		}

		if( Buttons[0] == true )
		{
			if( iCadeStillA == 0 )
			{
				iCadeStillA = 1;
			}
			else
			{
				iCadeStillA = 2;
			}
		}
		else
		{	
			iCadeStillA = 0;
		}

		// Player two uses buttons instead of the stick: C is up, Buttons[7] (H) is down and F is
		// A. D and G give the right and left holds.
		if( Buttons[2] == true )
		{
			if( iCadeStillC == 0 )
			{
				iCadeStillC = 1;
			}
			else
			{
				iCadeStillC = 2;
			}
		}
		else
		{	
			iCadeStillC = 0;
		}

		// iCadeStillH follows Buttons[7], the H button.
		if( Buttons[7] == true )
		{
			if( iCadeStillH == 0 )
			{
				iCadeStillH = 1;
			}
			else
			{
				iCadeStillH = 2;
			}
		}
		else
		{
			iCadeStillH = 0;
		}

		if( Buttons[5] == true )
		{
			if( iCadeStillF == 0 )
			{
				iCadeStillF = 1;
			}
			else
			{
				iCadeStillF = 2;
			}
		}
		else
		{	
			iCadeStillF = 0;
		}
	}
	
	public virtual bool IsActive( int PlayerIndex )
	{
		return false;
	}
	
	//Movement
	public virtual bool P1Up()
	{
		// Edge query: true just for the frame the stick first reaches up.
		if( iCadeStillUp == 1 )
		{
			return true;
		}

		return false;
	}

	public virtual bool P1Down()
	{
		if( iCadeStillDown == 1 )
		{
			return true;
		}

		return false;
	}

	public virtual bool P1Left()
	{
		if( iCadeStillLeft == 1 )
		{
			return true;
		}
		
		return false;
	}

	public virtual bool P1LeftHold()
	{
		// Level query: true on every frame the stick is held left, unlike P1Left.
		return( Joystick.x == -1f );
	}

	public virtual bool P1Right()
	{
		if( iCadeStillRight == 1 )
		{
			return true;
		}

		return false;
	}

	public virtual bool P1RightHold()
	{
		return (Joystick.x == 1f);
	}

	public virtual bool P1A()
	{
		if( iCadeStillA == 1 )
		{
			return true;
		}

		return false;
	}

	public virtual bool P1B()
	{
		return false;
	}

	public virtual bool P1Start()
	{
		return false;
	}

	public virtual bool P1Shift()
	{
		return false;
	}

	public virtual bool P1Pause()
	{
		return false;
	}
	
	public virtual bool P1Any()
	{
		return false;
	}

	//Player Two ============================================================================
	public virtual bool P2Up()
	{
		if( iCadeStillC == 1 )
		{
			return true;
		}
		
		return false; 
	}

	public virtual bool P2Down()
	{
		if( iCadeStillH == 1 )
		{
			return true;
		}

		return false; 
	}

	public virtual bool P2Left()
	{
		return false;
	}

	public virtual bool P2LeftHold()
	{
		// Hold queries for player two read the raw button state; G holds left and D holds right.
		return Buttons[6];
	}

	public virtual bool P2Right()
	{
		return false;
	}

	public virtual bool P2RightHold()
	{
		return Buttons[3];
	}

	public virtual bool P2A()
	{
		if( iCadeStillF == 1 )
		{
			return true;
		}

		return false;
	}

	public virtual bool P2B()
	{
		return false;
	}

	public virtual bool P2Start()
	{
		return false;
	}

	public virtual bool P2Shift()
	{
		return false;
	}

	public virtual bool P2Pause()
	{
		return false;
	}

	public virtual bool P2Any()
	{
		return false;
	}
}
