/*
 * Texture skin asset holding the plane material, thumbnail and unlock condition; its context menu
 * items apply it to the first Plane found in the scene or make it the app's current texture.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlaneTexture", menuName = "PaperPlane/New Plane Texture Def")]
public class PlaneTextureDef : ScriptableObject
{
   public Material material;
   public Sprite thumbnail;
   public UnlockCondition unlockCondition;
   [ContextMenu("TEST", false, 101)]
   public void Test()
   {
      var plane = FindObjectOfType<Plane>();
      if (plane != null)
      {
         plane.SetTextureSkin(this);
      }
   }

   [ContextMenu("SELECT NOW", false, 100)]
   public void Seclect()
   {
      var app = FindObjectOfType<AppController>();
      if (app != null)
      {
         app.CurrentTexture = this;
      }
   }


}
