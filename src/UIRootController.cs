/*
 * Routes app and game events to the top-level menus. Awake runs Setup with the app controller on
 * every child UIMenu, inactive ones included, and then subscribes to game exit, result, start,
 * pause and resume events. Start opens the main menu.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;

public class UIRootController : MonoBehaviour
{
    [SerializeField]
    private AppController appController;
    public UIMainMenu mainMenu;
    public UICoreGame coreGame;
    public UIGameOver gameOver;
    public UIPause pause;

    private void Awake()
    {
        InitSubMenus();
        appController.onGameExited.AddListener(OnGameExited);
        appController.onGameResult.AddListener(OnCoreGameEnded);
        appController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
        appController.coreGame.pauseController.onGamePaused.AddListener(OnCoreGamePaused);
        appController.coreGame.pauseController.onGameResumed.AddListener(OnCoreGameResumed);
    }

    private void Start()
    {
        if (mainMenu != null)
        {
            mainMenu.Show();
        }
    }

    private void OnCoreGameResumed()
    {
        if (pause != null)
        {
            pause.Hide();
        }
    }

    private void OnCoreGamePaused()
    {
        if (pause != null)
        {
            pause.Show();
        }
    }

    private void InitSubMenus()
    {
        var menus = GetComponentsInChildren<UIMenu>(true);
        foreach (var m in menus)
        {
            m.Setup(appController);
        }
    }

    public void OnGameExited()
    {
        // Everything else is hidden before the main menu is shown.
        GetComponent<UIMenusController>().HideAllExcept(mainMenu);
        if (mainMenu != null)
        {
            mainMenu.Show();
        }
    }

    public void OnCoreGameStarted()
    {
        if (coreGame != null)
        {
            coreGame.Show();
        }
        // The core game menu is shown first and then excluded from the hide, so it stays visible
        // alone.
        GetComponent<UIMenusController>().HideAllExcept(coreGame);
    }

    public void OnCoreGameEnded()
    {
        if (gameOver != null)
        {
            // The game over menu opens on top of the core game menu; nothing is hidden here.
            gameOver.Show();
        }
    }
}
