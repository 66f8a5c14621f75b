/*
 * Slides an object left by xDistance in local x with iTween, looping back if bLoop is set.
 * Enabling the object puts it back at its Awake position and starts again, and disabling it
 * removes the tween.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour {
	
	public float xDistance;
	Vector3 startPos;
	public bool bScrolling = true;
	public bool bLoop = true;
	public float time = 2;
	
	void Awake()
	{
		startPos = transform.position;
	}
	
	void Start ()
	{
		// OnEnable runs before Start and has usually added the tween already, so this check keeps
		// a second one from starting.
		if(bScrolling && GetComponent<iTween>() == null)
		{
			Move();
		}
	}

    public void Move()
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x - xDistance, "time", time, "easetype", iTween.EaseType.linear, "looptype", ((bLoop)?iTween.LoopType.loop:iTween.LoopType.none), "islocal", true));
    }
	
	void OnEnable()
	{
		transform.position = startPos;
		if(bScrolling)
		{
			Move();
		}
	}
	
	void OnDisable()
	{
		if(GetComponent<iTween>())
		{
			Destroy(GetComponent<iTween>());
		}
	}
}
