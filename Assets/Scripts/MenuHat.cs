/*
 * Runs one hat button in the hat menu. Awake places a progress bar under the button and points the
 * UIButton at this script, so SelectHat can store the hat in SettingsSF. Each frame sets the
 * sprite frame from the hat value, and SetState sets color, clickability and unlock progress.
 */
using UnityEngine;

public class MenuHat : MonoBehaviour
{
	public eHat hat;
	public GameObject progressPrefab;

	public MyProgressBar progressBar;
	public UIButton button;

	void Awake()
	{
		GameObject progress = (GameObject)Instantiate(progressPrefab, Vector3.zero, Quaternion.identity);
		
		progress.transform.parent = transform;
		
		progress.transform.localPosition = new Vector3(0, -95f, -5);
		
		progressBar = progress.GetComponent<MyProgressBar>();
		
		button = GetComponent<UIButton>();
		
		button.scriptWithMethodToInvoke = this;
	}
	
	public void Update()
	{
		HatCollection.SetCurFrame(gameObject, (int)hat);
	}
	
	public void SelectHat()
	{
		SettingsSF.GetInstance().SetHat(hat);
	}
	
	public void SetState(bool bMulti)
	{
		collider.enabled = true;
		
		// Multiplayer greys the button and turns off its collider, so it cannot be clicked.
		if (bMulti)
		{
			button.Color = new Color(0.2f, 0.2f, 0.2f, 1);
			collider.enabled = false;
		}
		else
		{
			if (HatCollection.Instance.Available(hat))
			{
				button.Color = Color.white;
			}
			else
			{
				button.Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			}
		}
		
		float percentDone = 0;
		
		if (HatCollection.Instance.FindHat(hat).requiredHats != 0)
			percentDone = (float)HatCollection.Instance.FindHat(hat).hatProgress / (float)HatCollection.Instance.FindHat(hat).requiredHats;
		
		// The bar shows only partial progress: 3 of 6 gives 0.5 and shows it, while 0, complete,
		// or requiredHats of 0 hide it.
		if ((percentDone == 0) || (percentDone == 1))
		{
			progressBar.gameObject.SetActive(false);
		}
		else
		{
			progressBar.gameObject.SetActive(true);
			progressBar.value = percentDone;
		}
	}
}
