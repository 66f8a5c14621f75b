/// <summary>
/// Score is the high-score game, Challenge the game against the computer, Versus two players.
/// Simple and Single are the names some callers use for the game against the computer.
/// </summary>
public enum eGameMode
{
	Score,
	Challenge,
	Versus,
	Simple = Challenge,
	Single = Challenge,
}
