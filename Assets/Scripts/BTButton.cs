/// <summary>
/// A menu button that the settings screens switch off while a network match is being set up.
/// </summary>
public class BTButton : UIButton
{
}
