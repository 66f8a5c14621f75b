/*
 * Plays the cannon intro. After the instructions report ready, the first cannon sprays decorative
 * hats and the second fires the players, each after its own delay. The players tween to their
 * landing points while the scene slides down. Spinning hats then fly in and are replaced by real
 * hats added to each player. Player2 is skipped in Score mode. OnDisable restores the start
 * position so the sequence can replay.
 */
using System.Collections;
using UnityEngine;

public class Cannon : MonoBehaviour 
{	
	public PackedSprite cannon1, cannon2;
	public Particle hats;
	
	public GameObject hatPrefab;
	
	public float cannon1Delay, cannon1FireDelay;
	public float cannon2Delay, cannon2FireDelay;
	public float force;
	
	public float moveDownTime;
	
	private float levelStart;
	
	private bool bShotHats, bShotPlayer;
	
	private bool bStart;
	
	private Vector3 startPos;
	
	void Awake()
	{
		startPos = transform.position;
	}
	
	void OnEnable()
	{
		bStart = bShotHats = bShotPlayer = false;
		// Parks Player1 far off-screen until the cannon fires them.
		GameManager.Inst.Player1.transform.position = new Vector3( 9999f, 9999f, GameManager.Inst.Player1.transform.position.z );
		cannon1.RevertToStatic();
		cannon2.RevertToStatic();
	}

	void Update () 
	{	
		if( !bStart )
		{
			// Delays are measured in GameManager.GameTime from the moment the instructions report
			// ready.
			if( GameManager.Inst.instructions.ReadyUp() )
			{
				levelStart = GameManager.GameTime;
				bStart = true;
			}
		}
		else
		{
			// Each cannon fires once per enable; OnEnable resets the flags.
			if( !bShotHats && levelStart + cannon1Delay < GameManager.GameTime )
			{
				bShotHats = true;
				cannon1.PlayAnim(0);
				StartCoroutine( "DelayedHats" );
			}
			if( !bShotPlayer && levelStart + cannon2Delay < GameManager.GameTime )
			{
				bShotPlayer = true;
				cannon2.PlayAnim(0);
				StartCoroutine( "DelayedPlayer" );
			}
		}
	}
	
	IEnumerator DelayedHats()
	{
		yield return new WaitForSeconds(cannon1FireDelay);
		AudioManager.Instance.Play( "Cannon" );
		for( int i = 0; i < 10; i++ )
		{
			GameObject go = (GameObject)Instantiate( hatPrefab, 
											  			new Vector3( cannon1.transform.position.x + 30f, cannon1.transform.position.y + 30f, cannon1.transform.position.z + 5f ), 
											  			Quaternion.Euler( 0f, 0f, UnityEngine.Random.value * 360 ) );
			// Swapping Hat for CannonHat turns these into decorative hats that remove themselves
			// after leaving view.
			Destroy( go.GetComponent<Hat>() );
			go.AddComponent<CannonHat>();
			// Launch angle is 30–60 degrees, and speed is 0.9–1.3 times force.
			go.rigidbody.velocity = QuavivoMath.AngleToDirection(UnityEngine.Random.Range( 30f, 60f ))*UnityEngine.Random.Range( force*0.9f, force*1.3f );
		}
	}
	
	IEnumerator DelayedPlayer()
	{
		yield return new WaitForSeconds(cannon2FireDelay);
		AudioManager.Instance.Play( "Cannon" );
		StartCoroutine( AudioManager.Instance.PlayFade( "Flying", true, 0f, 0f, 0.5f, 6f, 10f ) );
		AudioManager.Instance.PlayMusic("Cannon");
		
		ShootPlayer(1);
		// Score mode has one player, so Player2 is only launched and given a hat outside it.
		if( GameManager.Inst.gameMode != eGameMode.Score )
			ShootPlayer(2);
		
		foreach( Transform t in transform )
		{
			if( t.GetComponent<ScrollingBackground>() ) t.GetComponent<ScrollingBackground>().Move();
		}
		
		// Slides the whole cannon scene down to y -1080; OnDisable puts it back and removes this
		// tween.
		iTween.MoveTo( gameObject, iTween.Hash(
									"y", -1080,
									"time", moveDownTime,
									"easetype", iTween.EaseType.easeOutCubic
		));
		
		yield return new WaitForSeconds(2f);
		
		// Two seconds later a spinning hat enters at x 960 and travels left at 500; the second
		// player's hat is a little faster and sits in front at z -1.
		GameObject go = (GameObject)Instantiate( hatPrefab, 
								  			new Vector3( 960f, -280f, 0), 
								  			Quaternion.Euler( 0f, 0f, UnityEngine.Random.value * 360 ) );
		Destroy( go.GetComponent<Hat>() );
		go.AddComponent<CannonHat>();
		go.rigidbody.velocity = Vector3.left*500f;
		iTween.RotateBy( go, iTween.Hash(
											"z",1f,
											"time",1f,
											"easetype",iTween.EaseType.linear,
											"looptype",iTween.LoopType.loop
			));
		
		GameObject go2 = null;
		if( GameManager.Inst.gameMode != eGameMode.Score )
		{
			go2 = (GameObject)Instantiate( hatPrefab, 
								  			new Vector3( 960f, -280f, -1f), 
								  			Quaternion.Euler( 0f, 0f, UnityEngine.Random.value * 360 ) );
			Destroy( go2.GetComponent<Hat>() );
			go2.AddComponent<CannonHat>();
			go2.rigidbody.velocity = Vector3.left*550f;
			iTween.RotateBy( go2, iTween.Hash(
												"z",1f,
												"time",1f,
												"easetype",iTween.EaseType.linear,
												"looptype",iTween.LoopType.loop
				));
		}
		
		yield return new WaitForSeconds(2f);
		
		// Four seconds after the players are fired, the flying hats are swapped for real hats
		// added to the players' stacks.
		Destroy( go );
		GameManager.Inst.Player1.AddHat();
		
		if( GameManager.Inst.gameMode != eGameMode.Score )
		{
			Destroy( go2 );
			GameManager.Inst.Player2.AddHat();
		}
	}
	
	void ShootPlayer( int playerIndex )
	{
		Gentlemen player;
		Vector3 end;
		
		// Player1 lands at x -50 and Player2 at x -150, both at y -394.
		if( playerIndex == 1 )
		{
			player = GameManager.Inst.Player1;
			end = new Vector3( -50f, -394f, player.gameObject.transform.position.z );
		}
		else
		{
			player = GameManager.Inst.Player2;
			end = new Vector3( -150f, -394f, player.gameObject.transform.position.z );
		}
		
		// Starts just right of cannon2, tilted 45 degrees, and reaches the landing point in 2 s.
		// It shrinks to 0.8 over the next 2 s and is upright by 4 s.
		player.transform.position = new Vector3( cannon2.transform.position.x + 20f, cannon2.transform.position.y, player.transform.position.z );
		player.transform.eulerAngles = new Vector3(0f,0f,45f);
		iTween.MoveTo( player.gameObject, iTween.Hash(
										"position", end,
										"time", 2f,
										"easetype", iTween.EaseType.linear
		));
		
		iTween.ScaleTo( player.gameObject, iTween.Hash(
											"scale", new Vector3( 0.8f, 0.8f, 1f ),
											"time", 2f,
											"easetype", iTween.EaseType.linear,
											"delay", 2f
		));
		
		iTween.RotateTo( player.gameObject, iTween.Hash(
										"z", 0f,
										"time", 4f,
										"easetype", iTween.EaseType.easeOutCubic
		));
	}
	
	void OnDisable()
	{
		transform.position = startPos;
		// Removing the tween stops an unfinished move from dragging the object away from startPos
		// after it is enabled again.
		if( GetComponent<iTween>() )
			Destroy( GetComponent<iTween>() );
	}
}
