/*
 * Drives the options screen. On enable it flags a one-time sync that copies GameManager settings
 * into the radio buttons, toggle and sliders on the next Update. After that, Update writes button
 * size and drag sensitivity back every frame, and Done commits the volumes and iCade mode and
 * saves. A resolution change goes through ApplyDelay, which opens a confirmation popup that Update
 * counts down and reverts after 16 seconds unless Keep is pressed; Keep marks the change so Done
 * loads the ResolutionLoad scene. The controls popup lists each player's bindings via
 * OpenControls, and the Remap coroutines capture a new key or axis, store it in InputManager and
 * redraw the list.
 */
using System.Collections;
using UnityEngine;

public class Options : MonoBehaviour
{
	public GameObject leftSideMobile;

	public GameObject leftSidePC;

	public GameObject rightSide;

	public UIRadioBtn moveDrag;

	public UIRadioBtn moveButtons;

	public UIRadioBtn moveCorners;

	public UIRadioBtn selectDrag;

	public UIRadioBtn selectButton;

	public UIStateToggleBtn iCade;

	public UISlider sensitivity;

	public UISlider buttonSize;

	public UISlider music;

	public UISlider SFX;

	public GameObject blockMove;

	public GameObject blockSelect;

	public GameObject blockSensitivity;

	public GameObject blockButtonSize;

	public GameObject button;

	public AudioSource musicSource;

	public AudioSource sfxSource;

	public Title title;

	public GameObject iCadeButtons;

	public GameObject mouseText;

	public GameObject rateButton;

	public SpriteText resolutionText;

	/// <summary>
	/// resIndex is the resolution shown in the picker, curResIndex the one last applied, and
	/// lastResIndex the one a revert returns to.
	/// </summary>
	public int resIndex;

	public int curResIndex;

	public int lastResIndex;

	public bool lastFullScreen;

	public UIStateToggleBtn fullscreenButton;

	public UIButton applyButton;

	public GameObject resPopup;

	public SpriteText resCountdownText;

	/// <summary>
	/// Real time at which the last resolution was applied; the confirmation popup counts down 16
	/// seconds from it.
	/// </summary>
	private float startResChange;

	/// <summary>
	/// Set by Keep; it makes Done load the ResolutionLoad scene instead of returning to the title
	/// screen.
	/// </summary>
	private bool changedRes;

	private Vector3 buttonStartPos;

	public GameObject controlsPopup;

	/// <summary>
	/// PressedButton and AxisNameUsed are filled by InputManager.GetButtonPress while a Remap
	/// coroutine waits; a non-empty axis name takes precedence over the key for the label.
	/// </summary>
	private KeyCode PressedButton;

	private string AxisNameUsed;

	private bool bKeyboard;

	public SpriteText P1Keyboard;

	public SpriteText P1Up;

	public SpriteText P1Down;

	public SpriteText P1Left;

	public SpriteText P1Right;

	public SpriteText P1Jump;

	public SpriteText P1Quick;

	public SpriteText P1Dash;

	public SpriteText P1QuickUp;

	public SpriteText P1QuickDown;

	public SpriteText P1Start;

	public SpriteText P2Keyboard;

	public SpriteText P2Up;

	public SpriteText P2Down;

	public SpriteText P2Left;

	public SpriteText P2Right;

	public SpriteText P2Jump;

	public SpriteText P2Quick;

	public SpriteText P2Dash;

	public SpriteText P2QuickUp;

	public SpriteText P2QuickDown;

	public SpriteText P2Start;

	public SpriteText P2PressAnyText;

	/// <summary>
	/// Set by OnEnable so that the next Update pulls the current settings into the widgets once.
	/// </summary>
	private bool lateEnable;

	/// <summary>
	/// Becomes true the first time player two presses anything while the controls popup is open;
	/// until then the P2 rows stay hidden behind the press-any prompt. Nothing in this class clears
	/// it.
	/// </summary>
	private bool bP2PressedAny;

	/// <summary>
	/// Device types seen on the previous frame; Update compares against them to detect a switch
	/// between keyboard and controller.
	/// </summary>
	private InputManager.InputDeviceType P1LastType = InputManager.InputDeviceType.KeyboardAndMouse;

	private InputManager.InputDeviceType P2LastType = InputManager.InputDeviceType.KeyboardAndMouse;

	private void OnEnable()
	{
		lateEnable = true;
		iCadeButtons.SetActive(false);
		// iCade controls are off while the screen is open; the next Update sets the toggle from
		// GameManager's value, and Done turns them back on from it.
		iCadeManager.UseiCadeControls(false);
	}

	/// <summary>
	/// Waits one frame, then sets the fullscreen toggle from the real screen state and disables
	/// Apply. State 0 means fullscreen, matching ApplyDelay.
	/// </summary>
	public IEnumerator FuckEZGUI()
	{
		yield return null;
		fullscreenButton.SetToggleState((!Screen.fullScreen) ? 1 : 0);
		applyButton.collider.enabled = false;
	}

	public void MoveDrag()
	{
		GameManager.Inst.MoveMode = eMoveType.Drag;
		// Button size only applies to the Buttons move mode, so the other modes cover its slider.
		blockButtonSize.SetActive(true);
	}

	public void MoveButtons()
	{
		GameManager.Inst.MoveMode = eMoveType.Buttons;
		// Unblocks the slider only while iCade is off (state 1); with iCade on, SetICade keeps
		// every touch option blocked.
		if (iCade.StateNum == 1)
		{
			blockButtonSize.SetActive(false);
		}
	}

	public void MoveCorners()
	{
		GameManager.Inst.MoveMode = eMoveType.Corners;
		blockButtonSize.SetActive(true);
	}

	public void SelectDrag()
	{
		GameManager.Inst.PreciseHatSelection = false;
		// Sensitivity only applies to drag selection, and it is unblocked only while iCade is off
		// (state 1).
		if (iCade.StateNum == 1)
		{
			blockSensitivity.SetActive(false);
		}
	}

	public void SelectPrecise()
	{
		GameManager.Inst.PreciseHatSelection = true;
		blockSensitivity.SetActive(true);
	}

	public void SetICade()
	{
		// Toggle state 0 means iCade is on, so all touch settings are covered. In state 1, move
		// and select are open, while button size and sensitivity open only if their mode is
		// selected; for example, Corners move mode keeps button size blocked.
		if (iCade.StateNum == 0)
		{
			blockMove.SetActive(true);
			blockButtonSize.SetActive(true);
			blockSelect.SetActive(true);
			blockSensitivity.SetActive(true);
		}
		else
		{
			blockMove.SetActive(false);
			blockButtonSize.SetActive(!moveButtons.Value);
			blockSelect.SetActive(false);
			blockSensitivity.SetActive(!selectDrag.Value);
		}
		GameManager.Inst.iCade = iCade.StateNum == 0;
	}

	private void Update()
	{
		if (lateEnable)
		{
			lateEnable = false;
			// The one-time sync must run before the write-backs below, or the sliders' own values
			// would overwrite the saved settings on the first frame.
			moveDrag.Value = GameManager.Inst.MoveMode == eMoveType.Drag;
			moveButtons.Value = GameManager.Inst.MoveMode == eMoveType.Buttons;
			moveCorners.Value = GameManager.Inst.MoveMode == eMoveType.Corners;
			selectDrag.Value = !GameManager.Inst.PreciseHatSelection;
			music.Value = GameManager.Inst.MusicVolume;
			SFX.Value = GameManager.Inst.SFXVolume;
			// Inverse of the mapping below: a ButtonSize of 1.0 gives a slider value of (1.0 -
			// 0.5) / 2.5 = 0.2.
			buttonSize.Value = (GameManager.Inst.ButtonSize - 0.5f) / 2.5f;
			// Inverse of the sensitivity mapping below: a DragSensitivity of 60 gives (100 - 60) /
			// 80 = 0.5.
			sensitivity.Value = (100f - GameManager.Inst.DragSensitivity) / 80f;
			// GameManager.iCade true becomes state 0; SetICade then applies the matching blocks.
			iCade.SetToggleState((!GameManager.Inst.iCade) ? 1 : 0);
			Debug.Log("gm: " + GameManager.Inst.iCade + " state: " + iCade.StateNum);
			SetICade();
		}
		// Slider 0..1 maps to ButtonSize 0.5..3.0. It is written every frame, so changes take
		// effect live.
		GameManager.Inst.ButtonSize = 0.5f + 2.5f * buttonSize.Value;
		// Volumes are previewed at half the slider value (a full slider gives 0.5), but they are
		// only stored in GameManager by Done.
		musicSource.volume = music.Value / 2f;
		sfxSource.volume = SFX.Value / 2f;
		// Slider 0..1 maps to DragSensitivity 100..20, so moving the slider right lowers the
		// stored number; 0.5 gives 60.
		GameManager.Inst.DragSensitivity = 100f - sensitivity.Value * 80f;
		if (resPopup.activeSelf)
		{
			// Once 16 real seconds have passed since applying, the resolution reverts
			// automatically. Otherwise the label floors the remaining time, so 15.7 seconds left
			// shows 15.
			if (startResChange + 16f < Time.realtimeSinceStartup)
			{
				Revert();
			}
			else
			{
				resCountdownText.Text = "Screen settings will revert in " + Mathf.Floor(startResChange + 16f - Time.realtimeSinceStartup) + " seconds";
			}
		}
		// InputManager ignores clicks while the controls popup is shown.
		InputManager.GetInstance().IgnoreClicks(controlsPopup.activeInHierarchy);
		if (controlsPopup.activeInHierarchy && InputManager.GetInstance().P2Any())
		{
			bP2PressedAny = true;
		}
		// Refreshes the bindings list when either player's last device type changes, or when
		// player two has pressed something while the P2 rows are still hidden. The previous types
		// are updated every frame, even with the popup closed, so opening the popup does not
		// trigger this by itself.
		InputManager.InputDeviceType lastInputDeviceType = InputManager.GetInstance().GetLastInputDeviceType(0);
		InputManager.InputDeviceType lastInputDeviceType2 = InputManager.GetInstance().GetLastInputDeviceType(1);
		if (controlsPopup.activeInHierarchy && (lastInputDeviceType != P1LastType || lastInputDeviceType2 != P2LastType || (bP2PressedAny && !P2Up.gameObject.activeInHierarchy)))
		{
			OpenControls();
		}
		P1LastType = lastInputDeviceType;
		P2LastType = lastInputDeviceType2;
	}

	public void Done()
	{
		// Volumes are committed here; button size and sensitivity were already written by Update.
		GameManager.Inst.MusicVolume = music.Value;
		GameManager.Inst.SFXVolume = SFX.Value;
		// Restores the iCade controls that OnEnable switched off, using the choice made on this
		// screen.
		iCadeManager.UseiCadeControls(GameManager.Inst.iCade);
		GameManager.Inst.SaveSettings();
		// A kept resolution change routes through the ResolutionLoad scene instead of the title
		// screen, and the flag is cleared first.
		if (changedRes)
		{
			changedRes = false;
			Application.LoadLevel("ResolutionLoad");
		}
		else
		{
			title.TitleScreen();
		}
	}

	public void NextRes()
	{
		resIndex++;
		// Wraps around the resolution list: with 5 entries, index 4 goes to 0, and PrevRes takes 0
		// to 4.
		if (resIndex >= Screen.resolutions.Length)
		{
			resIndex = 0;
		}
		UpdateResOptions();
	}

	public void PrevRes()
	{
		resIndex--;
		if (resIndex < 0)
		{
			resIndex = Screen.resolutions.Length - 1;
		}
		UpdateResOptions();
	}

	public void UpdateResOptions()
	{
		resolutionText.Text = Screen.resolutions[resIndex].width + " x " + Screen.resolutions[resIndex].height;
		// Apply is enabled when the picked resolution differs from the applied one, or when the
		// fullscreen toggle disagrees with the screen (state 0 wants fullscreen, state 1
		// windowed). Otherwise it is disabled and dimmed to half white.
		if (curResIndex != resIndex || (fullscreenButton.StateNum == 0 && !Screen.fullScreen) || (fullscreenButton.StateNum == 1 && Screen.fullScreen))
		{
			applyButton.collider.enabled = true;
			applyButton.Color = Color.white;
		}
		else
		{
			applyButton.collider.enabled = false;
			applyButton.Color = Color.white * 0.5f;
		}
	}

	public void ApplyRes()
	{
		StartCoroutine(ApplyDelay());
	}

	public IEnumerator ApplyDelay()
	{
		// Records the choice as applied before switching; state 0 of the fullscreen toggle means
		// fullscreen.
		curResIndex = resIndex;
		Screen.SetResolution(Screen.resolutions[resIndex].width, Screen.resolutions[resIndex].height, fullscreenButton.StateNum == 0);
		// Waits a frame before SetScreenInfo reads the screen, then disables Apply and starts the
		// confirmation countdown.
		yield return null;
		GameManager.Inst.SetScreenInfo();
		applyButton.collider.enabled = false;
		applyButton.Color = Color.white * 0.5f;
		resPopup.SetActive(true);
		startResChange = Time.realtimeSinceStartup;
		// Edge-snapped elements are marked dirty first, and stretched elements are resized a frame
		// later, so the layout follows the new size.
		foreach (SnapToEdge snapToEdge in FindObjectsOfType<SnapToEdge>())
		{
			snapToEdge.Dirty();
		}
		yield return null;
		foreach (Stretch stretch in FindObjectsOfType<Stretch>())
		{
			stretch.UpdateSize();
		}
	}

	public void Keep()
	{
		// Accepting makes the applied mode the new revert target and flags Done to load through
		// ResolutionLoad.
		lastFullScreen = Screen.fullScreen;
		lastResIndex = curResIndex;
		resPopup.SetActive(false);
		changedRes = true;
	}

	public void Revert()
	{
		StartCoroutine(RevertDelay());
	}

	public IEnumerator RevertDelay()
	{
		// Returns to the last kept resolution and fullscreen state, then refreshes the Apply
		// button, closes the popup and redoes the layout the same way ApplyDelay does.
		curResIndex = lastResIndex;
		Screen.SetResolution(Screen.resolutions[curResIndex].width, Screen.resolutions[curResIndex].height, lastFullScreen);
		yield return null;
		GameManager.Inst.SetScreenInfo();
		UpdateResOptions();
		resPopup.SetActive(false);
		foreach (SnapToEdge snapToEdge in FindObjectsOfType<SnapToEdge>())
		{
			snapToEdge.Dirty();
		}
		yield return null;
		foreach (Stretch stretch in FindObjectsOfType<Stretch>())
		{
			stretch.UpdateSize();
		}
	}

	/// <summary>
	/// Fills the controls popup. A player whose last device is not keyboard-and-mouse gets the
	/// controller layout, with Dash, QuickUp and QuickDown rows in place of Quick. Dash and Quick
	/// both show the Global_Shift binding. Player two's rows stay hidden behind the press-any
	/// prompt until bP2PressedAny is set.
	/// </summary>
	public void OpenControls()
	{
		controlsPopup.SetActive(true);
		Debug.Log(InputManager.GetInstance().GetLastInputDeviceType(0));
		if (InputManager.GetInstance().GetLastInputDeviceType(0) != InputManager.InputDeviceType.KeyboardAndMouse)
		{
			P1Keyboard.Text = "Controller";
			P1Quick.gameObject.SetActive(false);
			P1Dash.gameObject.SetActive(true);
			P1QuickUp.gameObject.SetActive(true);
			P1QuickDown.gameObject.SetActive(true);
			P1Dash.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Shift));
			P1QuickUp.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Controller_ShiftUp));
			P1QuickDown.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Controller_ShiftDown));
		}
		else
		{
			P1Keyboard.Text = "Keyboard";
			P1Quick.gameObject.SetActive(true);
			P1Dash.gameObject.SetActive(false);
			P1QuickUp.gameObject.SetActive(false);
			P1QuickDown.gameObject.SetActive(false);
			P1Quick.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Shift));
		}
		P1Up.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Up));
		P1Down.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Down));
		P1Left.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Left));
		P1Right.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Right));
		P1Jump.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_A));
		P1Start.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(true, InputDefines.ButtonMappingButtons.Global_Pause));
		if (!bP2PressedAny)
		{
			P2Keyboard.gameObject.SetActive(false);
			P2Up.gameObject.SetActive(false);
			P2Down.gameObject.SetActive(false);
			P2Left.gameObject.SetActive(false);
			P2Right.gameObject.SetActive(false);
			P2Jump.gameObject.SetActive(false);
			P2Quick.gameObject.SetActive(false);
			P2Dash.gameObject.SetActive(false);
			P2QuickUp.gameObject.SetActive(false);
			P2QuickDown.gameObject.SetActive(false);
			P2Start.gameObject.SetActive(false);
			// The press-any prompt is optional and is only toggled when it is assigned.
			if (P2PressAnyText != null)
			{
				P2PressAnyText.gameObject.SetActive(true);
			}
		}
		else
		{
			P2Keyboard.gameObject.SetActive(true);
			P2Up.gameObject.SetActive(true);
			P2Down.gameObject.SetActive(true);
			P2Left.gameObject.SetActive(true);
			P2Right.gameObject.SetActive(true);
			P2Jump.gameObject.SetActive(true);
			P2Quick.gameObject.SetActive(true);
			P2Dash.gameObject.SetActive(true);
			P2QuickUp.gameObject.SetActive(true);
			P2QuickDown.gameObject.SetActive(true);
			P2Start.gameObject.SetActive(true);
			if (P2PressAnyText != null)
			{
				P2PressAnyText.gameObject.SetActive(false);
			}
			if (InputManager.GetInstance().GetLastInputDeviceType(1) != InputManager.InputDeviceType.KeyboardAndMouse)
			{
				P2Keyboard.Text = "Controller";
				P2Quick.gameObject.SetActive(false);
				P2Dash.gameObject.SetActive(true);
				P2QuickUp.gameObject.SetActive(true);
				P2QuickDown.gameObject.SetActive(true);
				P2Dash.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Shift));
				P2QuickUp.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Controller_ShiftUp));
				P2QuickDown.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Controller_ShiftDown));
			}
			else
			{
				P2Keyboard.Text = "Keyboard";
				P2Quick.gameObject.SetActive(true);
				P2Dash.gameObject.SetActive(false);
				P2QuickUp.gameObject.SetActive(false);
				P2QuickDown.gameObject.SetActive(false);
				P2Quick.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Shift));
			}
			P2Up.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Up));
			P2Down.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Down));
			P2Left.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Left));
			P2Right.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Right));
			P2Jump.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_A));
			P2Start.Text = ShortenText(InputManager.GetInstance().GetCurrentBinding(false, InputDefines.ButtonMappingButtons.Global_Pause));
		}
	}

	/// <summary>
	/// Each remap handler starts Remap for one label, one player (true is player one) and one
	/// binding; Quick and Dash both rebind Global_Shift.
	/// </summary>
	public void RemapP1Up()
	{
		StartCoroutine(Remap(P1Up, true, InputDefines.ButtonMappingButtons.Global_Up));
	}

	public void RemapP1Down()
	{
		StartCoroutine(Remap(P1Down, true, InputDefines.ButtonMappingButtons.Global_Down));
	}

	public void RemapP1Left()
	{
		StartCoroutine(Remap(P1Left, true, InputDefines.ButtonMappingButtons.Global_Left));
	}

	public void RemapP1Right()
	{
		StartCoroutine(Remap(P1Right, true, InputDefines.ButtonMappingButtons.Global_Right));
	}

	public void RemapP1Jump()
	{
		StartCoroutine(Remap(P1Jump, true, InputDefines.ButtonMappingButtons.Global_A));
	}

	public void RemapP1Quick()
	{
		StartCoroutine(Remap(P1Quick, true, InputDefines.ButtonMappingButtons.Global_Shift));
	}

	public void RemapP1Dash()
	{
		StartCoroutine(Remap(P1Dash, true, InputDefines.ButtonMappingButtons.Global_Shift));
	}

	public void RemapP1QuickUp()
	{
		StartCoroutine(Remap(P1QuickUp, true, InputDefines.ButtonMappingButtons.Controller_ShiftUp));
	}

	public void RemapP1QuickDown()
	{
		StartCoroutine(Remap(P1QuickDown, true, InputDefines.ButtonMappingButtons.Controller_ShiftDown));
	}

	public void RemapP1Start()
	{
		StartCoroutine(Remap(P1Start, true, InputDefines.ButtonMappingButtons.Global_Pause));
	}

	public void RemapP2Up()
	{
		StartCoroutine(Remap(P2Up, false, InputDefines.ButtonMappingButtons.Global_Up));
	}

	public void RemapP2Down()
	{
		StartCoroutine(Remap(P2Down, false, InputDefines.ButtonMappingButtons.Global_Down));
	}

	public void RemapP2Left()
	{
		StartCoroutine(Remap(P2Left, false, InputDefines.ButtonMappingButtons.Global_Left));
	}

	public void RemapP2Right()
	{
		StartCoroutine(Remap(P2Right, false, InputDefines.ButtonMappingButtons.Global_Right));
	}

	public void RemapP2Jump()
	{
		StartCoroutine(Remap(P2Jump, false, InputDefines.ButtonMappingButtons.Global_A));
	}

	public void RemapP2Quick()
	{
		StartCoroutine(Remap(P2Quick, false, InputDefines.ButtonMappingButtons.Global_Shift));
	}

	public void RemapP2Dash()
	{
		StartCoroutine(Remap(P2Dash, false, InputDefines.ButtonMappingButtons.Global_Shift));
	}

	public void RemapP2QuickUp()
	{
		StartCoroutine(Remap(P2QuickUp, false, InputDefines.ButtonMappingButtons.Controller_ShiftUp));
	}

	public void RemapP2QuickDown()
	{
		StartCoroutine(Remap(P2QuickDown, false, InputDefines.ButtonMappingButtons.Controller_ShiftDown));
	}

	public void RemapP2Start()
	{
		StartCoroutine(Remap(P2Start, false, InputDefines.ButtonMappingButtons.Global_Pause));
	}

	public IEnumerator Remap(SpriteText text, bool bPlayer1, InputDefines.ButtonMappingButtons Button)
	{
		// Starts on the next frame and sets ButtonManager.ignoreNext, then polls every frame until
		// InputManager reports a key or axis.
		yield return null;
		ButtonManager.Instance.ignoreNext = true;
		text.Text = "PRESS KEY";
		while (!InputManager.GetInstance().GetButtonPress(out PressedButton, out AxisNameUsed))
		{
			yield return null;
		}
		InputManager.GetInstance().SetDeviceBinding(bPlayer1, Button, PressedButton, AxisNameUsed);
		// The label uses the axis name when one was captured, otherwise the key code name.
		// OpenControls then redraws every row, switching layouts if the device type changed.
		string source = (!string.IsNullOrEmpty(AxisNameUsed)) ? AxisNameUsed : PressedButton.ToString();
		text.Text = ShortenText(source);
		OpenControls();
	}

	public string ShortenText(string s)
	{
		// Compacts binding names for the labels: "Joystick1Button3" becomes "Joy1Button3" and
		// "Left Control" becomes "LeftCtrl". These are plain substring swaps, so any name
		// containing these texts is shortened.
		s = s.Replace("Joystick1", "Joy1");
		s = s.Replace("Joystick2", "Joy2");
		s = s.Replace("Joystick3", "Joy3");
		s = s.Replace("Joystick4", "Joy4");
		s = s.Replace("Control", "Ctrl");
		s = s.Replace(" ", string.Empty);
		return s;
	}

	public void ControlsDone()
	{
		// Bindings are written to file here when the popup closes; Remap only updates
		// InputManager.
		controlsPopup.SetActive(false);
		InputManager.GetInstance().SaveMappingsToFile();
	}

	public void Default()
	{
		// Restores the default bindings, saves them straight away and redraws the list.
		InputManager.GetInstance().ResetBindingsToDefault();
		InputManager.GetInstance().SaveMappingsToFile();
		OpenControls();
	}
}
