/*
 * Pins this sprite in place each frame, either at a fixed offset from the AttachTo sprite or at a
 * fixed gap from the nearest screen edge. Awake converts the real resolution into units where the
 * height is 1080. The stored gaps are measured then, or in Start when there is no AttachTo.
 * LateUpdate rebuilds the position from those gaps, so on wider screens edge-anchored sprites move
 * out with the edges.
 */
using UnityEngine;

public class Offset : MonoBehaviour
{
    public SpriteBase AttachTo;

    private SpriteBase sprite;
    /// <summary>
    /// Offsets are divided by the absolute local scale when stored and multiplied back when used,
    /// so the offset grows or shrinks with this object's scale.
    /// </summary>
    private float xDistanceFromEdge, yDistanceFromEdge;
    private float scaledWidth, scaledHeight;
    private float designedScreenWidth;

    // Use this for initialization
    public virtual void Awake()
    {
        sprite = GetComponent<SpriteBase>();
        // scale the resolution to the designed height of 1080
        float ratio = 1080.0f / Screen.height;
        scaledWidth = Screen.width * ratio;
        scaledHeight = Screen.height * ratio;
        // The layout is designed at 4:3 over 1080 units, so this is always 1440.
        designedScreenWidth = (scaledHeight / 3) * 4;

        if (AttachTo != null)
        {
            if (transform.position.x > AttachTo.transform.position.x)
            {
                // Both branches compute the same signed offset. For example, an anchor at x=100
                // and this object at x=40 with scale 2 give (100-40)/2 = 30.
                xDistanceFromEdge = (AttachTo.transform.position.x - transform.position.x) / Mathf.Abs(transform.localScale.x);
            }
            else
            {
                xDistanceFromEdge = (AttachTo.transform.position.x - transform.position.x) / Mathf.Abs(transform.localScale.x);
            }
            if (transform.position.y > AttachTo.transform.position.y)
            {
                yDistanceFromEdge = (AttachTo.transform.position.y - transform.position.y) / Mathf.Abs(transform.localScale.y);
            }
            else
            {
                yDistanceFromEdge = (AttachTo.transform.position.y - transform.position.y) / Mathf.Abs(transform.localScale.y);
            }
        }
    }

    void Start()
    {
        sprite = GetComponent<SpriteBase>();
        // Start runs after Awake, so designedScreenWidth is already set here.
        if (AttachTo == null)
        {
            if (transform.position.x > 0)
            {
                // Example: x=600, width 100, scale 1. The left edge is at 550, so the value is
                // 720-550 = 170, which is a 70-unit gap from the sprite's right edge to the design
                // edge.
                xDistanceFromEdge = designedScreenWidth / 2 - (transform.position.x - sprite.width / 2 * Mathf.Abs(transform.localScale.x));
            }
            else
            {
                xDistanceFromEdge = -(designedScreenWidth / 2) - (transform.position.x - sprite.width / 2 * Mathf.Abs(transform.localScale.x));
            }
            if (transform.position.y > 0)
            {
                yDistanceFromEdge = 1080 / 2 - (transform.position.y - sprite.height / 2 * Mathf.Abs(transform.localScale.y));
            }
            else
            {
                yDistanceFromEdge = -(1080 / 2) - (transform.position.y - sprite.height / 2 * Mathf.Abs(transform.localScale.y));
            }
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the anchor's movement this frame is already
        // applied when the offset is restored.
        if (AttachTo != null)
        {
            if (transform.position.x > AttachTo.transform.position.x)
            {
                float xPosition = AttachTo.transform.position.x - xDistanceFromEdge * Mathf.Abs(transform.localScale.x);
                transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
            }
            else
            {
                float xPosition = AttachTo.transform.position.x - xDistanceFromEdge * Mathf.Abs(transform.localScale.x);
                transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
            }
            if (transform.position.y > AttachTo.transform.position.y)
            {
                float yPosition = AttachTo.transform.position.y - yDistanceFromEdge * Mathf.Abs(transform.localScale.y);
                transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);
            }
            else
            {
                float yPosition = AttachTo.transform.position.y - yDistanceFromEdge * Mathf.Abs(transform.localScale.y);
                transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);
            }
        }
        else
        {
            if (transform.position.x > 0)
            {
                // Continuing the example on a 1920-wide screen: 960-(170-50) = 840. The right edge
                // lands at 890, which keeps the 70-unit gap to the new edge at 960.
                float xPosition = scaledWidth / 2 - (xDistanceFromEdge - (sprite.width / 2) * Mathf.Abs(transform.localScale.x));
                transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
            }
            else
            {
                // With x exactly 0 the negative branch is used. Example: x=-600 stored -70, giving
                // -960-(-70-50) = -840.
                float xPosition = -(scaledWidth / 2) - (xDistanceFromEdge - sprite.width / 2 * Mathf.Abs(transform.localScale.x));
                transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
            }
            if (transform.position.y > 0)
            {
                // The vertical axis uses the fixed 1080 height, so 1080/2 is the integer 540.
                float yPosition = 1080 / 2 - (yDistanceFromEdge - sprite.height / 2 * Mathf.Abs(transform.localScale.y));
                transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);
            }
            else
            {
                float yPosition = -(1080 / 2) - (yDistanceFromEdge - sprite.height / 2 * Mathf.Abs(transform.localScale.y));
                transform.position = new Vector3(transform.position.x, yPosition, transform.position.z);
            }
        }
    }
}
