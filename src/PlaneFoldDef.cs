/*
 * Fold skin asset holding the plane visual prefab, thumbnail and unlock condition; its context
 * menu items apply it to the first Plane found in the scene or make it the app's current folding.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlaneFold", menuName = "PaperPlane/New Plane Fold Def")]
public class PlaneFoldDef : ScriptableObject
{
   public PlaneVisual prefab;
   public Sprite thumbnail;
   public UnlockCondition unlockCondition;

   [ContextMenu("TEST NOW",false,101)]
   public void Test()
   {
      var plane = FindObjectOfType<Plane>();
      if (plane != null)
      {
         plane.SetFoldSkin(this);
      }
   }

   [ContextMenu("SELECT NOW", false, 100)]
   public void Seclect()
   {
      var app = FindObjectOfType<AppController>();
      if (app != null)
      {
         app.CurrentFolding = this;
      }
   }
}
