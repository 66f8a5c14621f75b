/// <summary>
/// Decides per player whether the connected joystick looks like an Xbox 360 pad and caches that
/// answer until Initialize clears it. Other methods read input for this device: one scans key codes
/// and then a fixed set of joystick axes to return the first input used, and the scroll helpers
/// test shift axes against a 0.9 threshold.
/// </summary>
public class XBox360ControllerDevice 
	: ControllerInputDevice 
{
	private System.Collections.Generic.Dictionary<int, bool> bCachedActive;

	public XBox360ControllerDevice() { }

	public override void Initialize()
	{
		base.Initialize();
		// Clearing the cache makes IsActive read the controller names again on its next call for
		// each player.
		bCachedActive = null;
	}

	public override void InitButtonAndAxesMappings()
	{
		LoadMappingsFromFile();
		SaveMappingsToFile();
	}

	public override bool IsActive(int PlayerIndex)
	{
		if (bCachedActive == null)
		{
			bCachedActive = new System.Collections.Generic.Dictionary<int, bool>();
		}

		if (!bCachedActive.ContainsKey(PlayerIndex))
		{
			// False is stored first, so a name that does not match stays cached as inactive and
			// later calls skip the name check.
			bCachedActive.Add(PlayerIndex, false);

			string name = string.Empty;
			// When no name exists at PlayerIndex plus BumpPlayerOneIndex, name stays empty, and
			// the empty-name test below counts as a match. For example, player 0 with an offset of
			// 1 and only one listed name is reported active.
			if (ControllerNames.Count > PlayerIndex + BumpPlayerOneIndex)
			{
				name = ControllerNames[PlayerIndex + BumpPlayerOneIndex].ToUpper();
			}
			// Names are upper-cased first, so the listed names and the "MICROSOFT" and "XBOX"
			// substring checks ignore casing.
			if (name == "XBOX 360 WIRELESS RECEIVER" ||
				name == "CONTROLLER (AFTERGLOW GAMEPAD FOR XBOX 360)" ||
				name == "CONTROLLER (ROCK CANDY GAMEPAD FOR XBOX 360)" ||
				name == "CONTROLLER (XBOX 360 WIRELESS RECEIVER FOR WINDOWS)" ||
				name == "MICROSOFT X-BOX 360 PAD" ||
				name == "CONTROLLER (XBOX 360 FOR WINDOWS)" ||
				name == "CONTROLLER (XBOX360 GAMEPAD)" ||
				name == "XBOX 360 FOR WINDOWS (CONTROLLER)" ||
				name == string.Empty || name.Contains("MICROSOFT") || name.Contains("XBOX"))
			{
				UnityEngine.Debug.Log("Use the XBox360ControllerDevice for player " + PlayerIndex);
				bCachedActive[PlayerIndex] = true;
			}
		}

		return bCachedActive[PlayerIndex];
	}

	public override bool GetButtonPress(out UnityEngine.KeyCode ButtonPressed,
		out string AxisNameUsed)
	{
		// Scans every key code up to Joystick4Button19, returning the first one pressed this
		// frame.
		for (int i = 0; i <= (int)UnityEngine.KeyCode.Joystick4Button19; ++i)
		{
			// JoystickButton0 to JoystickButton19 are skipped so presses are reported only by the
			// joystick-numbered codes, never by the any-joystick range.
			if (i < (int)UnityEngine.KeyCode.JoystickButton0 || i > (int)UnityEngine.KeyCode.JoystickButton19)
			{
				if (UnityEngine.Input.GetKeyDown((UnityEngine.KeyCode)i))
				{
					ButtonPressed = (UnityEngine.KeyCode)i;
					AxisNameUsed = string.Empty;
					return true;
				}
			}
		}

		// Axes are checked only when no key went down this frame.
		System.Collections.Generic.List<string> AxesNames = 
			new System.Collections.Generic.List<string>();
		AxesNames.Add("Joy1 Axis 1");
		AxesNames.Add("Joy1 Axis 2");
		AxesNames.Add("Joy1 Axis 3");
		AxesNames.Add("Joy1 Axis 4");
		AxesNames.Add("Joy1 Axis 5");
		AxesNames.Add("Joy1 Axis 6");

		AxesNames.Add("Joy2 Axis 1");
		AxesNames.Add("Joy2 Axis 2");
		AxesNames.Add("Joy2 Axis 3");
		AxesNames.Add("Joy2 Axis 4");
		AxesNames.Add("Joy2 Axis 5");
		AxesNames.Add("Joy2 Axis 6");

		foreach (string axisName in AxesNames)
		{
			// A magnitude above 0.5 counts in either direction, and the first axis in list order
			// wins.
			if (UnityEngine.Mathf.Abs(
				UnityEngine.Input.GetAxis(axisName)) > 0.5f)
			{
				AxisNameUsed = axisName;
				ButtonPressed = UnityEngine.KeyCode.None;
				return true;
			}
		}

		ButtonPressed = UnityEngine.KeyCode.None;
		AxisNameUsed = string.Empty;
		return false;
	}

	#region Helper Methods

	public override bool P1ScrollUp()
	{
		return UnityEngine.Input.GetAxis(P1ShiftUpAxis) > 0.9f;
	}

	public override bool P1ScrollDown()
	{
		// Scrolling down needs the axis below -0.9, the mirror of the up test.
		return UnityEngine.Input.GetAxis(P1ShiftDownAxis) < -0.9f;
	}

	public override bool P2ScrollUp()
	{
		return UnityEngine.Input.GetAxis(P2ShiftUpAxis) > 0.9f;
	}

	public override bool P2ScrollDown()
	{
		return UnityEngine.Input.GetAxis(P2ShiftDownAxis) < -0.9f;
	}
	#endregion
}
