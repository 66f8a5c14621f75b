/*
 * Copies sourceText's text into this object's SpriteText every frame.
 */
using UnityEngine;

public class CopyText : MonoBehaviour
{
	public SpriteText sourceText;
	SpriteText myText;
	void Awake()
	{
		myText = GetComponent<SpriteText>();
	}
	void Update()
	{
		myText.Text = sourceText.Text;
	}
}
