/*
 * Eases the main camera toward a goal position and orthographic size that are set from the current
 * hat count. Update moves the camera a fraction zoomSpeed of the way each frame. It also scales
 * the UI by size/540 so the UI keeps the same on-screen size.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public float zoomSpeed;
	
	Vector3 positionGoal;
	float sizeGoal;
	
	public GameObject UI;
	
	private static CameraManager instance;
	public static CameraManager Instance{ get { return instance; } }
	
	/// <summary>
	/// Ratio of the current size to 200 - 21.25 = 178.75.
	/// </summary>
	public float cameraScaledFromStart{ get { return GameCamera.orthographicSize / (200f - cameraTickSize); } }
	
	private float cameraTickDistance = 21.875f;
	private float cameraTickSize = 21.25f;
	
	private Camera GameCamera;
	
	void Awake()
	{
		instance = this;
		GameCamera = Camera.main;
		ResetCamera();
	}
	
	public void ResetCamera()
	{
		// Snaps straight to the goal with no easing: z -1000, size 540, UI scale 1.
		positionGoal = Vector3.back * 1000f;
		sizeGoal = 540f;
		GameCamera.transform.position = positionGoal;
		GameCamera.orthographicSize = sizeGoal;
		UI.transform.localScale = Vector3.one * GameCamera.orthographicSize/540f;
	}
	
	public void ChangeCamera()
	{
		// E.g. 5 hats, hatScale 1, fancy level: y = -350 + 5*21.875 = -240.625 and size = 200 +
		// 4*21.25 = 285; a non-fancy level counts two more hats for y.
		positionGoal = new Vector3( Camera.main.transform.position.x, -350f + (GameManager.Inst.HatNum()+(GameManager.Inst.bFancyLevel?0:2)) * cameraTickDistance * GameManager.Inst.currentHatInfo.hatScale, Camera.main.transform.position.z );
		sizeGoal = 200f + (GameManager.Inst.HatNum()-1)*cameraTickSize * GameManager.Inst.currentHatInfo.hatScale;
	}
	
	public void ChangeCamera( Vector3 pos, int hatNum )
	{
		positionGoal = new Vector3( pos.x, pos.y, Camera.main.transform.position.z );
		sizeGoal = 200f + (hatNum-1)*cameraTickSize * GameManager.Inst.currentHatInfo.hatScale;
	}
	
	public void ChangeCameraImmediate( int hats )
	{
		// Same formula without the non-fancy +2, and applied at once instead of eased.
		positionGoal = new Vector3( Camera.main.transform.position.x, -350f + hats * cameraTickDistance * GameManager.Inst.currentHatInfo.hatScale, Camera.main.transform.position.z );
		sizeGoal = 200f + (hats-1)*cameraTickSize * GameManager.Inst.currentHatInfo.hatScale;
		
		GameCamera.transform.position = positionGoal;
		GameCamera.orthographicSize = sizeGoal;
		UI.transform.localScale = Vector3.one * GameCamera.orthographicSize/540f;
	}
	
	public void Update()
	{
		// Covers a fixed fraction of the remaining distance each frame, so the approach slows near
		// the goal.
		GameCamera.transform.position = Vector3.Lerp(Camera.main.transform.position, positionGoal, zoomSpeed);
		GameCamera.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, sizeGoal, zoomSpeed);
		
		UI.transform.localScale = Vector3.one * GameCamera.orthographicSize/540f;
	}
	
	public void Shake( float amount, float time )
	{
		// Random direction times amount gives the shake offset.
		Vector3 angle = QuavivoMath.AngleToDirection(UnityEngine.Random.Range(0f,360f));
		iTween.ShakePosition( Camera.main.gameObject, angle * amount, time );
	}
}
