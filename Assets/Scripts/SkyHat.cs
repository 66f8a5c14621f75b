using UnityEngine;

/// <summary>
/// Flying hat that drifts left across the screen while spinning and hands itself back to
/// GameManager once it leaves view or reaches the bounds trigger.
/// </summary>
public class SkyHat : MonoBehaviour {

    public float speed;
    public bool bP1Hat = true;  // a little hacky

    // for some reason, OnBecameInvisible() keeps getting triggered immediately after OnEnable and before anything actually becomes visible
    // so we have to track bWasVisible so SkyHat(s) don't get reclaimed right away
    public bool bWasVisible;
    // due to OnEnable/OnDisable being triggered when the player activates/deactivates the parent object, we can't just change hat speed directly in the Hat definitions (in GameManager)
    // therefore, we need the following boolean to delay its LateEnable so we can use GameManager.Inst.currentHatInfo
    bool bLateEnable;

    void OnBecameVisible() { bWasVisible = true; }
    /// <summary>
    /// Reclaims only after a real visible period; the bWasVisible guard ignores the early invisible
    /// callback described above.
    /// </summary>
    void OnBecameInvisible() { if (bWasVisible) { GameManager.Inst.DeactivateSkyHat(this); } }

    /// <summary>
    /// Runs on every reuse from the pool, so all per-flight state is reset here rather than in
    /// Start.
    /// </summary>
    void OnEnable() {
        bLateEnable = true;
        bWasVisible = false;

        // Velocity is scaled by widthScale so that crossing time stays the same on wider screens;
        // positive speed moves the hat to the left.
        rigidbody.velocity = new Vector3(-speed * GameManager.Inst.widthScale, 0, 0);

        // One full turn per second, looping until OnDisable removes the tween.
        iTween.RotateBy(gameObject, iTween.Hash("z", 1f, "time", 1f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
    }
    void OnDisable() {
        // The looping tween component would otherwise survive deactivation, and a second one would
        // stack on the next enable.
        if (GetComponent<iTween>()) {
            Destroy(GetComponent<iTween>());
        }
        // Pooled hats go back to the default player-one state, so a reused hat never carries the
        // last owner.
        bP1Hat = true;
    }

    void OnTriggerEnter(Collider other) {
        if (other.name == "HatBounds") {
            GameManager.Inst.DeactivateSkyHat(this);
        }
    }

    void Update() {
        LateEnable();
    }

    /// <summary>
    /// The frame is applied on the first Update rather than in OnEnable, so it reads the current
    /// hat info after activation has settled.
    /// </summary>
    void LateEnable() {
        if (bLateEnable) {
            bLateEnable = false;

            HatCollection.SetCurFrame(gameObject, GameManager.Inst.currentHatInfo.animFrame);
        }
    }
}
