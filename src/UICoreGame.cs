/// <summary>
/// The in-game screen shown during a throw.
/// </summary>
public class UICoreGame : UIMenu
{
}
