/*
 * Editor-created planet asset with its scene name, unlock rule, look and gameplay modifiers;
 * UIFoldingSlot finds planets by their asset name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Planet", menuName = "PaperPlane/New Planet Def")]
public class PlanetDef : ScriptableObject
{
    public string scene;
    public UnlockCondition unlockCondition;
    public DudeSkinDef dudeSkin;
    public float currencyMultiplier;
    public int powerLevelDelta;
    public int liftLevelDelta;
    public Sprite icon;
    public Sprite smallIcon;
    public bool showNewPopup;
}
