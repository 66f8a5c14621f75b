using UnityEngine;

/// <summary>
/// Plays player 2 in the game against the computer, through Gentlemen's own moves. It goes for the
/// beer once it has noticed it, sooner the higher diff is, and jumps the hat in the way of a thrown
/// item that is coming at it. diff runs from 0 (bronze) to 3 (ultra), see Difficulty.
/// </summary>
public class AI : MonoBehaviour
{
	public int diff;
	public float beerNoticeStartTime;

	/// <summary>Seconds from seeing the beer to going for it, by diff.</summary>
	public float[] beerNoticeDelay = new float[] { 3f, 2f, 1f, 0.25f };
	/// <summary>Chance each frame of reacting to an item that is in range, by diff.</summary>
	public float[] dodgeChance = new float[] { 0.02f, 0.05f, 0.1f, 1f };
	/// <summary>How near (in x) a thrown item must come before it is dodged.</summary>
	public float dodgeDistance = 250f;
	/// <summary>How near (in x) the beer must be to count as reached.</summary>
	public float beerReach = 10f;

	private Gentlemen gentleman;
	private bool bBeerSeen = false;

	void Awake()
	{
		gentleman = GetComponent<Gentlemen>();
	}

	void Update()
	{
		if (!gentleman.bAI || GameManager.Inst == null || !GameManager.Inst.bGame)
			return;

		GoForBeer();
		Dodge();
	}

	void GoForBeer()
	{
		GameObject beer = GameManager.Inst.beer;
		if (beer == null || !beer.activeInHierarchy)
		{
			bBeerSeen = false;
			return;
		}
		if (!bBeerSeen)
		{
			bBeerSeen = true;
			beerNoticeStartTime = GameManager.GameTime;
		}
		if (GameManager.GameTime - beerNoticeStartTime < beerNoticeDelay[Mathf.Clamp(diff, 0, beerNoticeDelay.Length - 1)])
			return;

		float dx = beer.transform.position.x - transform.position.x;
		if (dx < -beerReach)
			gentleman.P2MoveLeft();
		else if (dx > beerReach)
			gentleman.P2MoveRight();
	}

	void Dodge()
	{
		if (gentleman.activeHats <= 0 || Random.value > dodgeChance[Mathf.Clamp(diff, 0, dodgeChance.Length - 1)])
			return;

		foreach (ThrownItem item in FindObjectsOfType<ThrownItem>())
		{
			float dx = item.transform.position.x - transform.position.x;
			bool bComing = item.rigidbody != null && item.rigidbody.velocity.x * dx < 0f;
			if (!bComing || Mathf.Abs(dx) > dodgeDistance)
				continue;

			// Selects the hat nearest the item's height, then jumps it.
			int target = 0;
			for (int i = 1; i < gentleman.activeHats && i < gentleman.hats.Count; ++i)
			{
				if (Mathf.Abs(gentleman.hats[i].transform.position.y - item.transform.position.y) < Mathf.Abs(gentleman.hats[target].transform.position.y - item.transform.position.y))
					target = i;
			}
			if (gentleman.currentHat < target)
				gentleman.P2MoveUp();
			else if (gentleman.currentHat > target)
				gentleman.P2MoveDown();
			else
				gentleman.P2Jump();
			return;
		}
	}
}
