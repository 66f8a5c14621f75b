/*
 * Drives on-screen UI buttons with controller input for up to two players. Buttons register
 * through Add and Remove into a main list, a player-2 list and a popup list, and each change sets
 * bDirty. LateUpdate then runs ReCalculate, which links each button to its nearest neighbour in
 * each direction. Each frame, Update switches between mouse and controller modes, moves each
 * player's current button along those links, presses it or adjusts a slider, and places that
 * player's pointer beside it. While any popup button is registered, navigation uses the popup
 * list, and start/back bindings are kept only for buttons of that layer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one UIButton reference per direction.
/// </summary>
public class ButtonDirections
{
	public UIButton Left;
	public UIButton Right;
	public UIButton Up;
	public UIButton Down;
	
	public ButtonDirections() {}
}

public class ButtonManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so Instance returns the last ButtonManager to wake.
	/// </summary>
	static ButtonManager instance;
	public GameObject pointer;
	public float pointerSize;
	public GameObject pointer2;
	public float pointerSize2;
	public Camera buttonCamera;
	
	/// <summary>
	/// The button camera's size at Awake. Update divides the current size by it to scale button
	/// half-extents when it places the pointers.
	/// </summary>
	float cameraStartSize;
	
	/// <summary>
	/// Main-screen buttons. p2Buttons also holds those main buttons that are flagged for player 2,
	/// and popupButtons holds the buttons of an open popup.
	/// </summary>
	public List<AutoSpriteControlBase> buttons;
	public List<AutoSpriteControlBase> popupButtons;
	public List<AutoSpriteControlBase> p2Buttons;
	
	/// <summary>
	/// Each player's selected button. When it is null, Update skips that player's navigation and
	/// pointer placement.
	/// </summary>
	public ControllerButtons currentButton;
	public ControllerButtons currentButton2;
	/// <summary>
	/// Buttons pressed by Start and Shift for each player, whatever button is currently selected.
	/// </summary>
	public ControllerButtons startButton;
	public ControllerButtons backButton;
	public ControllerButtons startButton2;
	public ControllerButtons backButton2;
	
	public ControllerButtons popupStartButton;
	public ControllerButtons popupBackButton;
	
	/// <summary>
	/// Set by Add and Remove, so that ReCalculate runs once in LateUpdate after all of a frame's
	/// changes.
	/// </summary>
	bool bDirty;
	/// <summary>
	/// True while that player's selected slider is grabbed. Left/right holds then change its value
	/// instead of moving the selection.
	/// </summary>
	bool bSlider;
	bool bSlider2;
	bool bScrollingItem;
	
	/// <summary>
	/// When set in controller mode, the next frame with any P1 or P2 input clears the flag and
	/// skips the rest of Update, so that input is consumed.
	/// </summary>
	public bool ignoreNext;
	
	public static ButtonManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
		cameraStartSize = buttonCamera.orthographicSize;
	}
	
	/// <summary>
	/// True exactly when at least one popup button is registered.
	/// </summary>
	public bool PopupMode
	{
		get {
			return popupButtons.Count > 0;
		}
	}
	
	public List<AutoSpriteControlBase> CurrentList
	{
		get{
			if(!PopupMode) {
				return buttons;
			}
			else {
				return popupButtons;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the Left/Right/Up/Down links of every button in the active list, and only in
	/// controller mode. It first drops start/back bindings that belong to the inactive layer. Then,
	/// for each direction not overridden on a button, it picks the nearest active button lying
	/// inside that direction's cone.
	/// </summary>
	public void ReCalculate()
	{
		if(!GameManager.Inst.bController) {
			return;
		}
		// In popup mode, bindings to main-screen buttons are cleared, and outside it, bindings to
		// popup buttons are cleared, so Start/Back act only on the visible layer.
		if(PopupMode) {
			if(startButton != null && !startButton.bPopupButton) {
				startButton = null;
			}
			if(startButton2 != null && !startButton2.bPopupButton) {
				startButton2 = null;
			}
			if(backButton != null && !backButton.bPopupButton) {
				backButton = null;
			}
			if(backButton2 != null && !backButton2.bPopupButton) {
				backButton2 = null;
			}
		}
		else {
			if(startButton != null && startButton.bPopupButton) {
				startButton = null;
			}
			if(startButton2 != null && startButton2.bPopupButton) {
				startButton2 = null;
			}
			if(backButton != null && backButton.bPopupButton) {
				backButton = null;
			}
			if(backButton2 != null && backButton2.bPopupButton) {
				backButton2 = null;
			}
		}
		List<AutoSpriteControlBase> list = new List<AutoSpriteControlBase>();
		AutoSpriteControlBase closestObject;
		foreach(AutoSpriteControlBase autoButton in CurrentList)
		{
			ControllerButtons button = autoButton.GetComponent<ControllerButtons>();
			// A Left candidate must lie strictly to the left (dx < 0) and no farther off
			// vertically than horizontally. From (0,0), a button at (-3,1) qualifies at distance
			// √10 ≈ 3.16, while one at (-1,2) is rejected because |2| > |-1|.
			if(!button.bOverrideLeft) {
				list = CurrentList;
				closestObject = null;
				float closestLength = 99999.0f;
				for(int i=0; i < list.Count; i++)
				{
					ControllerButtons other = list[i].GetComponent<ControllerButtons>();
					// Inactive buttons are skipped so the selection never lands on a hidden one.
					if(!other.gameObject.activeInHierarchy) {
						continue;
					}
					bool bContinue = false;
					if(autoButton == list[i]) {
						bContinue = true;
					}
					// Using other's own z zeroes the z of the difference, so only distance in the
					// screen plane counts.
					Vector3 difference = other.Position - new Vector3(button.Position.x, button.Position.y, other.Position.z);
					if(difference.x >= 0.0f) {
						bContinue = true;
					}
					if(Mathf.Abs(difference.y) > Mathf.Abs(difference.x)) {
						bContinue = true;
					}
					if(!bContinue && difference.magnitude < closestLength) {
						closestLength = difference.magnitude;
						closestObject = list[i];
					}
				}
				// When nothing qualifies, the existing link is kept rather than cleared.
				if(closestObject != null) {
					autoButton.GetComponent<ControllerButtons>().Left = closestObject;
				}
			}
			
			// A Right candidate needs dx > 0, under the same cone rule as Left.
			if(!button.bOverrideRight) {
				list = CurrentList;
				closestObject = null;
				float closestLength = 99999.0f;
				for(int i=0; i < list.Count; i++)
				{
					ControllerButtons other = list[i].GetComponent<ControllerButtons>();
					if(!other.gameObject.activeInHierarchy) {
						continue;
					}
					bool bContinue = false;
					if(autoButton == list[i]) {
						bContinue = true;
					}
					Vector3 difference = other.Position - new Vector3(button.Position.x, button.Position.y, other.Position.z);
					if(difference.x <= 0.0f) {
						bContinue = true;
					}
					if(Mathf.Abs(difference.y) > Mathf.Abs(difference.x)) {
						bContinue = true;
					}
					if(!bContinue && difference.magnitude < closestLength) {
						closestLength = difference.magnitude;
						closestObject = list[i];
					}
				}
				if(closestObject != null) {
					autoButton.GetComponent<ControllerButtons>().Right = closestObject;
				}
			}
			// An Up candidate needs dy > 0 and must lie no farther off horizontally than
			// vertically. A tie |dx| == |dy| passes both cone tests, so a diagonal neighbour can
			// serve as, say, both Left and Up.
			if(!button.bOverrideUp) {
				list = CurrentList;
				closestObject = null;
				float closestLength = 99999.0f;
				for(int i=0; i < list.Count; i++)
				{
					ControllerButtons other = list[i].GetComponent<ControllerButtons>();
					if(!other.gameObject.activeInHierarchy) {
						continue;
					}
					bool bContinue = false;
					if(autoButton == list[i]) {
						bContinue = true;
					}
					Vector3 difference = other.Position - new Vector3(button.Position.x, button.Position.y, other.Position.z);
					if(difference.y <= 0.0f) {
						bContinue = true;
					}
					if(Mathf.Abs(difference.x) > Mathf.Abs(difference.y)) {
						bContinue = true;
					}
					if(!bContinue && difference.magnitude < closestLength) {
						closestLength = difference.magnitude;
						closestObject = list[i];
					}
				}
				if(closestObject != null) {
					autoButton.GetComponent<ControllerButtons>().Up = closestObject;
				}
			}
			// A Down candidate needs dy < 0, under the same cone rule as Up.
			if(!button.bOverrideDown) {
				list = CurrentList;
				closestObject = null;
				float closestLength = 99999.0f;
				for(int i=0; i < list.Count; i++)
				{
					ControllerButtons other = list[i].GetComponent<ControllerButtons>();
					if(!other.gameObject.activeInHierarchy) {
						continue;
					}
					bool bContinue = false;
					if(autoButton == list[i]) {
						bContinue = true;
					}
					Vector3 difference = other.Position - new Vector3(button.Position.x, button.Position.y, other.Position.z);
					if(difference.y >= 0.0f) {
						bContinue = true;
					}
					if(Mathf.Abs(difference.x) > Mathf.Abs(difference.y)) {
						bContinue = true;
					}
					if(!bContinue && difference.magnitude < closestLength) {
						closestLength = difference.magnitude;
						closestObject = list[i];
					}
				}
				if(closestObject != null) {
					autoButton.GetComponent<ControllerButtons>().Down = closestObject;
				}
			}
		}
	}
	
	/// <summary>
	/// Rebinds the main-list buttons after a popup closes, stopping early once start, back and
	/// current are all set, and player 2's start and back where the screen has player 2 buttons.
	/// </summary>
	public void PopupClosed()
	{
		foreach(AutoSpriteControlBase autoButton in buttons)
		{
			if(startButton != null && backButton != null && currentButton != null && (p2Buttons.Count == 0 || startButton2 != null && backButton2 != null)) {
				return;
			}
			ControllerButtons button = autoButton.GetComponent<ControllerButtons>();
			// A button flagged as first becomes player 1's selection. If several are flagged, the
			// later one replaces the earlier one until the early return fires.
			if(button.bFirstButton) {
				SetCurrentButton(button.GetComponent<AutoSpriteControlBase>());
			}
			if(button.bStartButton) {
				startButton = button;
			}
			if(button.bBackButton) {
				backButton = button;
			}
			if(button.bP2Button) {
				if(button.bStartButton) {
					startButton2 = button;
				}
				if(button.bBackButton) {
					backButton2 = button;
				}
			}
		}
	}
	
	/// <summary>
	/// Unregisters a button that is going away, first dropping either player's selection of it.
	/// </summary>
	public void Remove(ControllerButtons button)
	{
		// Captured before the removal, so that comparing it with PopupMode afterwards detects that
		// this call removed the last popup button.
		bool popupMode = PopupMode;
		// The slider grab is released together with the selection, so Update no longer drives this
		// button's slider.
		if(currentButton == button) {
			bSlider = false;
			CurrentButtonDisabled(ref currentButton, pointer);
		}
		if(currentButton2 == button) {
			bSlider2 = false;
			CurrentButtonDisabled(ref currentButton2, pointer2);
		}
		// A button sits in buttons or in popupButtons according to its popup flag, while
		// membership in p2Buttons depends only on its P2 flag.
		if(!button.bPopupButton) {
			buttons.Remove(button.GetComponent<AutoSpriteControlBase>());
		}
		if(button.bP2Button) {
			p2Buttons.Remove(button.GetComponent<AutoSpriteControlBase>());
		}
		if(button.bPopupButton) {
			popupButtons.Remove(button.GetComponent<AutoSpriteControlBase>());
		}
		// Only the binding that this button holds is dropped: another screen's button may have
		// taken it when that screen opened before this one closed.
		if(button.bStartButton && startButton == button) {
			startButton = null;
		}
		if(button.bBackButton && backButton == button) {
			backButton = null;
		}
		if(button.bP2Button) {
			if(button.bStartButton && startButton2 == button) {
				startButton2 = null;
			}
			if(button.bBackButton && backButton2 == button) {
				backButton2 = null;
			}
		}
		// Only removing the last popup button triggers the rebind, not removing each one.
		if(popupMode && !PopupMode) {
			PopupClosed();
		}
		bDirty = true;
	}
	
	/// <summary>
	/// Registers a button. A main-screen button claims the start/back bindings only while no popup
	/// is open, so a screen opening behind a popup does not take them. A popup button claims player
	/// 1's bindings whenever it has the flag, but never player 2's. The last flagged button added
	/// wins.
	/// </summary>
	public void Add(ControllerButtons button)
	{
		if(!button.bPopupButton) {
			buttons.Add(button.GetComponent<AutoSpriteControlBase>());
			if(button.bP2Button) {
				p2Buttons.Add(button.GetComponent<AutoSpriteControlBase>());
			}
			if(!PopupMode) {
				if(button.bStartButton) {
					startButton = button;
				}
				if(button.bBackButton) {
					backButton = button;
				}
				if(button.bP2Button) {
					if(button.bStartButton) {
						startButton2 = button;
					}
					if(button.bBackButton) {
						backButton2 = button;
					}
				}
			}
		}
		else {
			popupButtons.Add(button.GetComponent<AutoSpriteControlBase>());
			if(button.bStartButton) {
				startButton = button;
			}
			if(button.bBackButton) {
				backButton = button;
			}
		}
		bDirty = true;
	}
	
	public void SetCurrentButton(AutoSpriteControlBase button)
	{
		SetCurrentButton(button, 1);
	}
	
	/// <summary>
	/// Routes the call to that player's own selection field and pointer. Any id other than 1 counts
	/// as player 2.
	/// </summary>
	public void SetCurrentButton(AutoSpriteControlBase button, int playerID)
	{
		if(playerID == 1)
		{
			SetCurrentButton(button, playerID, ref currentButton, ref pointer);
		}
		else
		{
			SetCurrentButton(button, playerID, ref currentButton2, ref pointer2);
		}
	}
	
	/// <summary>
	/// Makes the button the player's current one: the old one goes back to normal and the new one
	/// is highlighted. With a controller the player's pointer is shown for it, while an icon button
	/// gets no pointer and takes the focus as an event of its own, pressed by that player.
	/// </summary>
	public void SetCurrentButton(AutoSpriteControlBase button, int playerID, ref ControllerButtons currentButtonRef, ref GameObject pointerRef)
	{
		if(currentButtonRef != null && currentButtonRef.GetComponent<UIButton>()) {
			currentButtonRef.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		// A null button, or one without ControllerButtons, leaves the player with no selection
		// once the old button is back to normal.
		currentButtonRef = button != null ? button.GetComponent<ControllerButtons>() : null;
		if(currentButtonRef == null) {
			return;
		}
		if(button.GetComponent<UIButton>()) {
			button.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.HIGHLIGHTED);
		}
		if(GameManager.Inst.bController) {
			pointerRef.SetActive(button.GetComponent<IconButton>() == null);
			if(button.GetComponent<IconButton>() != null) {
				// Builds a PRESS event of type UP1 and passes the player id, so the icon button
				// handles it as that player's input.
				POINTER_INFO touch = new POINTER_INFO();
				touch.type = POINTER_INFO.POINTER_TYPE.UP1;
				touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
				button.OnInput(ref touch, playerID);
			}
		}
	}
	
	/// <summary>
	/// Clears a player's selection and returns its button to the normal state.
	/// </summary>
	public void CurrentButtonDisabled(ref ControllerButtons currentButtonRef, GameObject pointerRef)
	{
		if(currentButtonRef != null && currentButtonRef.GetComponent<UIButton>()) {
			currentButtonRef.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		currentButtonRef = null;
		// The pointer of the player whose button it was is hidden.
		if(pointerRef != null) {
			pointerRef.SetActive(false);
		}
	}
	
	/// <summary>
	/// Handles input each frame in a fixed order: mode switching, player 1 navigation and pointer,
	/// player 1 Start/Back, then the same steps for player 2. For each player, the else-if chain
	/// acts on at most one input per frame, checked in this order: left, right, left hold, right
	/// hold, up, down, A.
	/// </summary>
	void Update()
	{
		if(GameManager.Inst.bController) {
			// A mouse click leaves controller mode, saves that choice and hides player 1's
			// pointer. When bGame is set, it also shows the pause button again.
			if(Input.GetMouseButtonDown(0)) {
				GameManager.Inst.bController = false;
				GameManager.Inst.SaveController();
				pointer.SetActive(false);
				if(GameManager.Inst.bGame) {
					GameManager.Inst.pauseButton.SetActive(true);
				}
			}
			// With no button registered, the pointer is hidden and the rest of the frame is
			// skipped.
			if(pointer.activeSelf && buttons.Count <= 0 && popupButtons.Count <= 0) {
				pointer.SetActive(false);
				return;
			}
			// In a two-player game with no player 2 selection, player 2 gets the first p2 button
			// that is flagged as first.
			if(GameManager.Inst.numPlayers == 2 && currentButton2 == null) {
				foreach(AutoSpriteControlBase button in p2Buttons) {
					if(button.GetComponent<ControllerButtons>().bFirstButton) {
						SetCurrentButton(button, 2);
						break;
					}
				}
			}
			if(ignoreNext) {
				if(InputManager.GetInstance().P1Any() || InputManager.GetInstance().P2Any()) {
					ignoreNext = false;
					return;
				}
			}
		}
		else if((!GameManager.Inst.bGame && !GameManager.Inst.Player1.gameObject.activeInHierarchy) || GameManager.Inst.pauseScreen.activeInHierarchy) {
			if(InputManager.GetInstance().P1Any() || InputManager.GetInstance().P2Any()) {
				GameManager.Inst.bController = true;
				GameManager.Inst.SaveController();
				if(currentButton != null && currentButton.GetComponent<IconButton>() == null) {
					pointer.SetActive(true);
				}
				ReCalculate();
				if(currentButton != null) {
					SetCurrentButton(currentButton.GetComponent<AutoSpriteControlBase>());
				}
				if(GameManager.Inst.bGame) {
					GameManager.Inst.pauseButton.SetActive(false);
				}
			}
		}
		// The button camera follows the main camera's zoom. The ratio to cameraStartSize below
		// scales the pointer offsets to match.
		buttonCamera.orthographicSize = Camera.main.orthographicSize;
		if(currentButton && GameManager.Inst.bController) {
			if(InputManager.GetInstance().P1Left()) {
				// Left and right move the selection only while no slider is grabbed. While one is
				// grabbed, the hold inputs below move its value instead.
				if(currentButton.Left && !bSlider) {
					SetCurrentButton(currentButton.Left);
				}
			}
			else if(InputManager.GetInstance().P1Right()) {
				if(currentButton.Right && !bSlider) {
					SetCurrentButton(currentButton.Right);
				}
			}
			else if(InputManager.GetInstance().P1LeftHold()) {
				if(bSlider) {
					// Holding changes the value by 1 per second, about 0.0167 per frame at 60 fps.
					currentButton.GetComponent<UISlider>().Value -= 1.0f * Time.deltaTime;
				}
			}
			else if(InputManager.GetInstance().P1RightHold()) {
				if(bSlider) {
					currentButton.GetComponent<UISlider>().Value += 1.0f * Time.deltaTime;
				}
			}
			else if(InputManager.GetInstance().P1Up()) {
				if(currentButton.Up) {
					// Moving off a grabbed slider releases it first and returns its knob to the
					// normal state.
					if(bSlider) {
						bSlider = false;
						currentButton.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					SetCurrentButton(currentButton.Up);
				}
			}
			else if(InputManager.GetInstance().P1Down()) {
				if(currentButton.Down) {
					if(bSlider) {
						bSlider = false;
						currentButton.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					SetCurrentButton(currentButton.Down);
				}
			}
			else if(InputManager.GetInstance().P1A()) {	
				// A presses buttons and toggles. Any other control is handled as a slider, whose
				// knob A grabs or releases.
				if(currentButton.GetComponent<UIButton>() || currentButton.GetComponent<UIStateToggleBtn>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					if(currentButton.GetComponent<UIButton>()) {
						currentButton.GetComponent<UIButton>().OnInput( ref touch);
					}
					else if(currentButton.GetComponent<UIStateToggleBtn>()) {
						currentButton.GetComponent<UIStateToggleBtn>().OnInput( ref touch);
					}
				}
				else
				{
					if(bSlider) {
						bSlider = false;
						currentButton.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					else {
						bSlider = true;
						currentButton.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.HIGHLIGHTED);
					}
				}
			}
			// The pointer sits just outside the button's edge on its pointerDirection side. Half
			// the sprite's size, scaled by the zoom ratio and the button's local scale, is added
			// to half the pointer's width. With width 100, ratio 1, scale 1 and pointer half-width
			// 20, Left gives x = button.x − 50 − 20 = button.x − 70.
			if(currentButton.GetComponent<IconButton>() == null && pointer.activeInHierarchy) {	
				Vector3 position;
				Vector3 goalPointerPosition = Vector3.zero;
				float pointerSize = Mathf.Abs(pointer.GetComponentInChildren<AutoSpriteBase>().width / 2.0f) * pointer.transform.localScale.y;
				Vector2 offset = Vector3.zero;
				// For a slider, the pointer follows the knob rather than the slider body.
				if(currentButton.GetComponentInChildren<UIScrollKnob>()) {
					position = currentButton.GetComponentInChildren<UIScrollKnob>().transform.position;
				}
				else {
					position = currentButton.transform.position;
				}
				offset = new Vector2(Mathf.Abs(currentButton.GetComponent<AutoSpriteBase>().width / 2.0f) * (buttonCamera.orthographicSize / cameraStartSize), currentButton.GetComponent<AutoSpriteBase>().height / 2.0f * ( buttonCamera.orthographicSize / cameraStartSize));
				switch(currentButton.pointerDirection)
				{
					case(ControllerButtons.eDirection.Left):
						goalPointerPosition = new Vector3(position.x - offset.x * currentButton.transform.localScale.x - pointerSize, position.y, pointer.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Right):
						goalPointerPosition = new Vector3(position.x + offset.x * currentButton.transform.localScale.x + pointerSize, position.y, pointer.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Up):
						goalPointerPosition = new Vector3(position.x, position.y + offset.y * currentButton.transform.localScale.y + pointerSize, pointer.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Down):
						goalPointerPosition = new Vector3(position.x, position.y - offset.y * currentButton.transform.localScale.y - pointerSize, pointer.transform.position.z);
						break;
					// Any other direction leaves the goal at zero, so the pointer moves to the
					// origin.
					default:
						break;
				}
				pointer.transform.position = goalPointerPosition;
			}
		}
		if(GameManager.Inst.bController) {
			// Start and Shift press player 1's bound start and back buttons, whatever button is
			// selected.
			if(InputManager.GetInstance().P1Start()) {
				if(startButton && startButton.GetComponent<UIButton>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					startButton.GetComponent<UIButton>().OnInput( ref touch);
				}
			}
			else if(InputManager.GetInstance().P1Shift()) {
				if(backButton && backButton.GetComponent<UIButton>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					backButton.GetComponent<UIButton>().OnInput( ref touch);
				}
			}
		}
		// Player 2's handling mirrors player 1's, except that presses carry player id 2 and the
		// pointer is placed without checking whether pointer2 is active.
		if(currentButton2 && GameManager.Inst.bController) {
			if(InputManager.GetInstance().P2Left()) {
				if(currentButton2.Left && !bSlider2) {
					SetCurrentButton(currentButton2.Left, 2);
				}
			}
			else if(InputManager.GetInstance().P2Right()) {
				if(currentButton2.Right && !bSlider2) {
					SetCurrentButton(currentButton2.Right, 2);
				}
			}
			else if(InputManager.GetInstance().P2LeftHold()) {
				if(bSlider2) {
					currentButton2.GetComponent<UISlider>().Value -= 1.0f * Time.deltaTime;
				}
			}
			else if(InputManager.GetInstance().P2RightHold()) {
				if(bSlider2) {
					currentButton2.GetComponent<UISlider>().Value += 1.0f * Time.deltaTime;
				}
			}
			else if(InputManager.GetInstance().P2Up()) {
				if(currentButton2.Up) {
					if(bSlider2) {
						bSlider2 = false;
						currentButton2.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					SetCurrentButton(currentButton2.Up, 2);
				}
			}
			else if(InputManager.GetInstance().P2Down()) {
				if(currentButton2.Down) {
					if(bSlider2) {
						bSlider2 = false;
						currentButton2.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					SetCurrentButton(currentButton2.Down, 2);
				}
			}
			else if(InputManager.GetInstance().P2A()) {	
				if(currentButton2.GetComponent<UIButton>() || currentButton2.GetComponent<UIStateToggleBtn>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					if(currentButton2.GetComponent<UIButton>()) {
						currentButton2.GetComponent<UIButton>().OnInput( ref touch, 2);
					}
					else if(currentButton2.GetComponent<UIStateToggleBtn>()) {
						currentButton2.GetComponent<UIStateToggleBtn>().OnInput( ref touch);
					}
				}
				else {
					if(bSlider2) {
						bSlider2 = false;
						currentButton2.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
					}
					else {
						bSlider2 = true;
						currentButton2.GetComponentInChildren<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.HIGHLIGHTED);
					}
				}
			}
			if(currentButton2.GetComponent<IconButton>() == null) {	
				Vector3 position;
				Vector3 goalPointerPosition = Vector3.zero;
				float pointerSize = Mathf.Abs(pointer2.GetComponentInChildren<AutoSpriteBase>().width / 2.0f) * pointer2.transform.localScale.y;
				Vector2 offset = Vector3.zero;
				if(currentButton2.GetComponentInChildren<UIScrollKnob>()) {
					position = currentButton2.GetComponentInChildren<UIScrollKnob>().transform.position;
				}
				else {
					position = currentButton2.transform.position;
				}
				offset = new Vector2(Mathf.Abs(currentButton2.GetComponent<AutoSpriteBase>().width / 2.0f) * (buttonCamera.orthographicSize / cameraStartSize), currentButton2.GetComponent<AutoSpriteBase>().height / 2.0f * ( buttonCamera.orthographicSize / cameraStartSize));
				switch(currentButton2.pointerDirection)
				{
					case(ControllerButtons.eDirection.Left):
						goalPointerPosition = new Vector3(position.x - offset.x * currentButton2.transform.localScale.x - pointerSize, position.y, pointer2.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Right):
						goalPointerPosition = new Vector3(position.x + offset.x * currentButton2.transform.localScale.x + pointerSize, position.y, pointer2.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Up):
						goalPointerPosition = new Vector3(position.x, position.y + offset.y * currentButton2.transform.localScale.y + pointerSize, pointer2.transform.position.z);
						break;
					case(ControllerButtons.eDirection.Down):
						goalPointerPosition = new Vector3(position.x, position.y - offset.y * currentButton2.transform.localScale.y - pointerSize, pointer2.transform.position.z);
						break;
					default:
						break;
				}
				pointer2.transform.position = goalPointerPosition;
			}
		}
		if(GameManager.Inst.bController) {
			// Player 2's Start and Shift act on that player's own bindings and press them with id
			// 2.
			if(InputManager.GetInstance().P2Start()) {
				if(startButton2 && startButton2.GetComponent<UIButton>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					startButton2.GetComponent<UIButton>().OnInput( ref touch, 2);
				}
			}
			else if(InputManager.GetInstance().P2Shift()) {
				if(backButton2 && backButton2.GetComponent<UIButton>()) {
					POINTER_INFO touch = new POINTER_INFO();
					touch.type = POINTER_INFO.POINTER_TYPE.UP1;
					touch.evt = POINTER_INFO.INPUT_EVENT.PRESS;
					backButton2.GetComponent<UIButton>().OnInput( ref touch, 2);
				}
			}
		}
	}
	
	/// <summary>
	/// LateUpdate runs after every Update, so links are rebuilt once per frame that had changes,
	/// from the buttons' positions in that frame.
	/// </summary>
	void LateUpdate()
	{
		if(bDirty) {
			bDirty = false;
			ReCalculate();
		}
	}
}
