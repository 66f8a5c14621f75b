/*
 * Inspector data for one tutorial step: stateNum picks its state; TutorialManager shows its text
 * at textPosition, places up to two arrows, may pause the game and auto-advances after time
 * seconds.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGroup
{
	public int stateNum = 0;
	
	public bool pause = false;
	public bool bAnimate = true;
	public float time = 0;
	

	public string tutorialText = null;
	public Vector3 textPosition;

	public int arrows = 0;
	public GameObject arrow1Parent = null;
	public Vector3 arrow1Offset = Vector3.zero;
	public TweenPoint.eDirection arrow1Direction = TweenPoint.eDirection.Top;
	public bool bArrow1UICoords = false;

	public GameObject arrow2Parent = null;
	public Vector3 arrow2Offset = Vector3.zero;
	public TweenPoint.eDirection arrow2Direction = TweenPoint.eDirection.Top;
	public bool bArrow2UICoords = false;
}
