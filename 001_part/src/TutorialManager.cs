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
	
	
	private float transitionTime = -1;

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
		
		// A huge start time holds off the beer hint until a fancy level sets the real start time.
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
		// Shows the beer hint once per reset, fancyGotBeerDelay seconds after a fancy level
		// starts.
		if (GameManager.Inst.bGame && GameManager.Inst.bFancyLevel && 
			bFancyGotBeerMsg == 0 && fancyStartTime + fancyGotBeerDelay < GameManager.GameTime)
		{
			DisplayText("Move over the beer to get a hat");
	
			AttachArrow(GameManager.Inst.beer, TweenPoint.eDirection.Right);
			
			bFancyGotBeerMsg = 1;
		}	
	}
	
	/// <summary>
	/// Moves the tutorial state forward by one. Other scripts watch for particular numbers (9, 12,
	/// 38, 40), so the order of states matters.
	/// </summary>
	public static void Step()
	{
		tutorialState++;
		
		SetState(tutorialState);
	}
	
	static public void SetState(int num)
	{	
	}
	
	public void AttachArrow(GameObject go, TweenPoint.eDirection dir)
	{
		AttachArrow(go, dir, 100);
	}
	
	/// <summary>
	/// The arrow is placed on the side opposite dir, at distance units, or 1.5 times that up or
	/// down. It sits at -10 z so it draws in front.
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
	
	/// <summary>
	/// Also hides every input-prompt icon, whatever input scheme is in use.
	/// </summary>
	public void HideText()
	{
		text.gameObject.SetActive(false);
		
		aKeyboard.SetActive(false);
		aController.SetActive(false);
		aArcade.SetActive(false);
		
		upDownKeyboard.SetActive(false);
		upDownController.SetActive(false);
		upDownArcade.SetActive(false);		
	}
	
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
