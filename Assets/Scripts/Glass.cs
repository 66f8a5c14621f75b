/*
 * Scrolls the main texture with the object's x position, mapping x from -screenSize.x to
 * screenSize.x onto offsets 0 to 1; Start sets the tiling first.
 */
using UnityEngine;

public class Glass : MonoBehaviour
{
	public Vector2 screenSize;
	public Vector2 imageSize;

	void Start()
	{
		screenSize = GameManager.Inst.ScreenSize;
		renderer.material.SetTextureScale( "_MainTex", new Vector2( imageSize.y * 0.25f / screenSize.y, .75f ) );
	}
		
	void Update()
	{
		renderer.material.SetTextureOffset( "_MainTex", new Vector2( ( this.transform.position.x + screenSize.x )/ 2 / screenSize.x, 0 ) );
	}
}
