/*
 * Turns a VR rig about the user's head in fixed yaw steps for as long as a turn is held.
 * OnRotateStart begins a turn in a given direction, and OnRorateEnd stops it only for that same
 * direction. The Rotate coroutine parents the player under a pivot at the head, adds one tweened
 * step per cycle, then hands the player back.
 */
namespace SELVEVIK.RuntimeManagment.VR
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    public class VrPlayerRotator : MonoBehaviour
    {
        public Transform UserHead;
        public Transform VRPlayer;
        public float RotateAmount;
        public float RotateTime;
        public float ActiveDir;
        GameObject Rotator;

        public UnityEvent OnRoatate;
        public UnityEventBool OnRoatateState;

        public bool IsRotateing;
        Coroutine RotateRoutine;

        // Start is called before the first frame update
        void Start()
        {
            // Created once and reused as the pivot for every turn.
            Rotator = new GameObject();
            Rotator.name = "VR Rotator";
        }

        public void OnRotateStart(float dir)
        {
            // Further start calls during a turn are ignored, so the first direction stays until it
            // is ended.
            if (IsRotateing)
                return;

            IsRotateing = true;

            ActiveDir = dir;

            // A turn still in its last step carries on in the new direction.
            if (RotateRoutine != null)
            {
                OnRoatateState.Invoke(true);
                return;
            }

            RotateRoutine = StartCoroutine(Rotate(dir));
        }
        IEnumerator Rotate(float dir)
        {
            OnRoatateState.Invoke(true);

            Rotator.transform.position = UserHead.transform.position;
            Rotator.transform.eulerAngles = VRPlayer.transform.eulerAngles;
            // The pivot takes the head's position and the player's rotation and parent, so putting
            // the player under it keeps the player's world pose while turns spin around the head.
            Rotator.transform.parent = VRPlayer.transform.parent;

            VRPlayer.transform.parent = Rotator.transform;

            while (IsRotateing)
            {
                OnRoatate.Invoke();
                // Example: ActiveDir 1, RotateAmount 45 and RotateTime 0.2 add 45 degrees of local
                // yaw over 0.2 s.
                iTween.RotateAdd(Rotator, iTween.Hash("Y", ActiveDir * RotateAmount, "time", RotateTime, "space", Space.Self));
                // The wait is 1.1 times RotateTime scaled by timeScale, which is 0.22 s in that
                // example at a timeScale of 1, so each tween can finish before the next step.
                yield return new WaitForSeconds(RotateTime * Time.timeScale * 1.1f);
            }

            VRPlayer.transform.parent = Rotator.transform.parent;
            RotateRoutine = null;
        }
        public void OnRorateEnd(float dir)
        {
            // Ending a different direction leaves the current turn running.
            if (dir == ActiveDir)
            {
                IsRotateing = false;
                OnRoatateState.Invoke(false);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
