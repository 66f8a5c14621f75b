/*
 * Turns up to two joysticks into menu-style input for player 1 and player 2, and keeps their
 * button and axis bindings in PlayerPrefs. Initialize clears the stick edge states and has
 * InitDeviceType scan the connected joysticks to decide how far to shift the player indices. It
 * then has InitButtonAndAxesMappings rebuild the defaults from that shift, reset the current
 * bindings, load stored overrides and write back only those that differ from the defaults. Update
 * must run once per frame before the edge-based direction queries, because it turns raw axis
 * values into the 0/1/2 states those queries read. Rebinding goes through GetButtonPress to
 * capture an input and SetDeviceBinding to apply it, while vertical repeat timing is shared with
 * InputManager's per-player timestamps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Controller device

public class ControllerInputDevice : IInputDevice
{
    // Joystick axis state for player 1 directions
    protected int Joy1Up;
    /// <summary>
    /// Each JoyN direction field holds 0 while the stick is not past 0.9 in that direction, 1 on
    /// the first Update where it is, and 2 on each later Update while it stays there; within this
    /// class only Initialize and Update write them.
    /// </summary>
    protected int Joy1Down;
    protected int Joy1Left;
    protected int Joy1Right;

    // Joystick axis state for player 2 directions
    protected int Joy2Up;
    /// <summary>
    /// Player 2 states follow the same 0/1/2 scheme, driven by the mapped P2VerticalAxis and
    /// P2HorizontalAxis rather than fixed joystick numbers.
    /// </summary>
    protected int Joy2Down;
    protected int Joy2Left;
    protected int Joy2Right;

    #region Device Controls Mappings
    // Controller Device mapping
    // Holds custom mapped controller buttons and axes, for player 1 and 2
    //  used in Serialization, to compare with defaults and save if changed

    protected int BumpPlayerOneIndex;

    // Player 1
    // Axis settings for player 1
    protected string P1HorizontalAxis = "Joy1 Axis 1";
    /// <summary>
    /// Axis names are read through Input.GetAxis, so each must match an axis defined in Unity's
    /// Input Manager settings.
    /// </summary>
    protected string P1VerticalAxis = "Joy1 Axis 2";

    // Player 1
    // For changing scrolling lists / sub-menus
    protected KeyCode P1AltUp = KeyCode.Joystick1Button4;
    /// <summary>
    /// The current bindings start as the unshifted values written here, and LoadMappingsFromFile
    /// replaces them by copying the Default fields and then applying any stored overrides.
    /// </summary>
    protected KeyCode P1AltDown = KeyCode.Joystick1Button5;

    // Player 1
    // Generic player UI control keys
    protected KeyCode P1AKey = KeyCode.Joystick1Button0;
    protected KeyCode P1BKey = KeyCode.Joystick1Button1;
    protected KeyCode P1StartKey = KeyCode.Joystick1Button7;
    /// <summary>
    /// Start and Pause share Joystick1Button7 by default, so one press makes both P1Start and
    /// P1Pause return true on that frame.
    /// </summary>
    protected KeyCode P1PauseKey = KeyCode.Joystick1Button7;
    /// <summary>
    /// Shift shares Joystick1Button1 with B by default; P1Shift reads it as a single press, while
    /// the vertical repeat in P1Up and P1Down needs it held down.
    /// </summary>
    protected KeyCode P1ShiftKey = KeyCode.Joystick1Button1;

    // Axis based controls
    protected string P1ShiftUpAxis = "Joy1 Axis 3";
    /// <summary>
    /// Both shift directions default to the same axis.
    /// </summary>
    protected string P1ShiftDownAxis = "Joy1 Axis 3";
    
    // Player 2
    // Axis settings for player 2
    protected string P2HorizontalAxis = "Joy2 Axis 1";
    /// <summary>
    /// Player 2 defaults point at the second joystick; when a mouse is reported first,
    /// InitButtonAndAxesMappings moves the defaults one joystick further and LoadMappingsFromFile
    /// then copies them here.
    /// </summary>
    protected string P2VerticalAxis = "Joy2 Axis 2";

    // Player 2
    // For changing scrolling lists / sub-menus
    protected KeyCode P2AltUp = KeyCode.Joystick2Button4;
    protected KeyCode P2AltDown = KeyCode.Joystick2Button5;

    // Player 2
    // Generic player UI control keys
    protected KeyCode P2AKey = KeyCode.Joystick2Button0;
    protected KeyCode P2BKey = KeyCode.Joystick2Button1;
    protected KeyCode P2StartKey = KeyCode.Joystick2Button7;
    protected KeyCode P2PauseKey = KeyCode.Joystick2Button7;
    protected KeyCode P2ShiftKey = KeyCode.Joystick2Button1;

    // Axis based controls
    protected string P2ShiftUpAxis = "Joy2 Axis 3";
    protected string P2ShiftDownAxis = "Joy2 Axis 3";
    #endregion

    #region Default Device Controls Mappings
    // Controller default mapping
    // saved in case they need to be reset

    // Player 1
    // Axis settings for player 1
    protected string DefaultP1HorizontalAxis = "Joy1 Axis 1";
    /// <summary>
    /// These initial values hold only until InitButtonAndAxesMappings recomputes each Default field
    /// from BumpPlayerOneIndex; they equal its result when the bump is 0.
    /// </summary>
    protected string DefaultP1VerticalAxis = "Joy1 Axis 2";

    // Player 1
    // For changing scrolling lists / sub-menus
    protected KeyCode DefaultP1AltUp = KeyCode.Joystick1Button4;
    protected KeyCode DefaultP1AltDown = KeyCode.Joystick1Button5;

    // Player 1
    // Generic player UI control keys
    protected KeyCode DefaultP1AKey = KeyCode.Joystick1Button0;
    protected KeyCode DefaultP1BKey = KeyCode.Joystick1Button1;
    protected KeyCode DefaultP1StartKey = KeyCode.Joystick1Button7;
    protected KeyCode DefaultP1PauseKey = KeyCode.Joystick1Button7;
    protected KeyCode DefaultP1ShiftKey = KeyCode.Joystick1Button1;

    // Axis based
    protected string DefaultP1ShiftUpAxis = "Joy1 Axis 3";
    protected string DefaultP1ShiftDownAxis = "Joy1 Axis 3";

    // Player 2
    // Axis settings for player 2
    protected string DefaultP2HorizontalAxis = "Joy2 Axis 1";
    protected string DefaultP2VerticalAxis = "Joy2 Axis 2";

    // Player 2
    // For changing scrolling lists / sub-menus
    protected KeyCode DefaultP2AltUp = KeyCode.Joystick2Button4;
    protected KeyCode DefaultP2AltDown = KeyCode.Joystick2Button5;

    // Player 2
    // Generic player UI control keys
    protected KeyCode DefaultP2AKey = KeyCode.Joystick2Button0;
    protected KeyCode DefaultP2BKey = KeyCode.Joystick2Button1;
    protected KeyCode DefaultP2StartKey = KeyCode.Joystick2Button7;
    protected KeyCode DefaultP2PauseKey = KeyCode.Joystick2Button7;
    protected KeyCode DefaultP2ShiftKey = KeyCode.Joystick2Button1;

    // Axis based controls
    protected string DefaultP2ShiftUpAxis = "Joy2 Axis 3";
    protected string DefaultP2ShiftDownAxis = "Joy2 Axis 3";
    #endregion

    #region Non Connected Device Interface
    // Controller device interface

    // Base device is always "connected", as we can always
    //  expect a base IInputDevice to be there
    public virtual bool bIsConnected()
    {
        // This base device reports itself connected unconditionally, whether or not any joystick
        // names were found.
        return true;
    }

    // Initialize the base device
    public virtual void Initialize()
    {
        // Clearing the edge states means the first Update after initializing reports a stick
        // already pushed past the threshold as a fresh press (state 1).
        Joy1Up = 0;
        Joy1Down = 0;
        Joy1Left = 0;
        Joy1Right = 0;
        Joy2Up = 0;
        Joy2Down = 0;
        Joy2Left = 0;
        Joy2Right = 0;

        // InitDeviceType has to run first, because it sets BumpPlayerOneIndex, which the mapping
        // step uses to shift every default.
        InitDeviceType();

        // Rebuilds the defaults, resets the current bindings to them, loads stored overrides and
        // then rewrites PlayerPrefs so only non-default bindings stay stored.
        InitButtonAndAxesMappings();
    }

    // Create the mapping from device to internal button codes
    public virtual void InitButtonAndAxesMappings()
    {
        // With a bump of 1, player 1 defaults use the Joy2 axes and player 2 uses Joy3; with a
        // bump of 0 they stay on Joy1 and Joy2.
        int CurrentJoyIndex = 1 + BumpPlayerOneIndex;
        int CurrentOtherJoyIndex = 2 + BumpPlayerOneIndex;

        // Unity lays out per-joystick button key codes in consecutive blocks of 20 (Button0 to
        // Button19), so adding 20 moves a key code to the same button on the next joystick.
        int ButtonOffset = 20;
        // Example: a bump of 1 gives an offset of 20, so Joystick1Button0 plus 20 becomes
        // Joystick2Button0 and Joystick1Button7 becomes Joystick2Button7.
        int CurrentButtonOffset = BumpPlayerOneIndex * ButtonOffset;

        // Player 1
        // Axis settings for player 1
        DefaultP1HorizontalAxis = "Joy" + CurrentJoyIndex + " Axis 1";
        DefaultP1VerticalAxis = "Joy" + CurrentJoyIndex + " Axis 2";

        // Player 1
        // For changing scrolling lists / sub-menus
        DefaultP1AltUp = (KeyCode)((int)KeyCode.Joystick1Button4 + CurrentButtonOffset);
        DefaultP1AltDown = (KeyCode)((int)KeyCode.Joystick1Button5 + CurrentButtonOffset);

        // Player 1
        // Generic player UI control keys
        DefaultP1AKey = (KeyCode)((int)KeyCode.Joystick1Button0 + CurrentButtonOffset);
        DefaultP1BKey = (KeyCode)((int)KeyCode.Joystick1Button1 + CurrentButtonOffset);
        DefaultP1StartKey = (KeyCode)((int)KeyCode.Joystick1Button7 + CurrentButtonOffset);
        // Pause gets the same shifted code as Start, so the two stay on one button whatever the
        // bump.
        DefaultP1PauseKey = (KeyCode)((int)KeyCode.Joystick1Button7 + CurrentButtonOffset);
        // Shift gets the same shifted code as B, so those two also stay on one button whatever the
        // bump.
        DefaultP1ShiftKey = (KeyCode)((int)KeyCode.Joystick1Button1 + CurrentButtonOffset);

        // Axis based
        DefaultP1ShiftUpAxis = "Joy" + CurrentJoyIndex + " Axis 3";
        // Both shift axes take axis 3 of player 1's joystick.
        DefaultP1ShiftDownAxis = "Joy" + CurrentJoyIndex + " Axis 3";

        // Player 2
        // Axis settings for player 2
        DefaultP2HorizontalAxis = "Joy" + CurrentOtherJoyIndex + " Axis 1";
        // Player 2 always sits one joystick after player 1, for both axis names and key codes,
        // because it uses the next index and the Joystick2 block plus the same offset.
        DefaultP2VerticalAxis = "Joy" + CurrentOtherJoyIndex + " Axis 2";

        // Player 2
        // For changing scrolling lists / sub-menus
        DefaultP2AltUp = (KeyCode)((int)KeyCode.Joystick2Button4 + CurrentButtonOffset);
        DefaultP2AltDown = (KeyCode)((int)KeyCode.Joystick2Button5 + CurrentButtonOffset);

        // Player 2
        // Generic player UI control keys
        DefaultP2AKey = (KeyCode)((int)KeyCode.Joystick2Button0 + CurrentButtonOffset);
        DefaultP2BKey = (KeyCode)((int)KeyCode.Joystick2Button1 + CurrentButtonOffset);
        DefaultP2StartKey = (KeyCode)((int)KeyCode.Joystick2Button7 + CurrentButtonOffset);
        DefaultP2PauseKey = (KeyCode)((int)KeyCode.Joystick2Button7 + CurrentButtonOffset);
        DefaultP2ShiftKey = (KeyCode)((int)KeyCode.Joystick2Button1 + CurrentButtonOffset);

        // Axis based controls
        DefaultP2ShiftUpAxis = "Joy" + CurrentOtherJoyIndex + " Axis 3";
        DefaultP2ShiftDownAxis = "Joy" + CurrentOtherJoyIndex + " Axis 3";

        // Load overrides from player prefs if they exist
        LoadMappingsFromFile();

        // make sure the current mappings are saved to player prefs
        SaveMappingsToFile();
    }

    /// <summary>
    /// Forms the prefix of every PlayerPrefs key this class reads or writes, such as
    /// ControllerP1AKey; since it is virtual, a derived device returning another string keeps its
    /// own separate set of stored bindings.
    /// </summary>
    public virtual string GetSerializationControllerType()
    {
        return "Controller";
    }

    // load from player prefs if previous settings exist
    // otherwise, don't initialize with anything so we can use defaults
    public virtual void LoadMappingsFromFile()
    {
        // re-init to the defaults first
        ResetBindingsToDefault();

        // Keys are the prefix plus the field name, e.g. ControllerP1VerticalAxis; axis fields are
        // stored as strings and key codes as ints.
        string ControllerType = GetSerializationControllerType();

        // Each mapping is checked individually
        //  in case the user only mapped some of the controls
        //  and wants to use the defaults for the rest
        if (PlayerPrefs.HasKey(ControllerType + "P1HorizontalAxis"))
        {
            P1HorizontalAxis = PlayerPrefs.GetString(ControllerType + "P1HorizontalAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1VerticalAxis"))
        {
            P1VerticalAxis = PlayerPrefs.GetString(ControllerType + "P1VerticalAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1AltUp"))
        {
            // Key codes are stored as their integer enum value, so the int read back is cast
            // straight to KeyCode.
            P1AltUp = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1AltUp");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1AltDown"))
        {
            P1AltDown = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1AltDown");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1AKey"))
        {
            P1AKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1AKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1BKey"))
        {
            P1BKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1BKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1StartKey"))
        {
            P1StartKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1StartKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1PauseKey"))
        {
            P1PauseKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1PauseKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1ShiftKey"))
        {
            P1ShiftKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P1ShiftKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1ShiftUpAxis"))
        {
            P1ShiftUpAxis = PlayerPrefs.GetString(ControllerType + "P1ShiftUpAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P1ShiftDownAxis"))
        {
            P1ShiftDownAxis = PlayerPrefs.GetString(ControllerType + "P1ShiftDownAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2HorizontalAxis"))
        {
            P2HorizontalAxis = PlayerPrefs.GetString(ControllerType + "P2HorizontalAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2VerticalAxis"))
        {
            P2VerticalAxis = PlayerPrefs.GetString(ControllerType + "P2VerticalAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2AltUp"))
        {
            P2AltUp = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2AltUp");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2AltDown"))
        {
            P2AltDown = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2AltDown");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2AKey"))
        {
            P2AKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2AKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2BKey"))
        {
            P2BKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2BKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2StartKey"))
        {
            P2StartKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2StartKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2PauseKey"))
        {
            P2PauseKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2PauseKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2ShiftKey"))
        {
            P2ShiftKey = (KeyCode)PlayerPrefs.GetInt(ControllerType + "P2ShiftKey");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2ShiftUpAxis"))
        {
            P2ShiftUpAxis = PlayerPrefs.GetString(ControllerType + "P2ShiftUpAxis");
        }

        if (PlayerPrefs.HasKey(ControllerType + "P2ShiftDownAxis"))
        {
            P2ShiftDownAxis = PlayerPrefs.GetString(ControllerType + "P2ShiftDownAxis");
        }
    }

    // serialize the current mapping out to Player Prefs
    public virtual void SaveMappingsToFile()
    {
        // Each binding is compared with its default; differing ones are written and matching ones
        // have their key deleted, so PlayerPrefs holds exactly the overrides.
        string ControllerType = GetSerializationControllerType();

        // Example: with a default of Joy1 Axis 1 and a current value of Joy1 Axis 4, this stores
        // ControllerP1HorizontalAxis as Joy1 Axis 4; binding it back to Joy1 Axis 1 deletes that
        // key.
        if (P1HorizontalAxis != DefaultP1HorizontalAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P1HorizontalAxis", P1HorizontalAxis);
        }
        else
        {
            // Because the default is deleted rather than stored, this binding follows the newly
            // computed default if the bump changes later, instead of keeping the value from an
            // earlier scan.
            PlayerPrefs.DeleteKey(ControllerType + "P1HorizontalAxis");
        }

        if (P1VerticalAxis != DefaultP1VerticalAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P1VerticalAxis", P1VerticalAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1VerticalAxis");
        }

        if (P1AltUp != DefaultP1AltUp)
        {
            PlayerPrefs.SetInt(ControllerType + "P1AltUp", (int)P1AltUp);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1AltUp");
        }

        if (P1AltDown != DefaultP1AltDown)
        {
            PlayerPrefs.SetInt(ControllerType + "P1AltDown", (int)P1AltDown);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1AltDown");
        }

        if (P1AKey != DefaultP1AKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P1AKey", (int)P1AKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1AKey");
        }

        if (P1BKey != DefaultP1BKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P1BKey", (int)P1BKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1BKey");
        }

        if (P1StartKey != DefaultP1StartKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P1StartKey", (int)P1StartKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1StartKey");
        }

        if (P1PauseKey != DefaultP1PauseKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P1PauseKey", (int)P1PauseKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1PauseKey");
        }

        if (P1ShiftKey != DefaultP1ShiftKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P1ShiftKey", (int)P1ShiftKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1ShiftKey");
        }

        if (P1ShiftUpAxis != DefaultP1ShiftUpAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P1ShiftUpAxis", P1ShiftUpAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1ShiftUpAxis");
        }

        if (P1ShiftDownAxis != DefaultP1ShiftDownAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P1ShiftDownAxis", P1ShiftDownAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P1ShiftDownAxis");
        }

        if (P2HorizontalAxis != DefaultP2HorizontalAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P2HorizontalAxis", P2HorizontalAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2HorizontalAxis");
        }

        if (P2VerticalAxis != DefaultP2VerticalAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P2VerticalAxis", P2VerticalAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2VerticalAxis");
        }

        if (P2AltUp != DefaultP2AltUp)
        {
            PlayerPrefs.SetInt(ControllerType + "P2AltUp", (int)P2AltUp);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2AltUp");
        }

        if (P2AltDown != DefaultP2AltDown)
        {
            PlayerPrefs.SetInt(ControllerType + "P2AltDown", (int)P2AltDown);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2AltDown");
        }

        if (P2AKey != DefaultP2AKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P2AKey", (int)P2AKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2AKey");
        }

        if (P2BKey != DefaultP2BKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P2BKey", (int)P2BKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2BKey");
        }

        if (P2StartKey != DefaultP2StartKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P2StartKey", (int)P2StartKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2StartKey");
        }

        if (P2PauseKey != DefaultP2PauseKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P2PauseKey", (int)P2PauseKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2PauseKey");
        }

        if (P2ShiftKey != DefaultP2ShiftKey)
        {
            PlayerPrefs.SetInt(ControllerType + "P2ShiftKey", (int)P2ShiftKey);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2ShiftKey");
        }

        if (P2ShiftUpAxis != DefaultP2ShiftUpAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P2ShiftUpAxis", P2ShiftUpAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2ShiftUpAxis");
        }

        if (P2ShiftDownAxis != DefaultP2ShiftDownAxis)
        {
            PlayerPrefs.SetString(ControllerType + "P2ShiftDownAxis", P2ShiftDownAxis);
        }
        else
        {
            PlayerPrefs.DeleteKey(ControllerType + "P2ShiftDownAxis");
        }

        // PlayerPrefs.Save writes the pending changes to disk right away instead of waiting for
        // the application to quit.
        PlayerPrefs.Save();
    }

    // see if device is pressing a button
    public virtual bool GetButtonPress(out KeyCode ButtonPressed, out string AxisNameUsed)
    {
        // Check the value of each key and return the first one that is pressed
        for (int i = (int)KeyCode.None; i <= (int)KeyCode.Joystick4Button19; ++i)
        {
            // Skip the generic joystick buttons, so only buttons
            //  of a specific joystick are reported
            if (i >= (int)KeyCode.JoystickButton0 && i <= (int)KeyCode.JoystickButton19)
            {
                // Without this skip, a pad button would come back as a generic JoystickButton code
                // first, since those codes sit earlier in the enum than the numbered joystick
                // blocks.
                continue;
            }

            // The loop starts at KeyCode.None, so non-joystick codes in that range are checked
            // too; the lowest-numbered code pressed this frame wins, and buttons are always
            // checked before any axis.
            if (Input.GetKeyDown((KeyCode)i))
            {
                ButtonPressed = (KeyCode)i;
                AxisNameUsed = string.Empty;
                return true;
            }
        }

        // The names cover axes 1 to 6 of joysticks 1 to 4, in that order, and each must exist in
        // the Input Manager for GetAxis to read it.
        List<string> AxisCheckNames = new List<string>()
        {
            "Joy1 Axis 1", "Joy1 Axis 2", "Joy1 Axis 3", "Joy1 Axis 4", "Joy1 Axis 5", "Joy1 Axis 6",
            "Joy2 Axis 1", "Joy2 Axis 2", "Joy2 Axis 3", "Joy2 Axis 4", "Joy2 Axis 5", "Joy2 Axis 6",
            "Joy3 Axis 1", "Joy3 Axis 2", "Joy3 Axis 3", "Joy3 Axis 4", "Joy3 Axis 5", "Joy3 Axis 6",
            "Joy4 Axis 1", "Joy4 Axis 2", "Joy4 Axis 3", "Joy4 Axis 4", "Joy4 Axis 5", "Joy4 Axis 6"
        };

        foreach (string NameAxis in AxisCheckNames)
        {
            // A deflection beyond half travel in either direction counts, so a reading of -0.7 on
            // Joy1 Axis 3 returns that name with ButtonPressed set to None; the first axis in list
            // order wins.
            if (Mathf.Abs(Input.GetAxis(NameAxis)) > 0.5f)
            {
                AxisNameUsed = NameAxis;
                ButtonPressed = KeyCode.None;
                return true;
            }
        }

        // When nothing is pressed, both out parameters are still assigned, as the language
        // requires, and the method returns false.
        ButtonPressed = KeyCode.None;
        AxisNameUsed = string.Empty;
        return false;
    }

    // Set a binding for a device
    public virtual bool SetDeviceBinding(bool bPlayer1, InputDefines.ButtonMappingButtons Button, KeyCode NewKey, string AxisName = "")
    {
        // if a particular axis is named
        // then the button matters a lot less
        // (WASD, so to speak)
        bool bAxis = false;
        // A non-empty AxisName selects the axis branch, which only accepts the directional and
        // shift-axis buttons; an empty one selects the key branch for the other buttons. A null
        // AxisName is not equal to string.Empty, so it also takes the axis branch.
        if (AxisName != string.Empty)
        {
            switch (Button)
            {
                case InputDefines.ButtonMappingButtons.Global_Left:
                // Left and Right share one horizontal axis, so binding either one rebinds both
                // directions; Up and Down below share the vertical axis in the same way.
                case InputDefines.ButtonMappingButtons.Global_Right:
                    if (bPlayer1)
                    {
                        P1HorizontalAxis = AxisName;
                    }
                    else
                    {
                        P2HorizontalAxis = AxisName;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_Up:
                case InputDefines.ButtonMappingButtons.Global_Down:
                    if (bPlayer1)
                    {
                        P1VerticalAxis = AxisName;
                    }
                    else
                    {
                        P2VerticalAxis = AxisName;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Controller_ShiftUp:
                    if (bPlayer1)
                    {
                        P1ShiftUpAxis = AxisName;
                    }
                    else
                    {
                        P2ShiftUpAxis = AxisName;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Controller_ShiftDown:
                    if (bPlayer1)
                    {
                        P1ShiftDownAxis = AxisName;
                    }
                    else
                    {
                        P2ShiftDownAxis = AxisName;
                    }
                    bAxis = true;
                    break;
            }
        }
        else
        {
            // NewKey is stored as given; a call with an axis-only button and no axis name matches
            // no case here, leaves every binding unchanged and returns false.
            switch (Button)
            {
                case InputDefines.ButtonMappingButtons.Controller_AltUp:
                    if (bPlayer1)
                    {
                        P1AltUp = NewKey;
                    }
                    else
                    {
                        P2AltUp = NewKey;
                    }
                    // Here bAxis only marks that a binding was applied, for key bindings as well
                    // as axes.
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Controller_AltDown:
                    if (bPlayer1)
                    {
                        P1AltDown = NewKey;
                    }
                    else
                    {
                        P2AltDown = NewKey;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_A:
                    if (bPlayer1)
                    {
                        P1AKey = NewKey;
                    }
                    else
                    {
                        P2AKey = NewKey;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_B:
                    if (bPlayer1)
                    {
                        P1BKey = NewKey;
                    }
                    else
                    {
                        P2BKey = NewKey;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_Start:
                    if (bPlayer1)
                    {
                        P1StartKey = NewKey;
                    }
                    else
                    {
                        P2StartKey = NewKey;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_Pause:
                    if (bPlayer1)
                    {
                        P1PauseKey = NewKey;
                    }
                    else
                    {
                        P2PauseKey = NewKey;
                    }
                    bAxis = true;
                    break;
                case InputDefines.ButtonMappingButtons.Global_Shift:
                    if (bPlayer1)
                    {
                        P1ShiftKey = NewKey;
                    }
                    else
                    {
                        P2ShiftKey = NewKey;
                    }
                    bAxis = true;
                    break;
            }
        }
        // Returns true only when the button matched a case and its field was assigned; the change
        // stays in memory until SaveMappingsToFile writes it to PlayerPrefs.
        return bAxis;
    }

    // See if the binding being used for a device is default
    public virtual bool DeviceBindingUsesDefault(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        // Up/Down and Left/Right each answer for their shared axis, so both directions of a pair
        // always give the same result; the comparison uses the defaults computed for the current
        // bump.
        switch (Button)
        {
            case InputDefines.ButtonMappingButtons.Global_Up:
            case InputDefines.ButtonMappingButtons.Global_Down:
                if (bPlayer1)
                {
                    return P1VerticalAxis == DefaultP1VerticalAxis;
                }
                else
                {
                    return P2VerticalAxis == DefaultP2VerticalAxis;
                }
            case InputDefines.ButtonMappingButtons.Global_Left:
            case InputDefines.ButtonMappingButtons.Global_Right:
                if (bPlayer1)
                {
                    return P1HorizontalAxis == DefaultP1HorizontalAxis;
                }
                else
                {
                    return P2HorizontalAxis == DefaultP2HorizontalAxis;
                }
            case InputDefines.ButtonMappingButtons.Controller_AltUp:
                if (bPlayer1)
                {
                    return P1AltUp == DefaultP1AltUp;
                }
                else
                {
                    return P2AltUp == DefaultP2AltUp;
                }
            case InputDefines.ButtonMappingButtons.Controller_AltDown:
                if (bPlayer1)
                {
                    return P1AltDown == DefaultP1AltDown;
                }
                else
                {
                    return P2AltDown == DefaultP2AltDown;
                }
            case InputDefines.ButtonMappingButtons.Global_A:
                if (bPlayer1)
                {
                    return P1AKey == DefaultP1AKey;
                }
                else
                {
                    return P2AKey == DefaultP2AKey;
                }
            case InputDefines.ButtonMappingButtons.Global_B:
                if (bPlayer1)
                {
                    return P1BKey == DefaultP1BKey;
                }
                else
                {
                    return P2BKey == DefaultP2BKey;
                }
            case InputDefines.ButtonMappingButtons.Global_Start:
                if (bPlayer1)
                {
                    return P1StartKey == DefaultP1StartKey;
                }
                else
                {
                    return P2StartKey == DefaultP2StartKey;
                }
            case InputDefines.ButtonMappingButtons.Global_Pause:
                if (bPlayer1)
                {
                    return P1PauseKey == DefaultP1PauseKey;
                }
                else
                {
                    return P2PauseKey == DefaultP2PauseKey;
                }
            case InputDefines.ButtonMappingButtons.Global_Shift:
                if (bPlayer1)
                {
                    return P1ShiftKey == DefaultP1ShiftKey;
                }
                else
                {
                    return P2ShiftKey == DefaultP2ShiftKey;
                }
            case InputDefines.ButtonMappingButtons.Controller_ShiftUp:
                if (bPlayer1)
                {
                    return P1ShiftUpAxis == DefaultP1ShiftUpAxis;
                }
                else
                {
                    return P2ShiftUpAxis == DefaultP2ShiftUpAxis;
                }
            case InputDefines.ButtonMappingButtons.Controller_ShiftDown:
                if (bPlayer1)
                {
                    return P1ShiftDownAxis == DefaultP1ShiftDownAxis;
                }
                else
                {
                    return P2ShiftDownAxis == DefaultP2ShiftDownAxis;
                }
        }

        // Any button value not handled above returns false, so it is reported as not using its
        // default.
        return false;
    }

    // Get the current binding for a button as a string
    public virtual string GetCurrentBinding(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        // Axis bindings come back as their Input Manager names and key bindings as their enum
        // names, e.g. Joystick1Button0 for the unshifted default P1 A key.
        switch (Button)
        {
            case InputDefines.ButtonMappingButtons.Global_Up:
            case InputDefines.ButtonMappingButtons.Global_Down:
                if (bPlayer1)
                {
                    return P1VerticalAxis;
                }
                else
                {
                    return P2VerticalAxis;
                }
            case InputDefines.ButtonMappingButtons.Global_Left:
            case InputDefines.ButtonMappingButtons.Global_Right:
                if (bPlayer1)
                {
                    return P1HorizontalAxis;
                }
                else
                {
                    return P2HorizontalAxis;
                }
            case InputDefines.ButtonMappingButtons.Controller_AltUp:
                if (bPlayer1)
                {
                    return P1AltUp.ToString();
                }
                else
                {
                    return P2AltUp.ToString();
                }
            case InputDefines.ButtonMappingButtons.Controller_AltDown:
                if (bPlayer1)
                {
                    return P1AltDown.ToString();
                }
                else
                {
                    return P2AltDown.ToString();
                }
            case InputDefines.ButtonMappingButtons.Global_A:
                if (bPlayer1)
                {
                    return P1AKey.ToString();
                }
                else
                {
                    return P2AKey.ToString();
                }
            case InputDefines.ButtonMappingButtons.Global_B:
                if (bPlayer1)
                {
                    return P1BKey.ToString();
                }
                else
                {
                    return P2BKey.ToString();
                }
            case InputDefines.ButtonMappingButtons.Global_Start:
                if (bPlayer1)
                {
                    return P1StartKey.ToString();
                }
                else
                {
                    return P2StartKey.ToString();
                }
            case InputDefines.ButtonMappingButtons.Global_Pause:
                if (bPlayer1)
                {
                    return P1PauseKey.ToString();
                }
                else
                {
                    return P2PauseKey.ToString();
                }
            case InputDefines.ButtonMappingButtons.Global_Shift:
                if (bPlayer1)
                {
                    return P1ShiftKey.ToString();
                }
                else
                {
                    return P2ShiftKey.ToString();
                }
            case InputDefines.ButtonMappingButtons.Controller_ShiftUp:
                if (bPlayer1)
                {
                    return P1ShiftUpAxis;
                }
                else
                {
                    return P2ShiftUpAxis;
                }
            case InputDefines.ButtonMappingButtons.Controller_ShiftDown:
                if (bPlayer1)
                {
                    return P1ShiftDownAxis;
                }
                else
                {
                    return P2ShiftDownAxis;
                }
        }

        // Unhandled button values give an empty string rather than null.
        return string.Empty;
    }

    // reset the bindings back to default
    public virtual void ResetBindingsToDefault()
    {
        // Only copies the Default fields; it neither recomputes them from the bump nor touches
        // PlayerPrefs, so a caller who wants the reset to persist must call SaveMappingsToFile,
        // which then deletes every stored override.
        P1HorizontalAxis = DefaultP1HorizontalAxis;
        P1VerticalAxis = DefaultP1VerticalAxis;
        P1AltUp = DefaultP1AltUp;
        P1AltDown = DefaultP1AltDown;
        P1AKey = DefaultP1AKey;
        P1BKey = DefaultP1BKey;
        P1StartKey = DefaultP1StartKey;
        P1PauseKey = DefaultP1PauseKey;
        P1ShiftKey = DefaultP1ShiftKey;
        P1ShiftUpAxis = DefaultP1ShiftUpAxis;
        P1ShiftDownAxis = DefaultP1ShiftDownAxis;

        P2HorizontalAxis = DefaultP2HorizontalAxis;
        P2VerticalAxis = DefaultP2VerticalAxis;
        P2AltUp = DefaultP2AltUp;
        P2AltDown = DefaultP2AltDown;
        P2AKey = DefaultP2AKey;
        P2BKey = DefaultP2BKey;
        P2StartKey = DefaultP2StartKey;
        P2PauseKey = DefaultP2PauseKey;
        P2ShiftKey = DefaultP2ShiftKey;
        P2ShiftUpAxis = DefaultP2ShiftUpAxis;
        P2ShiftDownAxis = DefaultP2ShiftDownAxis;
    }

    /// <summary>
    /// Filled by InitDeviceType with every name Input.GetJoystickNames reported, in the reported
    /// order and including mouse entries.
    /// </summary>
    protected List<string> ControllerNames = new List<string>();

    /// <summary>
    /// Derives BumpPlayerOneIndex from the reported joystick names: each name containing ouse that
    /// comes before the first other name adds one, so player 1 starts at the first non-mouse
    /// device. Example: USB Mouse then Gamepad gives a bump of 1, while Gamepad then USB Mouse
    /// gives 0.
    /// </summary>
    public virtual void InitDeviceType()
    {
        // The list and the bump are rebuilt on every call, so nothing from an earlier call is kept.
        ControllerNames = new List<string>();
        BumpPlayerOneIndex = 0;

        Debug.Log("Initializing a controller device");

        // Try to find controller types
        bool bPassedFirstController = false;

        // Go through the list of connected joysticks
        foreach (string Name in Input.GetJoystickNames())
        {
            // For some reason Mac adds the mouse as the first controller sometimes
            // so, we need to consider that this actually might be the first controller
            if (!bPassedFirstController && Name.Contains("ouse"))
            {
                // Bump the player at least 1 device since we found a mouse
                BumpPlayerOneIndex++;
            }
            else
            {
                // Once any name without ouse is seen, later mouse-like names no longer add to the
                // bump, because the flag is tested first; an empty name also lands here and ends
                // the bumping.
                bPassedFirstController = true;
            }

            // Every name, mouse or not, is logged and then added to ControllerNames.
            Debug.Log("Found a new controller named " + Name);
            // Add all player controller names to the list of player axes to check
            ControllerNames.Add(Name);
        }
    }
    #endregion

    #region Main Update For Controller Device
    /// <summary>
    /// Must run once per frame before the edge-based direction queries; it reads each mapped axis
    /// and advances the 0/1/2 state for every direction of both players. Example: vertical readings
    /// of 0.95, 0.95, 0.95 and 0.3 over four frames give Joy1Up values of 1, 2, 2 and 0, so P1Up's
    /// edge check fires only on the first frame.
    /// </summary>
    public virtual void Update()
    {
        // The 0.9 threshold is strict, so a reading of exactly 0.9 counts as released.
        if (Input.GetAxis(P1VerticalAxis) > 0.9f)
        {
            if (Joy1Up == 0)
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
        // Up and down are tracked separately; since a reading cannot be above 0.9 and below -0.9
        // at once, at most one of each pair is nonzero after an Update.
        if (Input.GetAxis(P1VerticalAxis) < -0.9f)
        {
            if (Joy1Down == 0)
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
        if (Input.GetAxis(P1HorizontalAxis) > 0.9f)
        {
            if (Joy1Right == 0)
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
        if (Input.GetAxis(P1HorizontalAxis) < -0.9f)
        {
            if (Joy1Left == 0)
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

        // Player 2 repeats the same logic on its own mapped axes.
        if (Input.GetAxis(P2VerticalAxis) > 0.9f)
        {
            if (Joy2Up == 0)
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
        if (Input.GetAxis(P2VerticalAxis) < -0.9f)
        {
            if (Joy2Down == 0)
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
        if (Input.GetAxis(P2HorizontalAxis) > 0.9f)
        {
            if (Joy2Right == 0)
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
        if (Input.GetAxis(P2HorizontalAxis) < -0.9f)
        {
            if (Joy2Left == 0)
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

    /// <summary>
    /// This base device answers false for every player index, and the index is not read.
    /// </summary>
    public virtual bool IsActive(int PlayerIndex)
    {
        return false;
    }

	// See about scrolling
    public virtual bool P1ScrollUp()
    {
        // Returns false here, so in this class P1Up's repeat path runs only from a held stick with
        // the shift key held down.
        return false;
    }

    public virtual bool P1ScrollDown()
    {
        return false;
    }
	
	// Player one movement input is here
    public virtual bool P1Up()
    {
        // State 1 means the stick crossed 0.9 on this Update, so a push is reported once rather
        // than every frame.
        if (Joy1Up == 1)
        {
            return true;
        }
        // The AltUp button gives a second way to step up, and it is reported only on the frame it
        // is pressed.
        if (Input.GetKeyDown(P1AltUp))
        {
            return true;
        }
        // Auto-repeat needs the stick held past its first frame (state 2) together with the shift
        // key held down, not just pressed this frame.
        if (P1ScrollUp() || (Joy1Up == 2 && Input.GetKey(P1ShiftKey)))
        {
            // Repeats are rate-limited through InputManager's P1LastVerticalScroll, which P1Down
            // also uses. Example: with verticalScrollDelay at 0.2 and a last scroll at 10.0, a
            // call at 10.15 returns false and one at 10.25 returns true and stores 10.25. Real
            // time is used, so the rate does not follow Time.timeScale.
            if (Time.realtimeSinceStartup > (InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay))
            {
                // Storing the time here uses up the repeat: as long as verticalScrollDelay is
                // positive, a second P1Up or P1Down call in the same frame gets false from this
                // path.
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P1Down()
    {
        if (Joy1Down == 1)
        {
            return true;
        }
        if (Input.GetKeyDown(P1AltDown))
        {
            return true;
        }
        // Mirrors P1Up with the down state and AltDown; because both directions share one
        // timestamp, switching direction while repeating still waits out the delay.
        if (P1ScrollDown() || (Joy1Down == 2 && Input.GetKey(P1ShiftKey)))
        {
            if (Time.realtimeSinceStartup > (InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay))
            {
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P1Left()
    {
        // Left and right report only the first frame of a push; unlike up and down, they have no
        // alternate key and no auto-repeat.
        if (Joy1Left == 1)
        {
            return true;
        }
        return false;
    }
    public virtual bool P1LeftHold()
    {
        // Reads the axis directly instead of the Update state, so it stays true every frame the
        // stick is held and does not depend on Update having run.
        if (Input.GetAxis(P1HorizontalAxis) < -0.9f)
        {
            return true;
        }
        return false;
    }
    public virtual bool P1Right()
    {
        if (Joy1Right == 1)
        {
            return true;
        }
        return false;
    }
    public virtual bool P1RightHold()
    {
        // Mirror of P1LeftHold for the positive side of the horizontal axis.
        if (Input.GetAxis(P1HorizontalAxis) > 0.9f)
        {
            return true;
        }
        return false;
    }
    public virtual bool P1A()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding A reports once.
        if (Input.GetKeyDown(P1AKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P1B()
    {
        if (Input.GetKeyDown(P1BKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P1Start()
    {
        if (Input.GetKeyDown(P1StartKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P1Shift()
    {
        // Single-press check; P1Up and P1Down use the held form of the same key for repeating.
        if (Input.GetKeyDown(P1ShiftKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P1Pause()
    {
        if (Input.GetKeyDown(P1PauseKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P1Any()
    {
        // Checks left, right, up, down, A, start, shift and pause in that order and stops at the
        // first true; because P1Up and P1Down can update the shared scroll timestamp, calling this
        // can use up a repeat that a later P1Up or P1Down call in the same frame would otherwise
        // get.
        return P1Left() || P1Right() || P1Up() || P1Down() || P1A() || P1Start() || P1Shift() || P1Pause();
    }
	
	// Player two movement is here
    public virtual bool P2ScrollUp()
    {
        // Like the player 1 versions, these return false here, which leaves player 2's repeat to
        // the held stick plus the shift key.
        return false;
    }
    public virtual bool P2ScrollDown()
    {
        return false;
    }
    public virtual bool P2Up()
    {
        // P2Up follows P1Up step for step, using player 2's state, AltUp key and shift key.
        if (Joy2Up == 1)
        {
            return true;
        }
        if (Input.GetKeyDown(P2AltUp))
        {
            return true;
        }
        if (P2ScrollUp() || (Joy2Up == 2 && Input.GetKey(P2ShiftKey)))
        {
            // Player 2 has its own timestamp, P2LastVerticalScroll, so the two players' repeat
            // timers do not interfere.
            if (Time.realtimeSinceStartup > (InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay))
            {
                InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P2Down()
    {
        if (Joy2Down == 1)
        {
            return true;
        }
        if (Input.GetKeyDown(P2AltDown))
        {
            return true;
        }
        if (P2ScrollDown() || (Joy2Down == 2 && Input.GetKey(P2ShiftKey)))
        {
            if (Time.realtimeSinceStartup > (InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay))
            {
                InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P2Left()
    {
        // Same first-frame-only rule as P1Left, driven by Joy2Left.
        if (Joy2Left == 1)
        {
            return true;
        }
        return false;
    }
    public virtual bool P2LeftHold()
    {
        // A direct axis read, so this is true every frame the player 2 stick is held left past
        // 0.9.
        if (Input.GetAxis(P2HorizontalAxis) < -0.9f)
        {
            return true;
        }
        return false;
    }
    public virtual bool P2Right()
    {
        if (Joy2Right == 1)
        {
            return true;
        }
        return false;
    }
    public virtual bool P2RightHold()
    {
        if (Input.GetAxis(P2HorizontalAxis) > 0.9f)
        {
            return true;
        }
        return false;
    }
    public virtual bool P2A()
    {
        if (Input.GetKeyDown(P2AKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P2B()
    {
        if (Input.GetKeyDown(P2BKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P2Start()
    {
        if (Input.GetKeyDown(P2StartKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P2Shift()
    {
        if (Input.GetKeyDown(P2ShiftKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P2Pause()
    {
        if (Input.GetKeyDown(P2PauseKey))
        {
            return true;
        }
        return false;
    }
    public virtual bool P2Any()
    {
        // Same order and short-circuiting as P1Any, with the same effect on the player 2 scroll
        // timestamp.
        return P2Left() || P2Right() || P2Up() || P2Down() || P2A() || P2Start() || P2Shift() || P2Pause();
    }
    #endregion
}
