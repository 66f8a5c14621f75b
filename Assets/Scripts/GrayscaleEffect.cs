using UnityEngine;

/// <summary>
/// Image effect on the main view: 0 shows colour, 1 full grey. The game greys the view as time
/// slows down at the end of a match.
/// </summary>
public class GrayscaleEffect : MonoBehaviour
{
	public float effectAmount;
}
