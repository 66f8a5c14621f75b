/*
 * Flies a thrown dart, or a shuttlecock on the picnic level, in a straight line along its own
 * heading while it spins. The heading turns over time, so the path curves. Init sets up a normal
 * hittable throw. Preline sets up a faster, invisible version that cannot collide and leaves a
 * different trail. Both pick a starting angle and spin direction from which side of the screen the
 * item starts on. FixedUpdate then sets the speed on every physics step until bFalling is set.
 */
using UnityEngine;

public class Dart : ThrownItem
{
    bool bPreline = false;
    float speedMod;
    public float hatNumPerc;
    public float hatSizePerc;

    public GameObject preline;

    public override void Init()
    {
        bPreline = false;
        bFalling = false;
        rigidbody.useGravity = false;

        speedMod = GameManager.Inst.widthScale;

        // The spin is weakened as HatNum grows. For example, HatNum 10 with hatNumPerc 1 gives
        // 0.019444443 × 10 × 0.45 ≈ 0.0875 subtracted from torque.
        float torqueMod = 0.019444443f * (GameManager.Inst.HatNum() * hatNumPerc * 0.45f);
        if (transform.position.x > 0)
        {
            bFromLeft = false;
            // On the right side it starts pointing at -30°. On the left it starts at -150°, and
            // the spin is mirrored so both sides curve symmetrically.
            transform.rotation = Quaternion.Euler( Vector3.forward * -30f );
            rigidbody.angularVelocity = new Vector3(0, 0, torque - torqueMod);
        }
        else
        {
            bFromLeft = true;
            transform.rotation = Quaternion.Euler(Vector3.forward * -150f);
            rigidbody.angularVelocity = new Vector3(0, 0, -torque + torqueMod);
        }
        collider.enabled = true;


        trail = (GameObject)Instantiate(trailPrefab);
        trail.transform.parent = transform;
        trail.transform.localPosition = Vector3.forward;


        switch (GameManager.Inst.level)
        {
            case eLevel.Bar:
                GetComponent<SuperSprite>().PlayAnim("Dart");
                // The integer Random.Range excludes its maximum, so this picks frame 0 to 7. The
                // picnic case picks 0 to 3.
                GetComponentInChildren<PackedSprite>().SetCurFrame(Random.Range(0, 8));
                break;
            case eLevel.Picnic:
                GetComponent<SuperSprite>().PlayAnim("ShuttleCock");
                GetComponentInChildren<PackedSprite>().SetCurFrame(Random.Range(0, 4));
                break;
        }
    }

    public virtual void Preline()
    {
        bPreline = true;
        bFalling = false;
        rigidbody.useGravity = false;

        speedMod = GameManager.Inst.widthScale;

        // Shifts the item down and one unit along z before it flies.
        transform.Translate(0, -10, 1);

        float torqueMod = 0.019444443f * (GameManager.Inst.HatNum() * hatNumPerc * 0.45f);
        if (transform.position.x > 0)
        {
            bFromLeft = false;
            transform.rotation = Quaternion.Euler(Vector3.forward * -30f);
            // Spins four times as fast as Init, matching the 4× speed in FixedUpdate, so the path
            // has the same shape.
            rigidbody.angularVelocity = new Vector3(0, 0, 4 * (torque - torqueMod));
        }
        else
        {
            bFromLeft = true;
            transform.rotation = Quaternion.Euler(Vector3.forward * -150f);
            rigidbody.angularVelocity = new Vector3(0, 0, 4 * (-torque + torqueMod));
        }
        collider.enabled = false;


        trail = (GameObject)Instantiate(prelineTrailPrefab);
        trail.transform.parent = transform;
        trail.transform.localPosition = Vector3.forward;

        GetComponent<SuperSprite>().PlayAnim("Blank");
    }

    void FixedUpdate()
    {
        if (!bFalling)
        {
            if (!bPreline)
            {
                // The velocity is rebuilt from the current z angle on every step, so the angular
                // velocity steers the flight. Once bFalling is true, the velocity is left to the
                // physics engine.
                rigidbody.velocity = QuavivoMath.AngleToDirection(transform.eulerAngles.z) * speed * speedMod;
            }
            else
            {
                rigidbody.velocity = QuavivoMath.AngleToDirection(transform.eulerAngles.z) *4f* speed * speedMod;
            }
        }
    }

    public override bool IsVisible()
    {

        // Visible if any child carrying a PackedSprite is being rendered by some camera. Other
        // children, such as the trail, are ignored.
        foreach (Transform child in transform)
        {
            if (child.GetComponent<PackedSprite>() != null)
            {
                if (child.renderer.isVisible)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void OnDisable()
    {

    }
}
