/// <summary>
/// How the player moves on a touch screen. Saved as an int under "Movement".
/// </summary>
public enum eMoveType
{
	Buttons,
	Corners,
	Drag,
	Touch,
}
