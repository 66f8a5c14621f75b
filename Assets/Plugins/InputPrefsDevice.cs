/*
 * Reads both players' input from named axes and buttons in Unity's Input Manager. Update turns
 * each axis direction crossing ±0.9 into a counter that is 0 when idle, 1 on the first frame past
 * the threshold and 2 while held, so the press queries fire once per push. The Hold queries read
 * the axes directly. Up and down also accept alt buttons, a scroll axis and repeats while shift is
 * held, all throttled by the scroll timestamps and delay on the InputManager singleton. Update has
 * to run once per frame, before the queries, for the counters to advance.
 */
using System;
using UnityEngine;

/// <summary>
/// This class interfaces with unity management system for controllers, rather than address specific controllers by index number or mac address the way the GenericControllerDevice does. 
/// </summary>
public class InputPrefsDevice : IInputDevice
{
    private Vector2 Joystick;

    /// <summary>
    /// Because this flag is static, it switches every instance off for both players at once, and
    /// IsActive ignores the player index.
    /// </summary>
    public static bool bIsActive = true;

    /// <summary>
    /// Press counters written by Update: 0 when the direction is not past 0.9, 1 on the frame it
    /// crosses, 2 while it stays past.
    /// </summary>
    private int Joy1Up = 0;
    private int Joy1Down = 0;
    private int Joy1Left = 0;
    private int Joy1Right = 0;
    private int Joy2Up = 0;
    private int Joy2Down = 0;
    private int Joy2Left = 0;
    private int Joy2Right = 0;

    /// <summary>
    /// Always reports connected, since no hardware is probed.
    /// </summary>
    public virtual bool bIsConnected()
    {
        return true;
    }
    /// <summary>
    /// Prepares the input device for receiving input.
    /// </summary>
    public virtual void Initialize()
    {
        // Zeroing the counters makes a direction already held at start count as a fresh press on
        // the first Update.
        Joy1Up = 0;
        Joy1Down = 0;
        Joy1Left = 0;
        Joy1Right = 0;
        Joy2Up = 0;
        Joy2Down = 0;
        Joy2Left = 0;
        Joy2Right = 0;
    }
    /// <summary>
    /// No bindings are stored here, so saving and resetting do nothing, every button reports its
    /// default and binding names are empty.
    /// </summary>
    public virtual void SaveMappingsToFile()
    {
    }
    public virtual bool DeviceBindingUsesDefault(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        return true;
    }

    public virtual string GetCurrentBinding(bool bPlayer1, InputDefines.ButtonMappingButtons Button)
    {
        return String.Empty;
    }
    public virtual void ResetBindingsToDefault()
    {
    }



    /// <summary>
    /// Updates the device with any new input, but also has to reset any ephemeral events (like button down) 
    /// </summary>
    public virtual void Update()
    {
        // Each check ORs the pad axis with its Key axis, so either source can hold the direction.
        // Example for Joy1Up with the axis at 0.95, 0.95 and then 0.2 over three frames: the
        // counter goes 1, 2, 0, and P1Up sees a press only on the first frame.
        if (Input.GetAxis("Joy1 Axis 2") > 0.9f || Input.GetAxis("Key Joy1 Axis 2") > 0.9f)
        {
            Joy1Up = Joy1Up == 0 ? 1 : 2;
        }
        else
            Joy1Up = 0;
        if (Input.GetAxis("Joy1 Axis 2") < -0.9f || Input.GetAxis("Key Joy1 Axis 2") < -0.9f)
        {
            Joy1Down = Joy1Down == 0 ? 1 : 2;
        }
        else
            Joy1Down = 0;
        if (Input.GetAxis("Joy1 Axis 1") > 0.9f || Input.GetAxis("Key Joy1 Axis 1") > 0.9f)
        {
            Joy1Right = Joy1Right == 0 ? 1 : 2;
        }
        else
            Joy1Right = 0;
        if (Input.GetAxis("Joy1 Axis 1") < -0.9f || Input.GetAxis("Key Joy1 Axis 1") < -0.9f)
        {
            Joy1Left = Joy1Left == 0 ? 1 : 2;
        }
        else
            Joy1Left = 0;

        // Player 2 repeats the same four checks on the Joy2 axes.
        if (Input.GetAxis("Joy2 Axis 2") > 0.9f || Input.GetAxis("Key Joy2 Axis 2") > 0.9f)
        {
            Joy2Up = Joy2Up == 0 ? 1 : 2;
        }
        else
            Joy2Up = 0;
        if (Input.GetAxis("Joy2 Axis 2") < -0.9f || Input.GetAxis("Key Joy2 Axis 2") < -0.9f)
        {
            Joy2Down = Joy2Down == 0 ? 1 : 2;
        }
        else
            Joy2Down = 0;
        if (Input.GetAxis("Joy2 Axis 1") > 0.9f || Input.GetAxis("Key Joy2 Axis 1") > 0.9f)
        {
            Joy2Right = Joy2Right == 0 ? 1 : 2;
        }
        else
            Joy2Right = 0;
        if (Input.GetAxis("Joy2 Axis 1") < -0.9f || Input.GetAxis("Key Joy2 Axis 1") < -0.9f)
        {
            Joy2Left = Joy2Left == 0 ? 1 : 2;
        }
        else
            Joy2Left = 0;
    }

    public virtual bool IsActive(int PlayerIndex)
    {
        return bIsActive;
    }

    /// <summary>
    /// Four routes are checked in order, and the first true one returns: a fresh press from the
    /// counter, the alt button going down, the scroll axis below -0.9, or the axis held up while P1
    /// Shift is held.
    /// </summary>
    public virtual bool P1Up() 
    {
        if (Joy1Up == 1)
            return true;

        //used if we have button mappings instead of axis
        if (Input.GetButtonDown("P1 Up Alt"))
            return true;

        // Negative scroll counts as up. Storing the accepted time makes a held scroll repeat once
        // per delay instead of every frame, and P1Down shares this timestamp.
        if (Input.GetAxis("P1 Scroll") < -0.9f)
        { 
            if (Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }

        // While P1 Shift is held, holding the axis up yields one step per delay on top of the
        // single press from the counter.
        if (Input.GetAxis("Joy1 Axis 2") > .9f || Input.GetAxis("Key Joy1 Axis 2") > .9f)
        {
            if (Input.GetButton("P1 Shift") && Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P1Down() 
    {
        if (Joy1Down == 1)
            return true;

        //used if we have button mappings instead of axis
        if (Input.GetButtonDown("P1 Down Alt"))
            return true;

        // Mirrors P1Up with the signs flipped: positive scroll and the axis below -0.9 move down.
        if (Input.GetAxis("P1 Scroll") > 0.9f)
        { 
            if (Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }

        if (Input.GetAxis("Joy1 Axis 2") < -.9f || Input.GetAxis("Key Joy1 Axis 2") < -.9f)
        {
            if (Input.GetButton("P1 Shift") && Time.realtimeSinceStartup > InputManager.GetInstance().P1LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Only the counter is used here, so left and right fire once per push; callers that want
    /// repeats use the Hold queries.
    /// </summary>
    public virtual bool P1Left()
    {
        if (Joy1Left == 1)
            return true;
        return false;
    }
    /// <summary>
    /// A level check with no edge detection or throttle: true on every frame the axis stays past
    /// -0.9.
    /// </summary>
    public virtual bool P1LeftHold() 
    {
        if (Input.GetAxis("Joy1 Axis 1") < -.9f || Input.GetAxis("Key Joy1 Axis 1") < -.9f)
            return true;
        else
            return false;
    }
    public virtual bool P1Right()
    {
        if (Joy1Right == 1)
            return true;
        return false;
    }
    public virtual bool P1RightHold()
    {
        if (Input.GetAxis("Joy1 Axis 1") > .9f || Input.GetAxis("Key Joy1 Axis 1") > .9f)
            return true;
        else
            return false;
    }
    /// <summary>
    /// GetButtonDown makes each button query true only on the frame the named button goes down.
    /// </summary>
    public virtual bool P1A() 
    { 
        if (Input.GetButtonDown("P1 A"))
            return true;
        return false;
    }
    public virtual bool P1B() 
    {
        if(Input.GetButtonDown("P1 B"))
            return true;
        return false;
    }
    public virtual bool P1Start() 
    { 
        if (Input.GetButtonDown("P1 Start"))
            return true;
        return false;
    }
    public virtual bool P1Shift() 
    {
        if (Input.GetButtonDown("P1 Shift"))
            return true;
        return false;
    }
    public virtual bool P1Pause() 
    { 
        if (Input.GetButtonDown("P1 Pause"))
            return true;
        return false;
    }
    /// <summary>
    /// B and the Hold queries are left out. Calling P1Up and P1Down here can store an accepted
    /// scroll step, which blocks a P1Up or P1Down call that follows within the delay.
    /// </summary>
    public virtual bool P1Any() 
    {
        return (P1Left() || P1Right() || P1Up() || P1Down() || P1A() || P1Start() || P1Shift() || P1Pause());
    }

    /// <summary>
    /// The player 2 copies use the Joy2 axes, the P2-prefixed input names and P2LastVerticalScroll,
    /// with the same routes and order as player 1.
    /// </summary>
    public virtual bool P2Up()
    {
        if (Joy2Up == 1)
            return true;

        //used if we have button mappings instead of axis
        if (Input.GetButtonDown("P2 Up Alt"))
            return true;

        if (Input.GetAxis("P2 Scroll") < -0.9f)
        {
            if (Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }

        if (Input.GetAxis("Joy2 Axis 2") > .9f || Input.GetAxis("Key Joy2 Axis 2") > .9f)
        {
            if (Input.GetButton("P2 Shift") && Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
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
            return true;

        //used if we have button mappings instead of axis
        if (Input.GetButtonDown("P2 Down Alt"))
            return true;

        if (Input.GetAxis("P2 Scroll") > 0.9f)
        {
            if (Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }

        if (Input.GetAxis("Joy2 Axis 2") < -.9f || Input.GetAxis("Key Joy2 Axis 2") < -.9f)
        {
            if (Input.GetButton("P2 Shift") && Time.realtimeSinceStartup > InputManager.GetInstance().P2LastVerticalScroll + InputManager.GetInstance().verticalScrollDelay)
            {
                InputManager.GetInstance().P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
        }
        return false;
    }
    public virtual bool P2Left()
    {
        if (Joy2Left == 1)
            return true;
        return false;
    }
    public virtual bool P2LeftHold() 
    {
        if (Input.GetAxis("Joy2 Axis 1") < -.9f || Input.GetAxis("Key Joy2 Axis 1") < -.9f)
            return true;
        else
            return false;
    }
    public virtual bool P2Right()
    {
        if (Joy2Right == 1)
            return true;
        return false;
    }
    public virtual bool P2RightHold()
    {
        if (Input.GetAxis("Joy2 Axis 1") > .9f || Input.GetAxis("Key Joy2 Axis 1") > .9f)
            return true;
        else
            return false;
    }
    public virtual bool P2A() 
    { 
        if (Input.GetButtonDown("P2 A"))
            return true;
        return false;
    }
    public virtual bool P2B() 
    { 
        if (Input.GetButtonDown("P2 B"))
            return true;
        return false;
    }
    public virtual bool P2Start() 
    { 
        if (Input.GetButtonDown("P2 Start"))
            return true;
        return false;
    }
    public virtual bool P2Shift() 
    { 
        if (Input.GetButtonDown("P2 Shift"))
            return true;
        return false;
    }
    public virtual bool P2Pause() 
    {
        if (Input.GetButtonDown("P2 Pause"))
            return true;
        return false;
    }
    /// <summary>
    /// As in P1Any, B and the Hold queries are left out, and the P2Up and P2Down calls can move the
    /// shared scroll timestamp.
    /// </summary>
    public virtual bool P2Any() 
    {
        return (P2Left() || P2Right() || P2Up() || P2Down() || P2A() || P2Start() || P2Shift() || P2Pause());
    }
}
