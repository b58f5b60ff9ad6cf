/*
 * One selectable folding in a list: Setup binds it to an AppController and a PlaneFoldDef and must
 * run before Refresh, SetAsUnlock or Select, which all use app or Def. Refresh derives the
 * animator state, lock level and new badge from the app; Select asks the app to make the folding
 * current.
 */
using UnityEngine;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit.UI;

/// <summary>
/// UITextureSlot's twin for a folding: the animator's "state" is 0 selected, 1 unlocked, 2 locked.
/// </summary>
public class UIFoldingSlot : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image lockPlanet;
    [SerializeField]
    private UIIncrementableCounter lockLevelCounter;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject notif;
    public PlaneFoldDef Def { get; private set; }
    private AppController app;

    public void Setup(AppController app, PlaneFoldDef def)
    {
        this.app = app;
        Def = def;
        image.sprite = def.thumbnail;
        // Matched by the planet asset's name; with no match the lock icon keeps its current
        // sprite.
        var unlockingPlanet = app.coreGame.def.planets.Find(p => p.name == def.unlockCondition.planetId);
        if (unlockingPlanet != null)
        {
            lockPlanet.sprite = unlockingPlanet.icon;
        }
    }

    public void Refresh()
    {
        // Locked wins over current: an unlocked current folding gives 0, another unlocked one 1,
        // any locked one 2.
        var animState = !app.IsFoldingUnlocked(Def) ? 2 : app.CurrentFolding == Def ? 0 : 1;
        animator.SetInteger("state", animState);
        // Shows the unlock value plus one, e.g. 4 is shown as 5.
        lockLevelCounter.Init((int)Def.unlockCondition.value + 1);
        notif.SetActive(app.IsNew(Def));
    }

    public void SetAsUnlock()
    {
        animator.SetInteger("state", 1);
        // Disabling the Button stops clicks while the slot stays visible.
        var btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.enabled = false;
        }
        notif.SetActive(false);
    }

    public void Select()
    {
        // Clicks on a locked folding change nothing.
        if (app.IsFoldingUnlocked(Def))
        {
            app.CurrentFolding = Def;
            app.RemoveNew(Def);
            notif.SetActive(false);
        }
    }
}
