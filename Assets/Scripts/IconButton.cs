/// <summary>
/// A button shown as an icon, such as a character's portrait. The controller pointer is not drawn
/// beside it.
/// </summary>
public class IconButton : UIButton
{
	public PackedSprite icon;

	public PackedSprite GetIcon()
	{
		return icon;
	}
}
