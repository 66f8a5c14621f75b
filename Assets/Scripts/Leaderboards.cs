using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local high-score tables, one for the simple levels and one for the fancy ones, kept best
/// first in PlayerPrefs as HighScoresSimple0.. / HighNamesSimple0.. and HighScoresFancy0.. /
/// HighNamesFancy0.., which GameManager.GetHighScore reads. The leaderboard screen's texts show
/// the table of the current level.
/// </summary>
public class Leaderboards : MonoBehaviour
{
	public static Leaderboards Inst;
	public const int TableSize = 10;

	public SpriteText[] names;
	public SpriteText[] scores;
	public bool bGooglePlayAuthenticated;

	void Awake()
	{
		Inst = this;
	}

	void Start()
	{
		Show();
	}

	static string Kind
	{
		get { return GameManager.Inst != null && GameManager.Inst.bFancyLevel ? "Fancy" : "Simple"; }
	}

	/// <summary>Puts GameManager.P1Score under this name into the current level's table.</summary>
	public void SubmitScore(string playerName)
	{
		string kind = Kind;
		List<KeyValuePair<string, int>> table = Read(kind);
		int score = GameManager.Inst.P1Score;
		int place = 0;
		while (place < table.Count && table[place].Value >= score)
			place++;
		table.Insert(place, new KeyValuePair<string, int>(playerName, score));
		if (table.Count > TableSize)
			table.RemoveAt(TableSize);

		for (int i = 0; i < table.Count; ++i)
		{
			PlayerPrefs.SetString("HighNames" + kind + i, table[i].Key);
			PlayerPrefs.SetString("HighScores" + kind + i, table[i].Value.ToString());
		}
		PlayerPrefs.Save();
		Show();
	}

	static List<KeyValuePair<string, int>> Read(string kind)
	{
		List<KeyValuePair<string, int>> table = new List<KeyValuePair<string, int>>();
		for (int i = 0; i < TableSize && PlayerPrefs.HasKey("HighScores" + kind + i); ++i)
			table.Add(new KeyValuePair<string, int>(PlayerPrefs.GetString("HighNames" + kind + i), int.Parse(PlayerPrefs.GetString("HighScores" + kind + i))));
		return table;
	}

	public static void ClearHighScores()
	{
		foreach (string kind in new string[] { "Simple", "Fancy" })
		{
			for (int i = 0; i < TableSize; ++i)
			{
				PlayerPrefs.DeleteKey("HighNames" + kind + i);
				PlayerPrefs.DeleteKey("HighScores" + kind + i);
			}
		}
		PlayerPrefs.Save();
		if (Inst != null)
			Inst.Show();
	}

	void Show()
	{
		List<KeyValuePair<string, int>> table = Read(Kind);
		for (int i = 0; i < names.Length && i < scores.Length; ++i)
		{
			names[i].Text = i < table.Count ? table[i].Key : string.Empty;
			scores[i].Text = i < table.Count ? table[i].Value.ToString() : string.Empty;
		}
	}

	public void GooglePlayAuthenticated(bool bAuthenticated)
	{
		bGooglePlayAuthenticated = bAuthenticated;
	}
}
