/*
 * Moves this object sideways so it stays the same distance from the nearer screen edge when the
 * real scaled width differs from the designed width, or in relative mode scales its x by the
 * screen-width ratio. Snap runs once in Start, and again on the next FixedUpdate after Dirty is
 * called. The first position it sees is kept as the reference for every later snap.
 */
using UnityEngine;

public class SnapToEdge : MonoBehaviour {

    public float manualScale = 1;
    public bool bRelative = false;
    Vector3 startPos = Vector3.zero;
    float distanceFromEdge;
    Vector3 lastPos = Vector3.zero;
    bool bDirty;

    void Start() {
        Snap();
    }


    public void FixedUpdate() {
        if(bDirty) {
            Snap();
        }
    }

    public void Dirty() {
        bDirty = true;
    }

    public void Snap() {
        if(GameManager.Inst) {
            // A zero startPos means no reference has been captured yet, so an object placed
            // exactly at the origin is captured again on every call.
            if(startPos == Vector3.zero) {
                startPos = transform.position;
            }

            float maxWidth = GameManager.Inst.scaledWidth;
            float designedWidth = GameManager.Inst.designedScreenWidth;

            Vector3 newPosition = Vector3.zero;

            if (bRelative) {
                float scale = (float)Screen.width/designedWidth;
                newPosition = new Vector3(startPos.x * scale * manualScale, startPos.y, transform.position.z);
            }
            else if (startPos.x > 0) {
                // Right-side case, with designed width 1000 and startPos.x 450: distanceFromEdge
                // is 50, and with scaledWidth 1200 and manualScale 1 the new x is 600 - 50 = 550.
                distanceFromEdge = (GameManager.Inst.designedScreenWidth / 2f) - startPos.x;
                newPosition = new Vector3((maxWidth/2f*manualScale) - distanceFromEdge, startPos.y, startPos.z);
            }
            else {
                // Left-side case, mirrored. For startPos.x -450 the distance is -50, and the new x
                // is -600 + 50 = -550.
                distanceFromEdge = (-GameManager.Inst.designedScreenWidth / 2f) - startPos.x;
                newPosition = new Vector3((-(maxWidth/2f*manualScale)) - distanceFromEdge, startPos.y, startPos.z);
            }

            if(lastPos == newPosition) {
                return;
            }

            transform.position = newPosition;

            lastPos = newPosition;
            bDirty = false;
        }
    }
}
