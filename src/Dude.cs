/*
 * Gives each instance its own copy of the reference material so SetSkin changes only this
 * renderer's texture; the copy is destroyed with the object.
 */
using UnityEngine;

public class Dude : MonoBehaviour
{
    [SerializeField]
    private Renderer renderer;

    [SerializeField]
    private Material refMat;
    
    private Material matInstance;
    
    private void Awake()
    {
        matInstance = new Material(refMat);
        renderer.sharedMaterial = matInstance;
    }

    public void SetSkin(DudeSkinDef skin)
    {
        matInstance.mainTexture = skin.texture;
    }

    private void OnDestroy()
    {
        Destroy(matInstance);
    }
}
