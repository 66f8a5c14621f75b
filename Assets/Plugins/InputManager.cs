/*
 * Merges several input devices into one two-player source of menu and game input, and tracks which
 * kind of device each player last used. GetInstance builds the single instance and runs
 * Initialize. Initialize keeps the keyboard-and-mouse and Xbox 360 controller types that report
 * connected, initializes them, and creates two slots per player list (index 0 for player 1, index
 * 1 for player 2). Each P1/P2 query polls the devices, records any that report the input, then
 * commits that to LastInputDeviceType. That value steers the binding calls and cursor locking.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Defines used by inputting classes. InputPrefs uses some of these, but other devices might use their own enums, so don't assume these are used in every situation.
/// </summary>
public class InputDefines
{
    /// <summary>
    /// Buttons available in the ButtonMapping screen, and set in the InputPrefs screen
    /// </summary>
    public enum ButtonMappingButtons
    { 
        Global_Up,
        Global_Down,
        Global_Left,
        Global_Right,
        /// <summary>
        /// Of the Controller_ entries, IsDefault checks only ShiftUp and ShiftDown, and only when
        /// the player's last device type is XBoxController; AltUp and AltDown are not part of that
        /// check.
        /// </summary>
        Controller_AltUp,
        Controller_AltDown,
        Global_A,
        Global_B,
        Global_Start,
        Global_Pause,
        Global_Shift,
        Controller_ShiftUp,
        Controller_ShiftDown,
    }
}

/// <summary>
/// A comprehensive input class that assembles all of our supported input devices and can return what combination of them all is being pressed. 
/// </summary>
public class InputManager : IInputDevice
{
    /// <summary>
    /// Singleton
    /// </summary>
    private static InputManager Inst = null;
    /// <summary>
    /// The first call creates and initializes the shared instance, and later calls return that same
    /// object. Through this path Initialize runs once, so each per-player list holds exactly two
    /// slots.
    /// </summary>
    public static InputManager GetInstance() 
    {
        if (Inst == null)
        {
            Inst = new InputManager();
            Inst.Initialize();
        }

        return Inst; 
    }
    /// <summary>
    /// How many devices are connected. Should always be at least 1
    /// </summary>
    private List<IInputDevice> ConnectedDeviceTypes = new List<IInputDevice>();
    /// <summary>
    /// This list keeps tracks of the last device that EITHER PLAYER touched
    /// </summary>
    private List<IInputDevice> LastEvent = new List<IInputDevice>();
    /// <summary>
    /// Used to set which input devices are seen as active
    /// </summary>
    private List<bool> MatchesInputPrefs = new List<bool>();
    /// <summary>
    /// SetLastInputDeviceType only ever assigns XBoxController, KeyboardAndMouse or TouchScreen.
    /// InputPrefs makes GetLastInputDevice return null, and TouchScreen is the fallback for a slot
    /// with no recognized device.
    /// </summary>
    public enum InputDeviceType
    { 
        InputPrefs,
        KeyboardAndMouse,
        XBoxController,
        TouchScreen,
    }
    /// <summary>
    /// Holds the device kind per player, index 0 for player 1 and 1 for player 2. Both start as
    /// KeyboardAndMouse in Initialize, and after that only SetLastInputDeviceType rewrites them.
    /// </summary>
    private List<InputDeviceType> LastInputDeviceType = new List<InputDeviceType>();
    /// <summary>
    /// Builds a throwaway instance of the type only to ask whether it reports connected; that
    /// instance is not kept.
    /// </summary>
    public bool DeviceIsConnected<InputType>() where InputType : IInputDevice, new()
    {
        InputType newDevice = new InputType();

        return newDevice.bIsConnected();
    }
    /// <summary>
    /// Adds a second, fresh instance rather than the probe instance, so the kept device gets no
    /// setup until Initialize calls its Initialize.
    /// </summary>
    public void AddDeviceTypeIfConnected<InputType>() where InputType : IInputDevice, new()
    {
        if (DeviceIsConnected<InputType>())
            ConnectedDeviceTypes.Add(new InputType());
    }
    /// <summary>
    /// List order is the polling order everywhere below: keyboard first, then the Xbox 360
    /// controller. When several devices report the same input in one query, the later one is
    /// recorded last and decides the player's device type. Clearing first means a repeat call
    /// replaces the device instances instead of adding duplicates.
    /// </summary>
    public void PopulateDevicesAndSetDefault()
    {
        ConnectedDeviceTypes.Clear();

        //Keyboard always goes first
        AddDeviceTypeIfConnected<KeyboardMouseInputDevice>();
        AddDeviceTypeIfConnected<XBox360ControllerDevice>();
    }

    /// <summary>
    /// Returns if at least one input device is connected
    /// </summary>
    public bool bIsConnected()
    {
        // Asks each kept device again instead of relying on the probe at startup; with an empty
        // list the result is false.
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.bIsConnected())
                return true;
        }

        return false;
    }
    /// <summary>
    /// Prepares the input device for receiving input.
    /// </summary>
    public void Initialize()
    {
        // The device list has to be filled before the loop below can initialize its entries.
        PopulateDevicesAndSetDefault();

        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            Device.Initialize();
        }

        // Appends one slot per player to each per-player list. Every per-player access below
        // indexes 0 or 1 and relies on these slots, and a second Initialize call would append more
        // slots rather than reset these.
        LastEvent.Add(null);
        LastEvent.Add(null);

        MatchesInputPrefs.Add(false);
        MatchesInputPrefs.Add(false);

        LastInputDeviceType.Add(InputDeviceType.KeyboardAndMouse);
        LastInputDeviceType.Add(InputDeviceType.KeyboardAndMouse);
    }
    /// <summary>
    /// Saves the bindings out to a file so they persist even when the program shuts down
    /// </summary>
    public virtual void SaveMappingsToFile()
    {
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            Device.SaveMappingsToFile();
        }
    }

    /// <summary>
    /// Not all platforms will have access to all input types (such as steam overlay), so we can suppress them here.
    /// </summary>
    public virtual bool AllowInput() 
    {        
        // While Steam is in use and its overlay is showing, every P1/P2 query returns false before
        // any device is polled.
        if (Steamworks.bUsingSteam)
            return !Steamworks.bOverlayIsVisible;
        
        return true;
    }
    /// <summary>
    /// Returns the button pressed and the associated unity button name, if any buttons are being pressed on any device
    /// </summary>
    public virtual bool GetButtonPress(out KeyCode ButtonPressed, out string AxisNameUsed)
    {
        // Returns on the first hit in list order, so the keyboard wins over a controller pressed
        // in the same frame. Only controller and keyboard-mouse types are asked; any other device
        // type is skipped.
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (typeof(ControllerInputDevice).IsAssignableFrom(Device.GetType()))
            {
                if (((ControllerInputDevice)Device).GetButtonPress(out ButtonPressed, out AxisNameUsed))
                {
                    return true;
                }
            }
            else if (typeof(KeyboardMouseInputDevice).IsAssignableFrom(Device.GetType()))
            {
                if (((KeyboardMouseInputDevice)Device).GetButtonPress(out ButtonPressed, out AxisNameUsed))
                {
                    return true;
                }
            }
        }

        // No device reported a press, so the outputs are cleared and callers can test for
        // KeyCode.None.
        ButtonPressed = KeyCode.None;
        AxisNameUsed = string.Empty;
        return false;
    }

    /// <summary>
    /// Sets the input mappings for the player on any connected input device. For keyboard, the KeyCode will be used, for controller devices, the key will be ignored and the Axis name must be set to correspond to a full device. We can also pass null as a KeyCode to cancel that input mapping. 
    /// </summary>
    public virtual bool SetDeviceBinding(bool bPlayer1, InputDefines.ButtonMappingButtons Button, KeyCode NewKey, string AxisName = "")
    {
        // Routes by the player's last device type. With XBoxController or InputPrefs, only
        // controller devices are asked, and with TouchScreen nobody is asked and the result is
        // false. With KeyboardAndMouse, the keyboard device is asked first, and a controller
        // device still passes the second test, so it is asked if the keyboard call returns false.
        // The first device that accepts the binding ends the loop.
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (GetLastInputDeviceType(bPlayer1 ? 0 : 1) == InputDeviceType.KeyboardAndMouse && typeof(KeyboardMouseInputDevice).IsAssignableFrom(Device.GetType()))
            {
                if (((KeyboardMouseInputDevice)Device).SetDeviceBinding(bPlayer1, Button, NewKey, AxisName))
                    return true;
            }
            else if (GetLastInputDeviceType(bPlayer1 ? 0 : 1) != InputDeviceType.TouchScreen && typeof(ControllerInputDevice).IsAssignableFrom(Device.GetType()))
            {
                if (((ControllerInputDevice)Device).SetDeviceBinding(bPlayer1, Button, NewKey, AxisName))
                    return true;
            }
        }

        return false;
    }
    private IInputDevice GetLastInputDevice(bool bPlayer1)
    {
        int PlayerIndex = bPlayer1 ? 0 : 1;

        // Returns null before Initialize has created the two slots and for InputPrefs. TouchScreen
        // matches neither branch below, so it also ends in null.
        if (LastInputDeviceType.Count <= 1 || LastInputDeviceType[PlayerIndex] == InputDeviceType.InputPrefs)
            return null;

        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            // The first device assignable to the type that matches the player's slot is returned.
            if (LastInputDeviceType[PlayerIndex] == InputDeviceType.XBoxController && typeof(ControllerInputDevice).IsAssignableFrom(Device.GetType()))
            {
                return Device;
            }
            if (LastInputDeviceType[PlayerIndex] == InputDeviceType.KeyboardAndMouse && typeof(KeyboardMouseInputDevice).IsAssignableFrom(Device.GetType()))
            {
                return Device;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns if a device (that we last touched during the binding process) uses the default bindings
    /// </summary>
    public virtual bool DeviceBindingUsesDefault(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        // When no device can be resolved, the binding counts as default.
        IInputDevice Device = GetLastInputDevice(bPlayer1);

        if (Device != null)
            return Device.DeviceBindingUsesDefault(bPlayer1, Button);

        return true;
    }
    public virtual string GetCurrentBinding(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        IInputDevice Device = GetLastInputDevice(bPlayer1);

        if (Device != null)
            return Device.GetCurrentBinding(bPlayer1, Button);

        return String.Empty;
    }
    /// <summary>
    /// Resets all bindings on all devices back to default
    /// </summary>
    public virtual void ResetBindingsToDefault()
    {
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            Device.ResetBindingsToDefault();
        }
    }


    /// <summary>
    /// Returns if the current bindings (on the last device we touched) are set to default
    /// </summary>
    public virtual bool IsDefault(bool bPlayer1)
    {
        // Checks nine shared buttons on the player's last device, then ShiftDown and ShiftUp only
        // for XBoxController. When no device resolves, every check returns true, so the result is
        // true.
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_A))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_B))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Up))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Down))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Left))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Right))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Pause))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Start))
            return false;
        if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Global_Shift))
            return false;

        if (GetLastInputDeviceType(bPlayer1 ? 0 : 1) == InputDeviceType.XBoxController)
        {
            if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Controller_ShiftDown))
                return false;
            if (!DeviceBindingUsesDefault(bPlayer1, InputDefines.ButtonMappingButtons.Controller_ShiftUp))
                return false;
        }

        return true;
    }

    /// <summary>
    /// When true, will ignore any click events for this frame
    /// </summary>
    public virtual void IgnoreClicks(bool bIgnore)
    {
        bIgnoreClicks = bIgnore;
    }
    /// <summary>
    /// A shared throttle for repeated vertical steps, read and written by InputPrefsDevice. Each
    /// field holds the Time.realtimeSinceStartup of that player's last accepted step, and a new
    /// step is accepted only once more than verticalScrollDelay seconds have passed. Example: with
    /// a last step at 4.00 and a delay of 0.1, a scroll at 4.05 is refused, while one at 4.11 is
    /// accepted and stores 4.11.
    /// </summary>
    public float P1LastVerticalScroll = 0.0f;
    public float P2LastVerticalScroll = 0.0f;
    public float verticalScrollDelay = 0.1f;
    /// <summary>
    /// Read by Update: while true, left clicks and mouse movement are not checked. IgnoreClicks is
    /// the only method here that writes it.
    /// </summary>
    public bool bIgnoreClicks = false;

    /// <summary>
    /// This will ask all devices to update per frame. This needs to be called from Unity's update thread.
    /// </summary>
    public void Update()
    {
        // Every device refreshes before any mouse handling, and device order matches the polling
        // order of the queries.
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            Device.Update();

            if (!bIgnoreClicks && typeof(KeyboardMouseInputDevice).IsAssignableFrom(Device.GetType()))
            {
                KeyboardMouseInputDevice KeyDevice = (KeyboardMouseInputDevice)Device;
                
                // Recording and then committing straight away makes a left click switch player 1
                // to KeyboardAndMouse at once, without waiting for a P1 query.
                if (Input.GetMouseButtonDown(0))
                {
                    RegisterLastEvent(0, KeyDevice);
                    RegisterLastEvent(0, null);
                }

                // Any mouse motion releases the cursor lock that SetLastInputDeviceType applies
                // when a controller becomes the player's device.
                if (Input.GetAxis("Mouse X") != 0.0f || Input.GetAxis("Mouse Y") != 0.0f)
                {
                    Screen.lockCursor = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns if the last device pressed overwrote the last-device-pressed container, and thus, changed the input method being displayed in menus
    /// </summary>
    private bool RegisterLastEvent(int PlayerIndex, IInputDevice LastEventDevice)
    {
        // Works in two phases. A non-null device is only recorded; a later null call commits. The
        // commit returns true only if a device was recorded since the previous commit, because the
        // commit clears LastEvent through ResetLastInputDeviceType.
        if (LastEventDevice != null)
        {
            LastEvent[PlayerIndex] = LastEventDevice;
        }
        if (LastEventDevice == null)
        {
            IInputDevice ExistingDevice = LastEvent[PlayerIndex];

            if (ExistingDevice != null)
            {
                SetLastInputDeviceType(PlayerIndex);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Clears the slot's pending device and flag and falls back to TouchScreen. Callers that know
    /// the device type overwrite it right after.
    /// </summary>
    private void ResetLastInputDeviceType(int PlayerIndex)
    {
        MatchesInputPrefs[PlayerIndex] = false;
        LastEvent[PlayerIndex] = null;
        LastInputDeviceType[PlayerIndex] = InputDeviceType.TouchScreen;
    }
    /// <summary>
    /// There is no bounds check: only 0 and 1 are valid, and only after Initialize.
    /// </summary>
    public InputDeviceType GetLastInputDeviceType(int PlayerIndex)
    {
        return LastInputDeviceType[PlayerIndex];
    }
    /// <summary>
    /// XBox360ControllerDevice is tested before KeyboardMouseInputDevice. A controller locks the
    /// cursor and the keyboard unlocks it; any other recorded type, or no device, falls back to
    /// TouchScreen.
    /// </summary>
    private void SetLastInputDeviceType(int PlayerIndex)
    {
        if (LastEvent[PlayerIndex] != null)
        {
            if (typeof(XBox360ControllerDevice).IsAssignableFrom(LastEvent[PlayerIndex].GetType()))
            {
                ResetLastInputDeviceType(PlayerIndex);
                LastInputDeviceType[PlayerIndex] = InputDeviceType.XBoxController;
                Screen.lockCursor = true;
                return;
            }
            if (typeof(KeyboardMouseInputDevice).IsAssignableFrom(LastEvent[PlayerIndex].GetType()))
            {
                ResetLastInputDeviceType(PlayerIndex);
                LastInputDeviceType[PlayerIndex] = InputDeviceType.KeyboardAndMouse;
                Screen.lockCursor = false;
                return;
            }
        }

        ResetLastInputDeviceType(PlayerIndex);
        LastInputDeviceType[PlayerIndex] = InputDeviceType.TouchScreen;
    }


    /// <summary>
    /// Always true for any index, so the manager never filters players itself; filtering happens
    /// through each device's own IsActive inside the queries.
    /// </summary>
    public bool IsActive(int PlayerIndex)
    {
        return true;
    }

    /// <summary>
    /// Every P1/P2 query below follows this pattern. All active devices are polled, even after one
    /// has reported, so each still runs its own side effects. Each hit is recorded, and the commit
    /// decides the return value. Example: the keyboard and the controller both report Up. The
    /// controller is recorded last, player 1 becomes XBoxController, the cursor locks, and the
    /// query returns true.
    /// </summary>
    public bool P1Up() 
    {
        if (AllowInput() == false)
            return false;

        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Up())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Down() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Down())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Left() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Left())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    /// <summary>
    /// Hold queries go through the same commit, so holding a direction keeps marking that device as
    /// the player's device on every call.
    /// </summary>
    public bool P1LeftHold() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1LeftHold())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Right() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Right())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1RightHold() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1RightHold())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1A() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1A())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1B() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1B())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Start() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Start())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Shift() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Shift())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    public bool P1Pause() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Pause())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    /// <summary>
    /// Delegates to each device's own P1Any rather than combining this class's P1 methods, so each
    /// device decides which inputs count.
    /// </summary>
    public bool P1Any() 
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(0))
            {
                if (Device.P1Any())
                {
                    RegisterLastEvent(0, Device);
                }
            }
        }
        return RegisterLastEvent(0, null);
    }
    /// <summary>
    /// The player 2 copies filter with IsActive(1) and commit to slot 1, so player 2's device type
    /// changes independently of player 1's.
    /// </summary>
    public bool P2Up()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Up())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Down()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Down())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Left()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Left())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2LeftHold()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2LeftHold())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Right()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Right())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2RightHold()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2RightHold())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2A()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2A())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2B()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2B())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Start()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Start())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Shift()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Shift())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    public bool P2Pause()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Pause())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }
        return RegisterLastEvent(1, null);
    }
    /// <summary>
    /// As with P1Any, each device decides what counts for player 2.
    /// </summary>
    public bool P2Any()
    {
        if (AllowInput() == false)
            return false;
        foreach (IInputDevice Device in ConnectedDeviceTypes)
        {
            if (Device.IsActive(1))
            {
                if (Device.P2Any())
                {
                    RegisterLastEvent(1, Device);
                }
            }
        }

        return RegisterLastEvent(1, null);
    }
}
