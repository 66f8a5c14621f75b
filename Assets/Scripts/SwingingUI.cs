/*
 * Each time the object is enabled, it resets its rotation and waits the given delay. Then it
 * punches its rotation around x, plays a whip sound, plus another sound for the last sign, and can
 * jolt a PunchUI to the left or right.
 */
using UnityEngine;
using System.Collections;

public class SwingingUI : MonoBehaviour {

	public float force;
	public float time;
	public float delay;

	public bool bLeft;
	public bool bPunchParent;
	public bool bHalfImpact;

	public bool bLastSign;

	public PunchUI post;

	void OnEnable() {
        // Starts from no rotation, so a swing cut short by a disable does not begin tilted.
        ResetRotationTween();
		StartCoroutine(DelaySwing());
	}

	public IEnumerator DelaySwing() {
		yield return new WaitForSeconds(delay);
		
		iTween.PunchRotation(gameObject, iTween.Hash("x", force, "time", time));

		AudioManager.Instance.Play("Whip");
		if(bLastSign) {
			AudioManager.Instance.Play("LastSign");
		}
		
		// post must be assigned when bPunchParent is set. bHalfImpact sends 0.5 instead of 1.
		if(bPunchParent) {
			if(bLeft) {
				post.PunchLeft(bHalfImpact ? 0.5f : 1f);
			} else {
				post.PunchRight(bHalfImpact ? 0.5f : 1f);
			}
		}
	}

    public void ResetRotationTween() {
        transform.localRotation = Quaternion.identity;
    }

    void OnDisable() {
        if(GetComponent<iTween>()) {
            Destroy(GetComponent<iTween>());
        }

        if(GetComponent<iTween>()) {
            Destroy(GetComponent<iTween>());
        }
    }
}
