/*
 * Runs the tutorial as a static state number that gameplay scripts advance with Step or set with
 * SetState. Each change looks up the scene instance's TutorialGroup for that number and applies
 * it; a state with no group ends the tutorial. The instance also keeps per-run counters and
 * message flags that gameplay code reads and sets, and it shows a one-time beer hint on fancy
 * levels. It offers a separate free arrow, newArrow, that can be attached to any object apart from
 * the group arrows.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	public GameObject tutorialObject;
	public GameObject arrow1;
	public GameObject arrow2;
	public SpriteText text;
	public TutorialGroup[] tutorialGroup;
	public Camera UICamera;
	public Camera mainCamera;

	/// <summary>
	/// Static so scripts without a reference can read and advance it; 0 means no tutorial, since
	/// ApplyGroup never applies a group at 0.
	/// </summary>
	public static int tutorialState = 0;
	
	public static bool bMovedLeft = false;
	public static bool bMovedRight = false;
	public static int movedUp = 0;
	public static int movedDown = 0;
	
	public GameObject newArrow;
	
	public GameObject aKeyboard;
	public GameObject aController;
	public GameObject aArcade;
	
	public GameObject upDownKeyboard;
	public GameObject upDownController;
	public GameObject upDownArcade;
	
	public int simpleMissedHats = 0;
	public int bSimpleMissedHatMsg = 0;

	public bool bSimpleJumpedHat = false;
	public int bSimpleJumpedHatMsg = 0;
	
	public int lostHats = 0;
	public int bLostHatsMsg = 0;

	public int lostAboveThirdHat = 0;
	public int bLostAboveThirdHatMsg = 0;
	
	/// <summary>
	/// Set in Awake; until then SetState only stores the number without applying a group.
	/// </summary>
	static TutorialManager _inst = null;
	
	public static TutorialManager Instance
	{
		get
		{
			return _inst;
		}
	}


	public bool bScrolled = false;
	public int bScrolledMsg = 0;
	
	public float fancyStartTime = 0;
	public float fancyGotBeerDelay = 0;
	public int bFancyGotBeerMsg = 0;
	
	
	/// <summary>
	/// -1 means no timed advance is pending; otherwise it holds a realtimeSinceStartup deadline.
	/// </summary>
	private float transitionTime = -1;
	/// <summary>
	/// Records that this manager froze time, so ApplyGroup restores time only in that case.
	/// </summary>
	private bool bPausedGame;

	public void Reset()
	{
		simpleMissedHats = 0;
		bSimpleMissedHatMsg = 0;
		
		bSimpleJumpedHat = false;
		bSimpleJumpedHatMsg = 0;

		lostAboveThirdHat = 0;
		bLostAboveThirdHatMsg = 0;

		bScrolled = false;
		bScrolledMsg = 0;
		
		// A far-off start time keeps the beer hint from firing until a real start time is set;
		// with a delay of 5, the hint would wait for GameTime 1000004.
		fancyStartTime = 999999f;
		bFancyGotBeerMsg = 0;
		
		HideText();
		RemoveArrow();
	}
	
	void Awake()
	{
		_inst = this;
	}
	
	void Update()
	{
		// A group's time runs in real time, so a paused group moves on too.
		if (transitionTime > 0 && Time.realtimeSinceStartup > transitionTime)
		{
			Step();
		}
		// Shown at most once per Reset, because the flag moves to 1 here.
		if (GameManager.Inst.bGame && GameManager.Inst.bFancyLevel && 
			bFancyGotBeerMsg == 0 && fancyStartTime + fancyGotBeerDelay < GameManager.GameTime)
		{
			DisplayText("Move over the beer to get a hat");
	
			AttachArrow(GameManager.Inst.beer, TweenPoint.eDirection.Right);
			
			bFancyGotBeerMsg = 1;
		}	
	}
	
	public static void Step()
	{
		tutorialState++;
		
		SetState(tutorialState);
	}
	
	/// <summary>
	/// Sets the state and applies the scene's group for it: its text at its position, its arrows
	/// on their parents, its pause, and its time before the next step. A state with no group ends
	/// the tutorial, back to state 0.
	/// </summary>
	static public void SetState(int num)
	{
		tutorialState = num;
		if (_inst != null)
		{
			_inst.ApplyGroup();
		}
	}

	void ApplyGroup()
	{
		TutorialGroup group = null;
		// If several groups share a stateNum, the last one in the array wins.
		foreach (TutorialGroup g in tutorialGroup)
		{
			if (g.stateNum == tutorialState && tutorialState != 0)
			{
				group = g;
			}
		}
		// Any pending timer and pause are undone before the next group is applied, so a state
		// change made by gameplay cancels the old timer and never leaves time frozen; 0.02 is
		// Unity's default fixed step.
		transitionTime = -1;
		if (bPausedGame)
		{
			bPausedGame = false;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
		}
		// An arrow beyond the group's arrows count, or any arrow when there is no group, gets a
		// null parent and is hidden.
		PlaceArrow(arrow1, group != null && group.arrows > 0 ? group.arrow1Parent : null, group == null ? Vector3.zero : group.arrow1Offset, group == null ? TweenPoint.eDirection.Top : group.arrow1Direction);
		PlaceArrow(arrow2, group != null && group.arrows > 1 ? group.arrow2Parent : null, group == null ? Vector3.zero : group.arrow2Offset, group == null ? TweenPoint.eDirection.Top : group.arrow2Direction);
		if (group == null)
		{
			tutorialState = 0;
			tutorialObject.SetActive(false);
			HideText();
			return;
		}
		tutorialObject.SetActive(true);
		DisplayText(group.tutorialText);
		text.transform.localPosition = group.textPosition;
		if (group.pause)
		{
			bPausedGame = true;
			// Zeroing both the time scale and the fixed step stops gameplay and physics until the
			// next state change.
			Time.timeScale = 0;
			Time.fixedDeltaTime = 0;
		}
		if (group.time > 0)
		{
			transitionTime = Time.realtimeSinceStartup + group.time;
		}
	}

	/// <summary>An arrow sits on its parent at the offset, pointing its way; with no parent it is hidden.</summary>
	void PlaceArrow(GameObject arrow, GameObject parent, Vector3 offset, TweenPoint.eDirection direction)
	{
		// With no parent, the arrow goes back under tutorialObject.
		arrow.transform.parent = parent != null ? parent.transform : tutorialObject.transform;
		arrow.SetActive(parent != null);
		arrow.transform.localPosition = offset;
		if (parent != null && arrow.GetComponent<TweenPoint>() != null)
		{
			arrow.GetComponent<TweenPoint>().ChangePositionAndDirection(offset, direction);
		}
	}
	
	public void AttachArrow(GameObject go, TweenPoint.eDirection dir)
	{
		AttachArrow(go, dir, 100);
	}
	
	/// <summary>
	/// Places newArrow on the side opposite to its direction; with the default distance of 100, Top
	/// gives (0, -150, -10) and Right gives (-100, 0, -10).
	/// </summary>
	public void AttachArrow(GameObject go, TweenPoint.eDirection dir, float distance)
	{
		newArrow.SetActive(true);
		newArrow.transform.parent = go.transform;
		
		switch (dir)
		{
		case TweenPoint.eDirection.Top :
			newArrow.transform.localPosition = new Vector3(0, -distance * 1.5f, -10);
			break;
		case TweenPoint.eDirection.Bottom :
			newArrow.transform.localPosition = new Vector3(0, distance * 1.5f, -10);
			break;
		case TweenPoint.eDirection.Left :
			newArrow.transform.localPosition = new Vector3(distance, 0, -10);
			break;
		case TweenPoint.eDirection.Right :
			newArrow.transform.localPosition = new Vector3(-distance, 0, -10);
			break;
		}
		newArrow.GetComponent <TweenPoint>().ChangePositionAndDirection(newArrow.transform.localPosition, dir);
	}
	
	public void RemoveArrow()
	{
		newArrow.SetActive(false);
	}
	
	public void DisplayText(string inString)
	{
		text.gameObject.SetActive(true);
		text.Text = inString;
	}
	
	public void HideText()
	{
		text.gameObject.SetActive(false);
		
		// Also hides all six input-prompt objects, whichever was showing.
		aKeyboard.SetActive(false);
		aController.SetActive(false);
		aArcade.SetActive(false);
		
		upDownKeyboard.SetActive(false);
		upDownController.SetActive(false);
		upDownArcade.SetActive(false);		
	}
	
	/// <summary>
	/// The wording depends on PreciseHatSelection; ShowMoveText uses the same non-precise wording.
	/// </summary>
	public void ShowJumpText()
	{
		if (GameManager.Inst.PreciseHatSelection)
		{
			DisplayText("Tap and hold to highlight a hat to jump");
		}
		else
		{
			DisplayText("Drag up and down to highlight a hat to jump");
		}
	}
	
	public void ShowMoveText()
	{
		if (GameManager.Inst.PreciseHatSelection)
		{
			DisplayText("Tap and drag to highlight a hat to jump");
		}
		else
		{
			DisplayText("Drag up and down to highlight a hat to jump");
		}
	}

	public void MissedHat()
	{
		simpleMissedHats++;
	}
}
