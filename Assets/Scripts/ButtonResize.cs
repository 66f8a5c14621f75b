/*
 * Each frame sets the scale to GameManager's ButtonSize, keeping the x and y signs captured at
 * Awake, so mirrored buttons stay mirrored.
 */
using UnityEngine;

public class ButtonResize : Offset
{
	float xPol;
	float yPol;
	
	public ButtonResize() {}
	
	public override void Awake()
	{
		xPol =  transform.localScale.x > 0?1:-1;
		yPol = transform.localScale.y > 0?1:-1;
		base.Awake();
	}
	
	void Update() {
		transform.localScale = new Vector3(GameManager.Inst.ButtonSize * xPol, GameManager.Inst.ButtonSize * yPol, GameManager.Inst.ButtonSize);
	}
}
