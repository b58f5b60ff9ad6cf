/*
 * One texture choice on the skins screen. Setup stores the app and definition, sets the thumbnail,
 * and sets the lock icon from the planet whose name matches the unlock condition. Refresh sets the
 * animator "state" to locked, on (the current texture) or off, updates the counter and shows the
 * new-item badge. Select applies the texture only when it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit;
using UnityEngine.Events;
using TORVEVIK.UnityToolkit.UI;

public class UITextureSlot : MonoBehaviour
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
    /// <summary>
    /// These numbers are the values written to the animator's integer "state" parameter.
    /// </summary>
    private static readonly int ANIM_STATE_ON = 0;
    private static readonly int ANIM_STATE_OFF = 1;
    private static readonly int ANIM_STATE_LOCKED = 2;
    public PlaneTextureDef Def { get; private set; }
    private AppController app;

    public void Setup(AppController app, PlaneTextureDef def)
    {
        this.app = app;
        this.Def = def;
        image.sprite = this.Def.thumbnail;
        // If no planet name matches, lockPlanet keeps the sprite it already had.
        var unlockingPlanet = app.coreGame.def.planets.Find(p => p.name == def.unlockCondition.planetId);
        if (unlockingPlanet != null)
        {
            lockPlanet.sprite = unlockingPlanet.icon;
        }
    }

    public void Refresh()
    {
        var animState = ANIM_STATE_LOCKED;
        if (app.IsTextureUnlocked(this.Def))
        {
            if (app.CurrentTexture == this.Def)
            {
                animState = ANIM_STATE_ON;
            }
            else
            {
                animState = ANIM_STATE_OFF;
            }
        }
        animator.SetInteger("state", animState);
        // The cast drops fractions before adding one, so a value of 4 shows 5 and 2.7 shows 3.
        lockLevelCounter.Init((int)Def.unlockCondition.value + 1);
        notif.SetActive(app.IsNew(Def));
    }

    /// <summary>
    /// Shows the off state, disables the Button component so it can't be clicked, and hides the
    /// badge.
    /// </summary>
    public void SetAsUnlock()
    {
        animator.SetInteger("state", ANIM_STATE_OFF);
        var btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.enabled = false;
        }
        notif.SetActive(false);
    }

    /// <summary>
    /// Has no effect on a locked texture; a successful select also clears its new mark.
    /// </summary>
    public void Select()
    {
        if (app.IsTextureUnlocked(this.Def))
        {
            app.CurrentTexture = this.Def;
            app.RemoveNew(Def);
            notif.SetActive(false);
        }
    }
}
