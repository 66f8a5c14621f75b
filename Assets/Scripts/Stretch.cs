/*
 * Resizes this object's sprite to GameManager's screen size on enable and again on every fixed
 * step, so it follows size changes.
 */
using UnityEngine;

public class Stretch : MonoBehaviour {
    SpriteBase sprite;

    void OnEnable() {
        sprite = GetComponent<SpriteBase>();
        UpdateSize();
    }

    public void FixedUpdate() {
        UpdateSize();
    }

    public void UpdateSize() {
        sprite.width = GameManager.Inst.ScreenSize.x;
        sprite.height = GameManager.Inst.ScreenSize.y;
    }
}
