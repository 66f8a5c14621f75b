/*
 * Maps two players' keyboard keys onto a fixed set of actions (four directions, A, B, start,
 * shift, pause) and keeps rebinds in PlayerPrefs. Initialize clears the edge counters and calls
 * InitKeyMappings, which sets the defaults and then calls LoadMappingsFromFile; that method copies
 * the defaults into the live bindings and then applies any stored overrides. Each frame, Update
 * turns direction-key presses into one-frame flags that the P1/P2 query methods read. Up and down
 * also auto-repeat while shift is held, throttled by timestamps kept on the InputManager
 * singleton. Rebinding uses GetButtonPress and SetDeviceBinding, then SaveMappingsToFile to
 * persist.
 */
using UnityEngine;

/// <summary>
/// The constructor does no setup, so Initialize must be called before the live bindings match the
/// defaults set by InitKeyMappings.
/// </summary>
public class KeyboardMouseInputDevice : IInputDevice
{
	/// <summary>
	/// Edge state for each direction, written by Update: it becomes 1 on a frame where the key went
	/// down and the previous value was 0, 2 if the previous value was nonzero, and 0 on any frame
	/// without a key-down. The query methods count only the value 1 as a press.
	/// </summary>
	protected int						Joy1Up;
	protected int						Joy1Down;
	protected int						Joy1Left;
	protected int						Joy1Right;
	protected int						Joy2Up;
	protected int						Joy2Down;
	protected int						Joy2Left;
	protected int						Joy2Right;
	/// <summary>
	/// Live bindings read by Update and the query methods. Once Initialize runs, these initial
	/// values are replaced, because LoadMappingsFromFile copies the Default* values over them.
	/// </summary>
	protected KeyCode					P1UpKey							= KeyCode.UpArrow;
	protected KeyCode					P1DownKey						= KeyCode.DownArrow;
	protected KeyCode					P1LeftKey						= KeyCode.LeftArrow;
	protected KeyCode					P1RightKey						= KeyCode.RightArrow;
	protected KeyCode					P1AKey							= KeyCode.Space;
	protected KeyCode					P1BKey							= KeyCode.Escape;
	protected KeyCode					P1StartKey						= KeyCode.Return;
	protected KeyCode					P1ShiftKey						= KeyCode.LeftShift;
	protected KeyCode					P1PauseKey						= KeyCode.Escape;
	protected KeyCode					P2UpKey							= KeyCode.W;
	protected KeyCode					P2DownKey						= KeyCode.S;
	protected KeyCode					P2LeftKey						= KeyCode.A;
	protected KeyCode					P2RightKey						= KeyCode.D;
	protected KeyCode					P2AKey							= KeyCode.RightShift;
	protected KeyCode					P2BKey							= KeyCode.Escape;
	protected KeyCode					P2StartKey						= KeyCode.Return;
	protected KeyCode					P2ShiftKey						= KeyCode.RightControl;
	protected KeyCode					P2PauseKey						= KeyCode.Escape;

	/// <summary>
	/// Reference values for resets and for deciding which bindings SaveMappingsToFile stores.
	/// InitKeyMappings changes the direction defaults (P1 to W/A/S/D, P2 to I/J/K/L). Until it
	/// runs, comparisons use these initial values.
	/// </summary>
	protected KeyCode					DefaultP1UpKey 					= KeyCode.UpArrow;
	protected KeyCode					DefaultP1DownKey				= KeyCode.DownArrow;
	protected KeyCode					DefaultP1LeftKey                = KeyCode.LeftArrow;
	protected KeyCode					DefaultP1RightKey               = KeyCode.RightArrow;
	protected KeyCode					DefaultP1AKey                   = KeyCode.Space;
	protected KeyCode					DefaultP1BKey                   = KeyCode.Escape;
	protected KeyCode					DefaultP1StartKey               = KeyCode.Return;
	protected KeyCode					DefaultP1ShiftKey               = KeyCode.LeftShift;
	protected KeyCode					DefaultP1PauseKey               = KeyCode.Escape;

	protected KeyCode					DefaultP2UpKey                  = KeyCode.W;
	protected KeyCode					DefaultP2DownKey                = KeyCode.S;
	protected KeyCode					DefaultP2LeftKey                = KeyCode.A;
	protected KeyCode					DefaultP2RightKey               = KeyCode.D;
	protected KeyCode					DefaultP2AKey                   = KeyCode.RightShift;
	protected KeyCode					DefaultP2BKey                   = KeyCode.Escape;
	protected KeyCode					DefaultP2StartKey               = KeyCode.Return;
	protected KeyCode					DefaultP2ShiftKey               = KeyCode.RightControl;
	protected KeyCode					DefaultP2PauseKey               = KeyCode.Escape;

	public KeyboardMouseInputDevice()
	{
	}

	/// <summary>
	/// Static, so one flag is shared by every instance and both players.
	/// </summary>
	public static bool					bIsActive = true;
	/// <summary>
	/// A keyboard is treated as always present.
	/// </summary>
	public virtual bool					bIsConnected()
	{
		return true;
	}

	public virtual void 				Initialize()
	{
		// Counters start at 0, so the first Update after initialization reports a fresh press as
		// 1.
		Joy1Up                      = 0;
		Joy1Down                    = 0;
		Joy1Left                    = 0;
		Joy1Right                   = 0;

		Joy2Up                      = 0;
		Joy2Down                    = 0;
		Joy2Left                    = 0;
		Joy2Right                   = 0;

		InitKeyMappings();
	}

	/// <summary>
	/// Defaults must be set before LoadMappingsFromFile, because that method resets the live keys
	/// to these values and then overrides only the keys that have a stored value.
	/// </summary>
	public virtual void					InitKeyMappings()
	{
		// Set our defaults
		DefaultP1UpKey                  = KeyCode.W;
		DefaultP1DownKey                = KeyCode.S;
		DefaultP1LeftKey                = KeyCode.A;
		DefaultP1RightKey               = KeyCode.D;
		DefaultP1AKey                   = KeyCode.Space;
		DefaultP1BKey                   = KeyCode.Escape;
		DefaultP1StartKey               = KeyCode.Return;
		DefaultP1ShiftKey               = KeyCode.LeftShift;
		DefaultP1PauseKey               = KeyCode.Escape;

		DefaultP2UpKey                  = KeyCode.I;
		DefaultP2DownKey                = KeyCode.K;
		DefaultP2LeftKey                = KeyCode.J;
		DefaultP2RightKey               = KeyCode.L;
		DefaultP2AKey                   = KeyCode.RightShift;
		DefaultP2BKey                   = KeyCode.Escape;
		DefaultP2StartKey               = KeyCode.Return;
		DefaultP2ShiftKey               = KeyCode.RightControl;
		DefaultP2PauseKey               = KeyCode.Escape;

		LoadMappingsFromFile();
	}
	public virtual void					LoadMappingsFromFile()
	{
		// Resetting first means any binding with no stored entry falls back to the current default
		// instead of keeping whatever value it had before.
		ResetBindingsToDefault();

		// Each key is this prefix plus the field name, e.g. "Keyboard" + "P1UpKey" gives
		// "KeyboardP1UpKey". SaveMappingsToFile builds the same strings, so renaming one side
		// alone loses that saved binding.
		const string devicePrefix 	= "Keyboard";

		if( PlayerPrefs.HasKey( devicePrefix + "P1UpKey" ) )
		{
			// The stored int is cast directly back to KeyCode, with no range check.
			P1UpKey                 = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1UpKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1DownKey" ) )
		{
			P1DownKey               = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1DownKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1LeftKey" ) )
		{
			P1LeftKey              	= ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1LeftKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1RightKey" ) )
		{
			P1RightKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1RightKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1AKey" ) )
		{
			P1AKey                  = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1AKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1BKey" ) )
		{
			P1BKey                  = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1BKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1StartKey" ) )
		{
			P1StartKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1StartKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1ShiftKey" ) )
		{
			P1ShiftKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1ShiftKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P1PauseKey" ) )
		{
			P1PauseKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P1PauseKey" );
		}

		if( PlayerPrefs.HasKey( devicePrefix + "P2UpKey" ) )
		{
			P2UpKey                 = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2UpKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2DownKey" ) )
		{
			P2DownKey               = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2DownKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2LeftKey" ) )
		{
			P2LeftKey               = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2LeftKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2RightKey" ) )
		{
			P2RightKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2RightKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2AKey" ) )
		{
			P2AKey                  = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2AKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2BKey" ) )
		{
			P2BKey                  = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2BKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2StartKey" ) )
		{
			P2StartKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2StartKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2ShiftKey" ) )
		{
			P2ShiftKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2ShiftKey" );
		}
		if( PlayerPrefs.HasKey( devicePrefix + "P2PauseKey" ) )
		{
			P2PauseKey              = ( KeyCode )PlayerPrefs.GetInt( devicePrefix + "P2PauseKey" );
		}
	}
	/// <summary>
	/// Stores only bindings that differ from their defaults and deletes the rest, so a binding left
	/// at its default follows any later change to the defaults. Example: with the default W,
	/// setting P1UpKey to UpArrow writes KeyboardP1UpKey, and setting it back to W deletes that
	/// entry.
	/// </summary>
	public virtual void					SaveMappingsToFile()
	{
		const string devicePrefix 	= "Keyboard";

		// Compares against the Default* fields, so this relies on InitKeyMappings having already
		// set them.
		if( P1UpKey != DefaultP1UpKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1UpKey", ( int )P1UpKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1UpKey" );
		}
		if( P1DownKey != DefaultP1DownKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1DownKey", ( int )P1DownKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1DownKey" );
		}
		if( P1LeftKey != DefaultP1LeftKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1LeftKey", ( int )P1LeftKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1LeftKey" );
		}
		if( P1RightKey != DefaultP1RightKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1RightKey", ( int )P1RightKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1RightKey" );
		}
		if( P1AKey != DefaultP1AKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1AKey", ( int )P1AKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1AKey" );
		}
		if( P1BKey != DefaultP1BKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1BKey", ( int )P1BKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1BKey" );
		}
		if( P1StartKey != DefaultP1StartKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1StartKey", ( int )P1StartKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1StartKey" );
		}
		if( P1ShiftKey != DefaultP1ShiftKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1ShiftKey", ( int )P1ShiftKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1ShiftKey" );
		}
		if( P1PauseKey != DefaultP1PauseKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P1PauseKey", ( int )P1PauseKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P1PauseKey" );
		}

		if( P2UpKey != DefaultP2UpKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2UpKey", ( int )P2UpKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2UpKey" );
		}
		if( P2DownKey != DefaultP2DownKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2DownKey", ( int )P2DownKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2DownKey" );
		}
		if( P2LeftKey != DefaultP2LeftKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2LeftKey", ( int )P2LeftKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2LeftKey" );
		}
		if( P2RightKey != DefaultP2RightKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2RightKey", ( int )P2RightKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2RightKey" );
		}
		if( P2AKey != DefaultP2AKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2AKey", ( int )P2AKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2AKey" );
		}
		if( P2BKey != DefaultP2BKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2BKey", ( int )P2BKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2BKey" );
		}
		if( P2StartKey != DefaultP2StartKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2StartKey", ( int )P2StartKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2StartKey" );
		}
		if( P2ShiftKey != DefaultP2ShiftKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2ShiftKey", ( int )P2ShiftKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2ShiftKey" );
		}
		if( P2PauseKey != DefaultP2PauseKey )
		{
			PlayerPrefs.SetInt( devicePrefix + "P2PauseKey", ( int )P2PauseKey );
		}
		else
		{
			PlayerPrefs.DeleteKey( devicePrefix + "P2PauseKey" );
		}

		// Writes the pending PlayerPrefs changes to disk now rather than waiting for the
		// application to quit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Scans key codes in ascending numeric order and reports the first one pressed down this
	/// frame. If none is pressed it returns KeyCode.None and false. AxisNameUsed is always empty
	/// for this device.
	/// </summary>
	public virtual bool					GetButtonPress( out KeyCode ButtonPressed, out string AxisNameUsed )
	{
		// The upper bound is exclusive, so Joystick4Button19 itself is never tested.
		for( int i = 0; i < (int)KeyCode.Joystick4Button19; i++ )
		{
			// Skips the generic JoystickButton0 to JoystickButton19 codes, which respond to a
			// button on any joystick. The per-joystick codes numbered above them are still
			// scanned.
			if( i >= (int)KeyCode.JoystickButton0 && i <= (int)KeyCode.JoystickButton19 )
				continue;

			// GetKeyDown is true only on the frame the key goes down, so a key that was already
			// held when polling began is not reported.
			if( Input.GetKeyDown( (KeyCode)i ) )
			{
				ButtonPressed = (KeyCode)i;
				AxisNameUsed = string.Empty;
				return true;
			}
		}

		ButtonPressed = KeyCode.None;
		AxisNameUsed = string.Empty;
		return false;
	}
	/// <summary>
	/// Changes only the live binding; nothing is persisted until SaveMappingsToFile runs. There is
	/// no check for the key already being bound elsewhere, so one key can drive several actions or
	/// both players.
	/// </summary>
	public virtual bool					SetDeviceBinding( bool bPlayer1, InputDefines.ButtonMappingButtons Button, KeyCode NewKey, string AxisName = "" )
	{
		bool bSuccess = false;
		if( NewKey == KeyCode.None )
		{
			// Input Manager will destory the control widget when Escape is pressed, returning us here with no new key
			//	if we return success we'll keep the current binding and go back to the default list, best of both worlds
			return bSuccess;
		}

		// A Button value with no case here leaves bSuccess false and changes nothing.
		switch( Button )
		{
		case InputDefines.ButtonMappingButtons.Global_Up:
			{
				if( bPlayer1 )	P1UpKey = NewKey;
				else 	P2UpKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Down:
			{
				if( bPlayer1 )	P1DownKey = NewKey;
				else 	P2DownKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Left:
			{
				if( bPlayer1 )	P1LeftKey = NewKey;
				else 	P2LeftKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Right:
			{
				if( bPlayer1 )	P1RightKey = NewKey;
				else 	P2RightKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_A:
			{
				if( bPlayer1 )	P1AKey = NewKey;
				else 	P2AKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_B:
			{
				if( bPlayer1 )	P1BKey = NewKey;
				else 	P2BKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Start:
			{
				if( bPlayer1 )	P1StartKey = NewKey;
				else 	P2StartKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Shift:
			{
				if( bPlayer1 )	P1ShiftKey = NewKey;
				else 	P2ShiftKey = NewKey;
				bSuccess = true;
				break;
			}
		case InputDefines.ButtonMappingButtons.Global_Pause:
			{
				if( bPlayer1 )	P1PauseKey = NewKey;
				else 	P2PauseKey = NewKey;
				bSuccess = true;
				break;
			}
		}

		return bSuccess;
	}

	/// <summary>
	/// Lets a rebinding screen tell whether a binding has been customised, by comparing the live
	/// key with its Default* counterpart for the chosen player.
	/// </summary>
	public virtual bool					DeviceBindingUsesDefault( bool bPlayer1, InputDefines.ButtonMappingButtons Button )
	{
		switch( Button )
		{
		case InputDefines.ButtonMappingButtons.Global_Up:
			{
				return ( bPlayer1 ) ? P1UpKey == DefaultP1UpKey : P2UpKey == DefaultP2UpKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Down:
			{
				return ( bPlayer1 ) ? P1DownKey == DefaultP1DownKey : P2DownKey == DefaultP2DownKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Left:
			{
				return ( bPlayer1 ) ? P1LeftKey == DefaultP1LeftKey : P2LeftKey == DefaultP2LeftKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Right:
			{
				return ( bPlayer1 ) ? P1RightKey == DefaultP1RightKey : P2RightKey == DefaultP2RightKey;
			}
		case InputDefines.ButtonMappingButtons.Global_A:
			{
				return ( bPlayer1 ) ? P1AKey == DefaultP1AKey : P2AKey == DefaultP2AKey;
			}
		case InputDefines.ButtonMappingButtons.Global_B:
			{
				return ( bPlayer1 ) ? P1BKey == DefaultP1BKey : P2BKey == DefaultP2BKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Start:
			{
				return ( bPlayer1 ) ? P1StartKey == DefaultP1StartKey : P2StartKey == DefaultP2StartKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Shift:
			{
				return ( bPlayer1 ) ? P1ShiftKey == DefaultP1ShiftKey : P2ShiftKey == DefaultP2ShiftKey;
			}
		case InputDefines.ButtonMappingButtons.Global_Pause:
			{
				return ( bPlayer1 ) ? P1PauseKey == DefaultP1PauseKey : P2PauseKey == DefaultP2PauseKey;
			}
		}

		// Something failed, that's a "no"
		return false;
	}

	/// <summary>
	/// Returns the KeyCode enum name for display, e.g. "LeftShift". An unhandled Button gives an
	/// empty string.
	/// </summary>
	public virtual string				GetCurrentBinding( bool bPlayer1, InputDefines.ButtonMappingButtons Button )
	{
		switch( Button )
		{
		case InputDefines.ButtonMappingButtons.Global_Up:
			{
				return ( bPlayer1 ) ? P1UpKey.ToString() : P2UpKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Down:
			{
				return ( bPlayer1 ) ? P1DownKey.ToString() : P2DownKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Left:
			{
				return ( bPlayer1 ) ? P1LeftKey.ToString() : P2LeftKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Right:
			{
				return ( bPlayer1 ) ? P1RightKey.ToString() : P2RightKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_A:
			{
				return ( bPlayer1 ) ? P1AKey.ToString() : P2AKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_B:
			{
				return ( bPlayer1 ) ? P1BKey.ToString() : P2BKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Start:
			{
				return ( bPlayer1 ) ? P1StartKey.ToString() : P2StartKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Shift:
			{
				return ( bPlayer1 ) ? P1ShiftKey.ToString() : P2ShiftKey.ToString();
			}
		case InputDefines.ButtonMappingButtons.Global_Pause:
			{
				return ( bPlayer1 ) ? P1PauseKey.ToString() : P2PauseKey.ToString();
			}
		}

		// Something failed, that's a "no"
		return string.Empty;
	}

	/// <summary>
	/// Affects only the live bindings. Stored PlayerPrefs entries remain, so a later
	/// LoadMappingsFromFile reapplies them unless SaveMappingsToFile runs first and deletes them.
	/// </summary>
	public virtual void					ResetBindingsToDefault()
	{
		// Set our defaults
		P1UpKey                  = DefaultP1UpKey;
		P1DownKey                = DefaultP1DownKey;
		P1LeftKey                = DefaultP1LeftKey;
		P1RightKey               = DefaultP1RightKey;
		P1AKey                   = DefaultP1AKey;
		P1BKey                   = DefaultP1BKey;
		P1StartKey               = DefaultP1StartKey;
		P1ShiftKey               = DefaultP1ShiftKey;
		P1PauseKey               = DefaultP1PauseKey;

		P2UpKey                  = DefaultP2UpKey;
		P2DownKey                = DefaultP2DownKey;
		P2LeftKey                = DefaultP2LeftKey;
		P2RightKey               = DefaultP2RightKey;
		P2AKey                   = DefaultP2AKey;
		P2BKey                   = DefaultP2BKey;
		P2StartKey               = DefaultP2StartKey;
		P2ShiftKey               = DefaultP2ShiftKey;
		P2PauseKey               = DefaultP2PauseKey;
	}

	/// <summary>
	/// Must run once per frame before the direction queries, because P1Up, P1Down, P1Left, P1Right
	/// and the P2 versions read the counters it sets. Only the eight direction keys are tracked
	/// here; A, B, start, shift and pause are read directly from Input.
	/// </summary>
	public virtual void					Update()
	{
		//KEYBOARD INPUT		
		if( Input.GetKeyDown( P1UpKey ) == true )
		{
			// Trace for one press: the counter is 0, GetKeyDown is true on the press frame so it
			// becomes 1, and on the next frame GetKeyDown is false so it returns to 0. Holding the
			// key does not keep it at 1.
			if( Joy1Up == 0 )
			{
				Joy1Up = 1;
			}
			else
			{
				Joy1Up = 2;
			}
		}
		else
		{
			Joy1Up = 0;
		}

		if( Input.GetKeyDown( P1DownKey ) == true  )
		{
			if( Joy1Down == 0 )
			{
				Joy1Down = 1;
			}
			else
			{
				Joy1Down = 2;
			}
		}
		else
		{
			Joy1Down = 0;
		}

		if( Input.GetKeyDown( P1RightKey ) == true  )
		{
			if( Joy1Right == 0 )
			{
				Joy1Right = 1;
			}
			else
			{
				Joy1Right = 2;
			}
		}
		else
		{
			Joy1Right = 0;
		}
        
		if( Input.GetKeyDown( P1LeftKey ) == true  )
		{
			if( Joy1Left == 0 )
			{
				Joy1Left = 1;
			}
			else
			{
				Joy1Left = 2;
			}
		}
		else
		{
			Joy1Left = 0;
		}

		if( Input.GetKeyDown( P2UpKey ) == true  )
		{
			if( Joy2Up == 0 )
			{
				Joy2Up = 1;
			}
			else
			{
				Joy2Up = 2;
			}
		}
		else
		{
			Joy2Up = 0;
		}

		if( Input.GetKeyDown( P2DownKey ) == true )
		{
			if( Joy2Down == 0 )
			{
				Joy2Down = 1;
			}
			else
			{
				Joy2Down = 2;
			}
		}
		else
		{
			Joy2Down = 0;
		}
		
		if( Input.GetKeyDown( P2RightKey ) == true  )
		{
			if( Joy2Right == 0 )
			{
				Joy2Right = 1;
			}
			else
			{
				Joy2Right = 2;
			}
		}
		else
		{
			Joy2Right = 0;
		}
		
		if( Input.GetKeyDown( P2LeftKey ) == true  )
		{
			if( Joy2Left == 0 )
			{
				Joy2Left = 1;
			}
			else
			{
				Joy2Left = 2;
			}
		}
		else
		{
			Joy2Left = 0;
		}
	}

	public virtual bool					IsActive( int PlayerIndex )
	{
		// The same shared flag is returned for any PlayerIndex.
		return bIsActive;
	}

	//keyboard only input
	public virtual bool					P1Up()
	{
		// Counter value 1 means the key went down this frame.
		if( Joy1Up == 1 )
			return true;

		// A second way to get true: while Up and Shift are both held, it repeats at most once per
		// verticalScrollDelay seconds of real time after P1LastVerticalScroll. Example: delay 0.2
		// and last scroll 10.0 give false at 10.15; at 10.25 it gives true and stores 10.25.
		if( Input.GetKey( P1UpKey ) == true && Input.GetKey( P1ShiftKey ) == true && Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay )
		{
			// Writing the timestamp is a side effect. P1Down uses the same value, so a repeat in
			// either direction delays the next repeat in both, and simply calling this method (as
			// P1Any does) uses up the slot.
			InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
			return true;
		}

		return false;
	}

	//keyboard only input
	public virtual bool					P1Down()
	{
		if( Joy1Down == 1 )
			return true;

		if( Input.GetKey( P1DownKey ) == true && Input.GetKey( P1ShiftKey ) == true && Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay )
		{
			InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
			return true;
		}

		return false;
	}

	//keyboard only input
	public virtual bool					P1Left()
	{
		// Left and right have no shift repeat; callers that need continuous movement use
		// P1LeftHold or P1RightHold.
		if( Joy1Left == 1 )
			return true;

		return false;
	}

	public virtual bool					P1LeftHold()
	{
		// GetKey is true on every frame the key is held, unlike the one-frame edge counter read by
		// P1Left.
		if( Input.GetKey( P1LeftKey ) == true )
			return true;
		return false;
	}
	//keyboard only input
	public virtual bool					P1Right()
	{
		if( Joy1Right == 1 )
			return true;

		return false;
	}

	public virtual bool					P1RightHold()
	{
		if( Input.GetKey( P1RightKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1A()
	{
		if( Input.GetKeyDown( P1AKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1B()
	{
		// B and Pause both default to Escape, so with default bindings one Escape press makes P1B
		// and P1Pause true in the same frame.
		if( Input.GetKeyDown( P1BKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1Start()
	{
		if( Input.GetKeyDown( P1StartKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1Shift()
	{
		// This is a single-frame press, while the shift repeat in P1Up and P1Down uses GetKey and
		// so needs the key held.
		if( Input.GetKeyDown( P1ShiftKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1Pause()
	{
		if( Input.GetKeyDown( P1PauseKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P1Any()
	{
		// The || chain stops at the first true result, so later checks, including the shift repeat
		// in P1Up and P1Down, may not run on that call. P1B is not among the inputs checked, so a
		// B press alone gives false.
		return P1Left() || P1Right() || P1Up() || P1Down() || P1A() || P1Start() || P1Shift() || P1Pause();
	}

	//keyboard only input
	public virtual bool					P2Up()
	{
		if( Joy2Up == 1 )
			return true;

		// Same logic as P1Up, but with P2 keys and the separate P2LastVerticalScroll timestamp, so
		// the two players' repeats are throttled independently.
		if( Input.GetKey( P2UpKey ) == true && Input.GetKey( P2ShiftKey ) == true && Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay )
		{
			InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
			return true;
		}

		return false;
	}

	//keyboard only input
	public virtual bool					P2Down()
	{
		if( Joy2Down == 1 )
			return true;

		if( Input.GetKey( P2DownKey ) == true && Input.GetKey( P2ShiftKey ) == true && Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay )
		{
			InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
			return true;
		}

		return false;
	}

	//keyboard only input
	public virtual bool					P2Left()
	{
		// As with P1Left, only the frame on which the key went down counts.
		if( Joy2Left == 1 )
			return true;

		return false;
	}
	public virtual bool					P2LeftHold()
	{
		// True on every frame the key is held.
		if( Input.GetKey( P2LeftKey ) == true )
			return true;
		return false;
	}
	//keyboard only input
	public virtual bool					P2Right()
	{
		if( Joy2Right == 1 )
			return true;

		return false;
	}

	public virtual bool					P2RightHold()
	{
		if( Input.GetKey( P2RightKey ) == true )
			return true;
		return false;
	}
	public virtual bool					P2A()
	{
		if( Input.GetKeyDown( P2AKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P2B()
	{
		// P2 shares the Escape and Return defaults with P1, so by default one press of those keys
		// registers for both players.
		if( Input.GetKeyDown( P2BKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P2Start()
	{
		if( Input.GetKeyDown( P2StartKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P2Shift()
	{
		if( Input.GetKeyDown( P2ShiftKey ) == true )
			return true;
		return false;
	}

	public virtual bool					P2Pause()
	{
		if( Input.GetKeyDown( P2PauseKey ) == true )
			return true;
		return false;
	}
	
	public virtual bool					P2Any()
	{
		// As with P1Any, the chain stops at the first true result and does not include B.
		return P2Left() || P2Right() || P2Up() || P2Down() || P2A() || P2Start() || P2Shift() || P2Pause();
	}

}
