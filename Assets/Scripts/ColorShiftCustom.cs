/*
 * Ping-pongs the color between c1 and c2 indefinitely from OnEnable, because each ColorTo names
 * the other method as its oncomplete. With bRandom, each leg instead targets a random opaque color
 * whose channels fall between 0.5 and 1.
 */
using UnityEngine;

public class ColorShiftCustom : MonoBehaviour {

	public float time = 0.0f;
	public Color c1;
	public Color c2;
	public bool bRandom = false;

	void OnEnable()
	{
		ShiftA();
	}

	public void ShiftA()
	{
		Color nc = new Color(c1.r, c1.g, c1.b, c1.a);
		if(bRandom)
		{
			nc = new Color(Random.value * 0.5f + 0.5f, Random.value * 0.5f + 0.5f, Random.value * 0.5f + 0.5f);
		}
		iTween.ColorTo(gameObject, iTween.Hash("color", nc, "time", time, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "ShiftB"));

	}

	public void ShiftB()
	{
		Color nc = new Color(c2.r, c2.g, c2.b, c2.a);
		if(bRandom)
		{
			nc = new Color(Random.value * 0.5f + 0.5f, Random.value * 0.5f + 0.5f, Random.value * 0.5f + 0.5f);
		}
		iTween.ColorTo(gameObject, iTween.Hash("color", nc, "time", time, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "ShiftA"));
	}
}
