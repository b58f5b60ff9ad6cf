/*
 * Reports whether the pointer is over a UI object; false when no EventSystem exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TORVEVIK.UnityToolkit
{
    public static class UIUtils
    {
        public static bool IsInputBlocked(Vector3 screenPos)
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }
    }
}
