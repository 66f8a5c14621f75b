/*
 * Reads iCade key input from the characters Unity collects as typed text and keeps a stick
 * position and eight button states in a single lazily made instance. Each control sends one letter
 * when pressed and another when released. Update parses only while UseiCadeControls has turned
 * parsing on; otherwise the last state, which starts centred with no buttons down, is kept. The
 * static getters read the shared instance at any time.
 */
using UnityEngine;

public class iCadeManager
{
	public enum iCadeButtons
	{
		A = 0,
		B,
		C,
		D,
		E,
		F,
		G,
		H
	}

	private float JoystickX;
	private float JoystickY;
	private bool[] Buttons = new bool[8];
	/// <summary>
	/// Off by default, so no input is parsed until UseiCadeControls(true) is called.
	/// </summary>
	private static bool bIsEnabled = false;

	private iCadeManager()
	{
		JoystickX = 0;
		JoystickY = 0;

		for( int i = 0; i < 8; i++ )
		{
			Buttons[ i ] = false;
		}
	}

	private static iCadeManager Instance = null;

	public static iCadeManager GetInstance()
	{
		if( Instance == null )
		{
			Instance = new iCadeManager();
		}
		return Instance;
	}
	
	public static void UseiCadeControls( bool bShouldUseiCade )
	{
		bIsEnabled = bShouldUseiCade;
	}
	
	public static void Update()
	{
		if( bIsEnabled == true )
		{
			GetInstance().InternalUpdate();
		}
	}
	
	public static Vector2 GetJoystick()
	{
		Vector2 ReturnValue = new Vector2( GetInstance().JoystickX, GetInstance().JoystickY );
		return ReturnValue;
	}
	
	public static bool IsButtonDown( iCadeButtons Button )
	{
		return GetInstance().Buttons[ (int)Button ];
	}

	private void InternalUpdate()
	{
		char ch = ' ';
		string s = Input.inputString;
		// Characters are taken from the end of the string toward the start, so where a press and
		// its release arrive in one frame, the earlier one is applied last and decides the state.
		// For example, "yt" applies t (A up) and then y, leaving button A down.
		while( s.Length > 0 )
		{
			ch = s[ s.Length - 1 ];
			s = s.Substring( 0, s.Length - 1 );
			switch( ch )
			{
				case 'a':
					this.JoystickX = -1f;
					break;
				case 'q':
					this.JoystickX = 0f;
					break;
				case 'd':
					this.JoystickX = 1f;
					break;
				case 'c':
					this.JoystickX = 0f;
					break;
				case 'w':
					this.JoystickY = 1f;
					break;
				case 'e':
					this.JoystickY = 0f;
					break;
				case 'x':
					this.JoystickY = -1f;
					break;
				case 'z':
					this.JoystickY = 0f;
					break;
				case 'y':
					this.Buttons[ 0 ] = true;
					break;
				case 't':
					this.Buttons[ 0 ] = false;
					break;
				case 'u':
					this.Buttons[ 1 ] = true;
					break;
				case 'f':
					this.Buttons[ 1 ] = false;
					break;
				case 'i':
					this.Buttons[ 2 ] = true;
					break;
				case 'm':
					this.Buttons[ 2 ] = false;
					break;
				case 'o':
					this.Buttons[ 3 ] = true;
					break;
				case 'g':
					this.Buttons[ 3 ] = false;
					break;
				case 'h':
					this.Buttons[ 4 ] = true;
					break;
				case 'r':
					this.Buttons[ 4 ] = false;
					break;
				case 'j':
					this.Buttons[ 5 ] = true;
					break;
				case 'n':
					this.Buttons[ 5 ] = false;
					break;
				case 'k':
					this.Buttons[ 6 ] = true;
					break;
				case 'p':
					this.Buttons[ 6 ] = false;
					break;
				case 'l':
					this.Buttons[ 7 ] = true;
					break;
				case 'v':
					this.Buttons[ 7 ] = false;
					break;
				// Characters that are not iCade letters are ignored.
				default:
					break;
			}
		}
	}
}
