using UnityEngine;

namespace Common
{
    public class FacingCamera : MonoBehaviour
    {
        [SerializeField]
        Camera cam;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            // Copies the camera's rotation rather than looking at it, so the object stays parallel
            // to the view plane.
            transform.rotation = cam.transform.rotation;
        }
    }
}
