/*
 * Deactivates its whole GameObject when Start runs.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    public class DisableOnStart : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
        }
    }

}
