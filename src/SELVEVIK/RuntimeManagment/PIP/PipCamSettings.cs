namespace SELVEVIK.RuntimeManagment.PIP
{
    using UnityEngine;

    /// <summary>
    /// Applies the aspect of the panel to the camera on the same object.
    /// </summary>
    public class PipCamSettings : MonoBehaviour
    {
        public bool SetDynamicAspect;
        public float AspectRatio;
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetAspectRatio(float aspect)
        {
            // Runs every frame from PIPCam.Update. Needs a Camera on the same object.
            GetComponent<Camera>().aspect = aspect;

        }
    }
}
