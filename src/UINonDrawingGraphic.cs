using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Catches raycasts but never dirties its material or vertices, so it takes input without drawing
/// anything.
/// </summary>
public class UINonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }

    /// Probably not necessary since the chain of calls `Rebuild()`->`UpdateGeometry()`->`DoMeshGeneration()`->`OnPopulateMesh()` won't happen; so here really just as a fail-safe.
    protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); return; }
}
