// Stand-in for the Camera Transitions asset (no rendering here): switches from camera A to camera B at once.
using UnityEngine;

namespace CameraTransitions
{
    public class CameraTransitionsAssistant : MonoBehaviour
    {
        public Camera cameraA;
        public Camera cameraB;

        public void ExecuteTransition()
        {
            if (cameraA) cameraA.gameObject.SetActive(false);
            if (cameraB) cameraB.gameObject.SetActive(true);
        }
    }
}
