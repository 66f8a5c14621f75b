/*
 * Shows a floating "+score" label that rises and changes alpha for a set time. ScorePlusManager
 * calls Init when it takes the label from its pool, and Update hands the label back to the manager
 * when the time runs out.
 */
using UnityEngine;

public class ScorePlus : MonoBehaviour {
	
	
	public SpriteText[] text;
	public float speed;
	public float length;
	float lengthStart = 0;
	
	void Awake () {
	}
	
	public void Init( int num, Color color )
	{
		gameObject.SetActive( true );
		lengthStart = Time.realtimeSinceStartup;
		text[0].color = color;
		foreach( SpriteText t in text )
			t.Text = "+" + num;
	}
	
		
	// Update is called once per frame
	void Update () {
		if( gameObject.activeInHierarchy )
		{
			if( lengthStart + length < Time.realtimeSinceStartup )
			{
				ScorePlusManager.Instance.DeactivateScorePlus( this );
			}
			else
			{
				transform.Translate( Vector3.up * speed * Time.smoothDeltaTime, Space.Self );
				// Alpha is the fraction of the time used so far, so the text goes from clear to
				// opaque; with length 2 and 0.5s gone, alpha is 0.25.
				float percent = ( Time.realtimeSinceStartup - lengthStart ) / length;
				foreach( SpriteText t in text )
					t.color = new Color( t.color.r, t.color.g, t.color.b, percent );
			}
		}
	}
}
