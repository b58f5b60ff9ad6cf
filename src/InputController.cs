/*
 * Polls the primary mouse button and forwards press, hold and release to the game controller, with
 * positions divided by screen size so the screen spans 0 to 1 on each axis.
 */
using TORVEVIK.UnityToolkit;
using UnityEngine;

public class InputController : MonoBehaviour
{
    [SerializeField]
    private CoreGameController coreGame;

    /// <summary>
    /// Set only when a press starts on unblocked input while playable; hold and release are
    /// forwarded only then, and the flag clears whenever play stops.
    /// </summary>
    private bool downValid;
    
    private void Update()
    {
        if (coreGame.Playable() == false)
        {
            downValid = false;
            return;
        }

        if (!UIUtils.IsInputBlocked(Input.mousePosition) && Input.GetMouseButtonDown(0))
        {
            coreGame.DownAction(GetScreenRatioInputPos());
            downValid = true;
        }
        
        if (downValid)
        {
            if (Input.GetMouseButton(0))
            {
                coreGame.StayAction(GetScreenRatioInputPos());
            }
        
            if (Input.GetMouseButtonUp(0))
            {
                coreGame.UpAction(GetScreenRatioInputPos());
                downValid = false;
            }
        }
    }

    private Vector2 GetScreenRatioInputPos()
    {
        var pos = Input.mousePosition;
        pos.x /= Screen.width;
        pos.y /= Screen.height;

        return pos;
    }

    private void Start()
    {
        
    }
}
