/*
 * Routes gameplay, economy and UI events to one handler each: game start, game end and target
 * reached from the core game; currency changes and in-app purchases from the app; and shown or
 * doubled rewards from the game-over screen and main menu. All subscriptions are made once in
 * Start, so every serialized reference must be assigned beforehand.
 */
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
    [SerializeField] private AppController app;
    [SerializeField] private UIGameOver gameOver;
    [SerializeField] private UIMainMenu mainMenu;

    /// <summary>
    /// Each AddListener call here has no matching removal in this component.
    /// </summary>
    private void Start()
    {
        app.coreGame.onGameStarted.AddListener(OnGameStarted);
        app.coreGame.OnGameEnded.AddListener(OnGameEnded);
        app.coreGame.OnReachTarget.AddListener(OnReachTarget);

        app.onCurrenciesChanged.AddListener(OnCurrencyChanged);
        app.onIapPurchase.AddListener(OnIap);
        
        gameOver.onRewardShown.AddListener(OnGameRewards);
        gameOver.onRewardDoubleClicked.AddListener(OnGameDoubleRewards);
        
        mainMenu.onIdleRewardShown.AddListener(OnIdleRewards);
        mainMenu.onIdleRewardDoubleClicked.AddListener(OnDoubleIdleRewards);
        
        mainMenu.onLevelUpShown.AddListener(OnLevelUpShown);
        mainMenu.onLevelUpDoubleClicked.AddListener(OnDoubleLevelUp);
    }

    private void OnDoubleLevelUp()
    {
        
    }

    private void OnLevelUpShown()
    {
        
    }

    private void OnDoubleIdleRewards()
    {
        
    }

    private void OnIdleRewards()
    {
        
    }

    private void OnGameDoubleRewards()
    {
        
    }

    private void OnGameRewards()
    {

    }

    private void OnIap()
    {
        
    }

    /// <summary>
    /// Receives the reason string and long delta exactly as the app's currency event passes them.
    /// </summary>
    private void OnCurrencyChanged(string reason, long delta)
    {
        
    }

    private void OnReachTarget(TargetPos t)
    {
        
    }

    private void OnGameStarted()
    {
        
    }

    private void OnGameEnded()
    {
        
    }
}
