/*
 * Sets the canmove flag on every entry in cameraManagers, and passes UI elements to the static
 * camera.AddUIElementsToIgnore with false as its second argument.
 */
namespace SELVEVIK {
    using System.Collections.Generic;
    using SELVEVIK.RuntimeManagment;
    using UnityEngine;

    public class CameraAdapter : MonoBehaviour {
        public List<camera> cameraManagers;

        public void SetCanMove(bool canMove) {
            cameraManagers.ForEach(cameraManager => cameraManager.canmove = canMove);
        }

        public void AddUIElementsToIgnore(List<GameObject> UIElemnts) {
            camera.AddUIElementsToIgnore(UIElemnts, false);
        }
    }
}
