/*
 * Sizes this camera's viewport to start at the left edge of the image sprite placed at the button
 * sprite's x, and to span the image's width as a fraction of the main camera's view.
 */
using UnityEngine;

public class ScaleViewport : MonoBehaviour {
	public Camera mainCamera;
	public AutoSpriteBase buttonSprite;
	public AutoSpriteBase imgSprite;
	
	// Use this for initialization
	void Start () 
	{
		Camera myCamera = GetComponent<Camera>();
		Vector3 buttonPos = mainCamera.WorldToViewportPoint( new Vector3( 
			buttonSprite.transform.position.x - imgSprite.width/2, 0, 0 ) );
		// World width the main camera shows; for example, orthographic size 5 at 16:9 gives about
		// 17.8 units.
		float bestCamWidth = mainCamera.orthographicSize*2*(((float)Screen.width)/((float)Screen.height));

		myCamera.rect = new Rect( buttonPos.x, myCamera.rect.y, imgSprite.width/bestCamWidth, myCamera.rect.height );
	}
	
}
