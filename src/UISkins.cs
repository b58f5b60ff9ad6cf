/*
 * Builds the skins screen. OnSetup destroys any existing children of both containers, creates one
 * pooled slot per folding and texture definition, and subscribes refreshes to level, folding and
 * texture change events. Each slot keeps its own definition and redraws its state on Refresh. Show
 * refreshes both lists after the base show.
 */
using System.Collections.Generic;
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;

public class UISkins : UIMenu
{
    [SerializeField]
    private UIFoldingSlot slotPrefab;
    [SerializeField]
    private RectTransform foldingSlotsCont;
    [SerializeField]
    private UITextureSlot texturePrefab;
    [SerializeField]
    private RectTransform texturesSlotsCont;
    private List<UIFoldingSlot> foldingSLots = new List<UIFoldingSlot>();
    private List<UITextureSlot> textureSlots = new List<UITextureSlot>();

    public override void OnSetup()
    {
        foreach (Transform t in foldingSlotsCont)
        {
            // Destroy takes effect at the end of the frame, and the new slots are added after this
            // loop, so they are not enumerated here.
            Destroy(t.gameObject);
        }
        foreach (PlaneFoldDef d in appController.coreGame.def.planeFoldings)
        {
            AddFoldingSlot(appController, d);
        }

        foreach (Transform t in texturesSlotsCont)
        {
            Destroy(t.gameObject);
        }
        foreach (PlaneTextureDef d in appController.coreGame.def.planeTextures)
        {
            AddTextureSlot(appController, d);
        }

        // A level change refreshes both lists, while a folding or texture change refreshes only
        // its own list.
        appController.onLevelChanged.AddListener(RefreshAll);
        appController.onPlaneFoldingChanged.AddListener(RefreshFoldings);
        appController.onPlaneTextureChanged.AddListener(RefreshTextures);
    }

    public override void Show()
    {
        base.Show();
        RefreshAll();
    }

    private void RefreshFoldings()
    {
        foreach (var slot in foldingSLots)
        {
            slot.Refresh();
        }
    }

    private void AddFoldingSlot(AppController app, PlaneFoldDef def)
    {
        // The slot is activated explicitly before Setup and Refresh run on it.
        var slot = PoolsManager.InstantiatePrefab(slotPrefab, foldingSlotsCont, default(Vector3), default(Quaternion), false);
        slot.gameObject.SetActive(true);
        slot.Setup(app, def);
        slot.Refresh();
        foldingSLots.Add(slot);
    }

    private void RefreshTextures()
    {
        foreach (var slot in textureSlots)
        {
            slot.Refresh();
        }
    }

    private void AddTextureSlot(AppController app, PlaneTextureDef def)
    {
        var slot = PoolsManager.InstantiatePrefab(texturePrefab, texturesSlotsCont, default(Vector3), default(Quaternion), false);
        slot.gameObject.SetActive(true);
        slot.Setup(app, def);
        slot.Refresh();
        textureSlots.Add(slot);
    }

    /// <summary>
    /// Called from Show and on level change, both list types are redrawn.
    /// </summary>
    public void RefreshAll()
    {
        RefreshFoldings();
        RefreshTextures();
    }
}
