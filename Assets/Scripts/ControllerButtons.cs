/*
 * Registers the button with ButtonManager each time it is enabled, polling every frame until the
 * manager exists, and removes it on disable. A first button also takes focus one frame after the
 * manager appears, and scrolling buttons register half a second late. Awake sets an override flag
 * for each assigned neighbour. Position reports startPos, which Awake fills from the transform if
 * it is still zero, unless bUseStartPos is cleared.
 */
using UnityEngine;
using System.Collections;

public class ControllerButtons : MonoBehaviour
{
	public enum eDirection
	{
		Left,
		Right,
		Up,
		Down
	};

	public bool bFirstButton;
	public bool bPopupButton;
	public bool bStartButton;
	public bool bBackButton;
	public bool bScrollingButton;
	public bool bP2Button;
	public eDirection pointerDirection;

	public AutoSpriteControlBase Left;
	public AutoSpriteControlBase Right;
	public AutoSpriteControlBase Up;
    public AutoSpriteControlBase Down;

	[HideInInspector]
	public bool bOverrideLeft;
	[HideInInspector]
	public bool bOverrideRight;
    [HideInInspector]
    public bool bOverrideUp;
    [HideInInspector]
    public bool bOverrideDown;

	public Vector3 Position
	{
		get
		{
			if(bUseStartPos)
			{
				return startPos;
			}
			else
			{
				return transform.position;
			}
		}
	}

	public Vector3 startPos;
	public bool bUseStartPos = true;
	void Awake()
	{
		if(startPos == Vector3.zero)
		{
			startPos = transform.position;
		}
		if(Left != null)
			bOverrideLeft = true;
        if (Right != null)
            bOverrideRight = true;
		if(Up != null)
			bOverrideUp = true;
        if (Down != null)
            bOverrideDown = true;
	}

	void OnEnable()
	{
		if(bFirstButton)
		{
			StartCoroutine("SetAsFirstButton");
		}
		StartCoroutine("AddToManager");
	}
	
	IEnumerator SetAsFirstButton()
	{
		while(ButtonManager.Instance == null)
		{
			yield return null;
		}
		yield return null;
		ButtonManager.Instance.SetCurrentButton(GetComponent<AutoSpriteControlBase>());

	}

	IEnumerator AddToManager()
	{
		while(ButtonManager.Instance == null)
		{
			yield return null;
		}
		if(bScrollingButton)
		{
			yield return new WaitForSeconds(0.5f);
		}
		ButtonManager.Instance.Add(this);
	}

	/// <summary>
	/// There is no manager to leave before it exists, or once it is destroyed at teardown.
	/// </summary>
	void OnDisable()
	{
		if(ButtonManager.Instance != null)
		{
			ButtonManager.Instance.Remove(this);
		}
	}

}
