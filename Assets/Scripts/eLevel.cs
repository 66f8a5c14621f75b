/// <summary>
/// The levels, as indices into GameManager.levelChallenges. Countryside and Bar are always owned;
/// Picnic and Cannon come with their packs. Bar's name is also its scene's.
/// </summary>
public enum eLevel
{
	Countryside,
	Bar,
	Picnic,
	Cannon,
}
