/// <summary>
/// Quit confirmation that UIMainMenu.OnBack shows. Its buttons call, as the scene records them,
/// AppController.Android("exit") (the activity quits) and Hide.
/// </summary>
public class UIConfirmQuit : UIMenu
{
}
