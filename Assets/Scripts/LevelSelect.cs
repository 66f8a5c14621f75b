/*
 * Runs a horizontal carousel of level panels: the shown panel sits at x=0 and the rest wait two
 * screen widths to the side. Left and Right tween the current panel out and the next one in from
 * the opposite side over one second with iTween, wrapping at both ends.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour {
	public Title title;
	public GameObject[] Levels;
	public int index;

	// Use this for initialization
	void OnEnable () {
		index = 0;
		foreach (GameObject go in Levels)
		{
			go.transform.position = new Vector3(Screen.width * 2, go.transform.position.y, go.transform.position.z);
		}
		// index was just set to 0, so this tweens Levels[0] in to x=0.
		iTween.MoveTo(Levels[0], new Vector3(0, Levels[index].transform.position.y, Levels[index].transform.position.z), 1);
	}

	public void Left()
	{
		iTween.MoveTo(Levels[index], new Vector3(Screen.width * 2, Levels[index].transform.position.y, Levels[index].transform.position.z), 1);
		index--;
		if (index < 0)
		{
			// Wraps around: with 3 levels, going Left from index 0 lands on 2.
			index = Levels.Length - 1;
		}
		// Puts the incoming panel on the left first so it enters opposite the outgoing one.
		Levels[index].transform.position = new Vector3(-Screen.width * 2, Levels[index].transform.position.y, Levels[index].transform.position.z);
		iTween.MoveTo(Levels[index], new Vector3(0, Levels[index].transform.position.y, Levels[index].transform.position.z), 1);
	}

	public void Right()
	{
		iTween.MoveTo(Levels[index], new Vector3(-Screen.width * 2, Levels[index].transform.position.y, Levels[index].transform.position.z), 1);
		index++;
		if (index > Levels.Length - 1)
		{
			index = 0;
		}
		Levels[index].transform.position = new Vector3(Screen.width * 2, Levels[index].transform.position.y, Levels[index].transform.position.z);
		iTween.MoveTo(Levels[index], new Vector3(0, Levels[index].transform.position.y, Levels[index].transform.position.z), 1);
	}

	public void Back()
	{
		title.Settings();
	}

	public void Select()
	{
		// Only the first level leads on; any other index does nothing.
		if (index == 0)
		{
			title.Settings();
		}
	}
}
