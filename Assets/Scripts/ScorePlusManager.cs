/*
 * Pools ScorePlus labels through a static instance that Awake sets. CreateScore takes a queued
 * label or instantiates a new one, places it under the UI object and calls Init on it.
 * DeactivateScorePlus hides a label and moves it back to the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScorePlusManager : MonoBehaviour {
	private static ScorePlusManager instance;
	
	public List<ScorePlus> scoreQueue;
	public List<ScorePlus> activeScore;
	
	public GameObject scorePlusPrefab;
	public GameObject UI;
	
	public static ScorePlusManager Instance
	{
		get{ return instance; }
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void CreateScore( Vector3 pos, int score, Color color )
	{
		ScorePlus temp;
		
		// An empty queue makes the pool grow by one instance; queued labels are reused first,
		// oldest first.
		if (scoreQueue.Count < 1)
		{
			temp = ((GameObject)Instantiate(scorePlusPrefab)).GetComponent<ScorePlus>();
			activeScore.Add( temp );
		}
		else
		{
			temp = scoreQueue[0];
			scoreQueue.RemoveAt( 0 );
			activeScore.Add( temp );
			temp.gameObject.SetActive( true );
		}
		temp.transform.parent = UI.transform;
		temp.transform.localScale = Vector3.one;
		// Only x and y come from pos; the label keeps its own z.
		temp.transform.position = new Vector3( pos.x, pos.y, temp.transform.position.z );
		temp.GetComponent<ScorePlus>().Init( score, color );
	}
	
	public void DeactivateScorePlus( ScorePlus scorePlus )
	{
		scorePlus.gameObject.SetActive( false );
		activeScore.Remove( scorePlus );
		scoreQueue.Add( scorePlus );
	}
}
