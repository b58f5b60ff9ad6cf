/*
 * Each frame, including in edit mode, writes the Color field into the renderer's "_Color" through
 * a MaterialPropertyBlock. Objects sharing one material can then show different colors.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColorBlock : MonoBehaviour
{
    public Color Color;
    private Renderer _renderer;
    private MaterialPropertyBlock _propBlock;

    private void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
        _renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        // Reads the current block first, so other properties already set on it are kept.
        _renderer.GetPropertyBlock(_propBlock);
        _propBlock.SetColor("_Color", Color);
        _renderer.SetPropertyBlock(_propBlock);
    }
}
