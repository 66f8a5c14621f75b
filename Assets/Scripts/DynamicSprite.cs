using UnityEngine;
using System.Collections;

/// <summary>
/// Puts a texture downloaded from ImageURL onto the child MeshRenderer once the download finishes.
/// </summary>
public class DynamicSprite : MonoBehaviour
{
	public string ImageURL = string.Empty;
	public MeshRenderer RendererToUse;
	public bool bImageSet;

	private WWW ImageLoader;

	public void Awake()
	{
		RendererToUse = gameObject.GetComponentInChildren<MeshRenderer>();
	}

	public void SetURL( string NewImageURL )
	{
		ImageURL = NewImageURL;
		// A coroutine is started for each call. Update reads only the latest ImageLoader, and
		// sets the new image once it is in.
		bImageSet = false;
		StartCoroutine( "LoadImage" );
	}

	IEnumerator LoadImage()
	{
		if ( ImageLoader != null )
		{
			ImageLoader.Dispose();
		}
		ImageLoader = new WWW(ImageURL);
		Debug.Log( "Trying to load the image " + ImageURL );
		yield return ImageLoader;
	}

	public virtual void Update()
	{
		// bImageSet is set on failure too, so a failed load is logged once and never retried by
		// this object.
		if ( !bImageSet && ImageLoader != null && ImageLoader.isDone )
		{
			if ( ImageLoader.error != null && ImageLoader.error != string.Empty)
			{
				Debug.Log ( "Encountered error " + ImageLoader.error );
				bImageSet = true;
				return;
			}
			Debug.Log( "Image loaded " + ImageURL );
			RendererToUse.material.mainTexture = ImageLoader.texture;
			bImageSet = true;
		}
	}
}
