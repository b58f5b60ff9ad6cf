/*
 * Puts one shared material on every listed renderer, without making per-renderer material
 * instances.
 */
using UnityEngine;

public class PlaneVisual : MonoBehaviour
{
    [SerializeField]
    private Renderer[] renderers;

    public void SetMaterial(Material material)
    {
        foreach (var r in renderers)
        {
            r.sharedMaterial = material;
        }
    }
}
