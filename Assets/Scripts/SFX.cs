using UnityEngine;

public class SFX : MonoBehaviour {
	bool bStarted = false;
	public GameObject followTarget;
	
	void OnEnable()
	{
		// A pooled effect starts over each time it is taken from the pool.
		bStarted = false;
	}
	
	void Update()
	{
		if (gameObject.audio.isPlaying == false)
		{
			if (bStarted)
			{
				// bStarted keeps a clip that has not started yet from being sent back to the pool
				// on its first frame.
				AudioManager.Instance.DeactivateSFX(this);	
			}
		}
		else
		{
			bStarted = true;
			
			if (followTarget != null)
			{
				//Die if the parent is no longer active.
				if (followTarget.activeInHierarchy == false){
					AudioManager.Instance.DeactivateSFX(this);
					followTarget = null;
				}else{
					// Pan spreads x over half the scaled width, so x at the screen edge gives -1
					// or 1 when the centre is 0.
					gameObject.audio.pan = followTarget.transform.position.x/(GameManager.Inst.scaledWidth/2);
				}
			}
		}
	}
	
}
