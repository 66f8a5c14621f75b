/*
 * After being enabled, waits delay seconds of game time, then lets P1's A button or Return mark
 * the player ready.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public float enableTime = 0;
	public float delay = 0.5f;
	public int players = 0;

	void OnEnable()
	{
		enableTime = GameManager.GameTime;
	}
	
	void Update()
	{			
		if (enableTime + delay < GameManager.GameTime)
		{
			if (InputManager.GetInstance().P1A() || Input.GetKeyDown(KeyCode.Return))
			{
				StartGame();
			}
		}
	}
	
	public void StartGame()
	{
		GameManager.Inst.SetPlayerReady();
	}
}
