/*
 * Turns scene fog off only while this camera renders, then restores the saved setting.
 */
using UnityEngine;

public class DisableFog : MonoBehaviour
{
   bool fogState;
   private void OnPreRender()
   {
      fogState = RenderSettings.fog;
      RenderSettings.fog = false;
   }


   private void OnPostRender()
   {
      RenderSettings.fog = fogState;
   }
}
