/*
 * Upgrade button for one SavedDataTUType. Refresh stores the app, shows the cost count and the
 * one-based level, and sets the animator flags, so it must run before the first click. OnClick
 * plays the "upgrade" trigger only when the app's Upgrade returns true.
 */
using TORVEVIK.UnityToolkit.UI;
using TORVEVIK.UnityToolkit;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeButton : MonoBehaviour
{
    [SerializeField]
    private UIIncrementableCounter cost;
    [SerializeField]
    private UIIncrementableCounter level;
    [SerializeField]
    public SavedDataTUType type;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Animator animator;
    private AppController app;
    public static UIUpgradeButton instance;

    private void Start()
    {
        // Static reference; with several buttons, the last one to run Start replaces it.
        instance = this;
        button.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if (app.Upgrade(type))
        {
            animator.SetTrigger("upgrade");
        }
    }

    public void Refresh(LevelsHandler levels, AppController app)
    {
        this.app = app;
        BaseLevelHandler levelHandler = levels.GetLevel(type);
        var free = app.IsUpgradeRVFree(levelHandler);
        var canUpgrade = app.CanUpgrade(levelHandler);
        cost.Init(app.GetLevelCost(levelHandler).count);
        // levelIdx is zero-based, so index 0 shows level 1.
        level.Init(levelHandler.levelIdx + 1);

        if (animator != null)
        {
            // "ready" is set when the upgrade is affordable or free, and "free" only when it is free
            // and not affordable.
            animator.SetBool("ready", canUpgrade || free);
            animator.SetBool("free", (free && !canUpgrade));
        }
    }


}
