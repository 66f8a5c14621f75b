using System.Collections;
using UnityEngine;

/// <summary>
/// Pops up behind the bar at a given x and, after serveDelay, puts the beer out there. He counts
/// as active until the beer is out, so that no second bartender is sent meanwhile.
/// </summary>
public class Bartender : MonoBehaviour
{
	public bool bActive;
	public float serveDelay = 1f;

	public void Popup(float x)
	{
		bActive = true;
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		gameObject.SetActive(true);
		StartCoroutine(Serve());
	}

	IEnumerator Serve()
	{
		yield return new WaitForSeconds(serveDelay);
		GameManager.Inst.SpawnBeer(transform.position.x);
		bActive = false;
		gameObject.SetActive(false);
	}
}
