using UnityEngine;

/// <summary>
/// The "unlock" caption under the next hat on the settings screen, hidden until it is activated.
/// </summary>
public class UnlockHatText : MonoBehaviour
{
	public void ActivateText()
	{
		foreach (SpriteText text in GetComponentsInChildren<SpriteText>(true))
			text.gameObject.SetActive(true);
	}
}
