/// <summary>
/// The computer player's difficulties, as the values of AI.diff: bronze, silver, gold and ultra.
/// </summary>
public static class Difficulty
{
	public const int Easy = 0;
	public const int Medium = 1;
	public const int Hard = 2;
	public const int Cheater = 3;
}
