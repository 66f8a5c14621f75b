using UnityEngine;

/// <summary>
/// Static input facade for two players. Update must run once per frame, in one active instance, for
/// the edge-triggered direction properties to work; with no instance they stay false, with two the
/// states advance twice per frame and a fresh tap reads as held.
/// </summary>
public class MyInput : MonoBehaviour
{
	/// <summary>
	/// Minimum seconds between auto-repeat hits of the Hold properties, shared by both players. At
	/// 0.1, holding scroll yields about ten hits per second regardless of frame rate.
	/// </summary>
	public static float verticalScrollDelay = 0.1f;
	/// <summary>
	/// Last real time a P1 up/down Hold fired. Up and down share it, so a hit in one direction also
	/// delays the other.
	/// </summary>
	public static float P1LastVerticalScroll = 0.0f;
	public static float P2LastVerticalScroll = 0.0f;
	
	private static int iCadeStillUp = 0;
	private static int iCadeStillDown = 0;
	private static int iCadeStillLeft = 0;
	private static int iCadeStillRight = 0;
	private static int iCadeStillA = 0;
	private static int iCadeStillC = 0;
	private static int iCadeStillH = 0;
	private static int iCadeStillF = 0;
	
	
	private static Vector2 Joystick;

    private static int Joy1Up = 0;
    private static int Joy1Down = 0;
    private static int Joy1Left = 0;
    private static int Joy1Right = 0;
    private static int Joy2Up = 0;
    private static int Joy2Down = 0;
    private static int Joy2Left = 0;
    private static int Joy2Right = 0;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Each direction is a three-state counter: 0 = not pushed, 1 = first frame past the 0.9
        // threshold, 2 = still held. Only state 1 reports a tap, so a held stick fires once. Axis
        // values between -0.9 and 0.9 reset to 0.
        if( Input.GetAxis("Joy1 Axis 2") > 0.9f)
        { 
            if(Joy1Up == 0)
            {
                Joy1Up =1;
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

        if (Input.GetAxis("Joy1 Axis 2") < -0.9f)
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


        if (Input.GetAxis("Joy1 Axis 1") > 0.9f)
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

            

        if (Input.GetAxis("Joy1 Axis 1") < -0.9f)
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


        if (Input.GetAxis("Joy2 Axis 2") > 0.9f)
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

        if (Input.GetAxis("Joy2 Axis 2") < -0.9f)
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


        if (Input.GetAxis("Joy2 Axis 1") > 0.9f)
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



        if (Input.GetAxis("Joy2 Axis 1") < -0.9f)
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

	// the standard joystick controls return true only on the frame the joystick first reaches the edge
	public static bool P1Up { get { if (Joy1Up == 1) { return true; } return false; } }
	
	// these ones are additional dpad controls for just returning true when someone taps a direction
	public static bool P1UpAlt { get { if (Input.GetButtonDown("P1 Up Alt")) { return true; } return false; } }

	// these ones are additional dpad controls for just returning true when someone taps a direction, but they will auto-repeat every 0.1 seconds if you hold it down
	public static bool P1UpHold
	{
		get
		{
			// Reading this property consumes the repeat slot: the timestamp is updated on a hit,
			// so a second read in the same frame returns false. Read it once per frame and keep
			// the result.
			if (Input.GetAxis("P1 Scroll") < -0.9f && Time.realtimeSinceStartup > (P1LastVerticalScroll + verticalScrollDelay))
			{
				P1LastVerticalScroll = Time.realtimeSinceStartup;
				return true;
			}
            // Stick up only scrolls while Shift is held; without Shift the stick gives single taps
            // via P1Up. Stick up is positive on Axis 2, whereas the scroll axis uses negative for
            // up.
            if (Input.GetAxis("Joy1 Axis 2") > 0.9f && Input.GetButton("P1 Shift") && Time.realtimeSinceStartup > (P1LastVerticalScroll + verticalScrollDelay))
            {
                P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
			return false;
		}	
	}

	// the standard joystick controls return true only on the frame the joystick first reaches the edge
	public static bool P1Down { get { if (Joy1Down == 1) { return true; } return false; } }
	
	// these ones are additional dpad controls for just returning true when someone taps a direction
	public static bool P1DownAlt { get { if (Input.GetButtonDown("P1 Down Alt")) { return true; } return false; } }

	// these ones are additional dpad controls for just returning true when someone taps a direction, but they will auto-repeat every 0.1 seconds if you hold it down
	public static bool P1DownHold
	{ 
		get
		{
			// Positive scroll axis means down here, the reverse of the stick axis sign on line
			// 220.
			if (Input.GetAxis("P1 Scroll") > 0.9f && Time.realtimeSinceStartup > (P1LastVerticalScroll + verticalScrollDelay))
			{
				P1LastVerticalScroll = Time.realtimeSinceStartup;
				return true;
			}
            if (Input.GetAxis("Joy1 Axis 2") < -0.9f && Input.GetButton("P1 Shift") && Time.realtimeSinceStartup > (P1LastVerticalScroll + verticalScrollDelay))
            {
                P1LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
			return false;
		}	
	}

    // the standard joystick controls return true only on the frame the joystick first reaches the edge
    public static bool P1Left { get { if (Joy1Left == 1) { return true; } return false; } }

    // the standard joystick controlls always return true if the joystick is currently contacting the edge of the screen
    public static bool P1LeftHold { get { if (Input.GetAxis("Joy1 Axis 1") < -0.9f) { return true; } return false; } }

    // the standard joystick controls return true only on the frame the joystick first reaches the edge
    public static bool P1Right { get { if (Joy1Right == 1) { return true; } return false; } }

    // the standard joystick controlls always return true if the joystick is currently contacting the edge of the screen
    public static bool P1RightHold { get { if (Input.GetAxis("Joy1 Axis 1") > 0.9f) { return true; } return false; } }

    public static bool P1A
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P1 A"))
            {
                return true;
            }
			return false;
		} 	
	}

	public static bool P1B
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P1 B")) 
			{ 
				return true; 
			}
			return false;
		} 	
	}
	
	public static bool P1Start
	{
		get
		{
			if (Input.GetButtonDown("P1 Start"))
			{
				return true;
			}
			return false;
		}
	}
	
	public static bool P1Shift 
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P1 Shift")) 
			{ 
				return true; 
			}
			return false;
		} 	
	}

	/// <summary>
	/// Each term is a single-frame event, so this is true only on a frame where something was newly
	/// pressed; B is not included.
	/// </summary>
	public static bool P1Any
	{
		get
		{
			return P1Left || P1Right || P1Up || P1Down || P1A || P1Start || P1Shift;
		}
	}

	/// <summary>
	/// Same single-frame tap rule as P1Up, driven by the Joy2 states from Update.
	/// </summary>
	public static bool P2Up { get { if (Joy2Up == 1) { return true; } return false; } }

	public static bool P2Down { get { if (Joy2Down == 1) { return true; } return false; } }

	// these ones are additional dpad controls for just returning true when someone taps a direction
	public static bool P2UpAlt { get { if (Input.GetButtonDown("P2 Up Alt")) { return true; } return false; } }

	// these ones are additional dpad controls for just returning true when someone taps a direction, but they will auto-repeat every 0.1 seconds if you hold it down
	public static bool P2UpHold
	{
		get
		{
			if (Input.GetAxis("P2 Scroll") < -0.9f && Time.realtimeSinceStartup > (P2LastVerticalScroll + verticalScrollDelay))
			{
				P2LastVerticalScroll = Time.realtimeSinceStartup;
				return true;
			}
            // Shares P2LastVerticalScroll with the scroll axis branch above, so mixing both inputs
            // still respects one delay.
            if (Input.GetAxis("Joy2 Axis 2") > 0.9f && Input.GetButton("P2 Shift") && Time.realtimeSinceStartup > (P2LastVerticalScroll + verticalScrollDelay))
            {
                P2LastVerticalScroll = Time.realtimeSinceStartup;
                return true;
            }
			return false;
		}	
	}

	// these ones are additional dpad controls for just returning true when someone taps a direction
	public static bool P2DownAlt { get { if (Input.GetButtonDown("P2 Down Alt")) { return true; } return false; } }

    /// <summary>
    /// Mirrors P1DownHold for player 2: positive scroll axis or Shift plus stick down, rate-limited
    /// by the shared P2 timestamp, which a hit updates.
    /// </summary>
    public static bool P2DownHold{get{if (Input.GetAxis("P2 Scroll") > 0.9f && Time.realtimeSinceStartup > (P2LastVerticalScroll + verticalScrollDelay)){P2LastVerticalScroll = Time.realtimeSinceStartup;return true;}if (Input.GetAxis("Joy2 Axis 2") < -0.9f && Input.GetButton("P2 Shift") && Time.realtimeSinceStartup > (P2LastVerticalScroll + verticalScrollDelay)){ P2LastVerticalScroll = Time.realtimeSinceStartup;Debug.Log("P2Down"); return true;}return false;}}

    public static bool P2Left { get { if (Joy2Left == 1) { return true; } return false; } }

    public static bool P2LeftHold { get { if (Input.GetAxis("Joy2 Axis 1") < -0.9f) { return true; } return false; } }

    public static bool P2Right { get { if (Joy2Right == 1) { return true; } return false; } }

    public static bool P2RightHold { get { if (Input.GetAxis("Joy2 Axis 1") > 0.9f) { return true; } return false; } }


    public static bool P2A
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P2 A")) 
			{ 
				return true; 
			}
			return false;
		} 	
	}
	
	public static bool P2B
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P2 B")) 
			{ 
				return true; 
			}
			return false;
		} 	
	}
	
	public static bool P2Start
	{
		get
		{
			if (Input.GetButtonDown("P2 Start"))
			{
				return true;
			}
			return false;
		}
	}
	
	public static bool P2Shift 
	{ 
		get 
		{ 
			if (Input.GetButtonDown("P2 Shift"))
			{ 
				return true; 
			}
			return false;
		} 	
	}

	public static bool P2Any
	{
		get
		{
			// Mirrors P1Any; B is left out here too.
			return P2Left || P2Right || P2Up || P2Down || P2A || P2Start || P2Shift;
		}
	}
	
}
