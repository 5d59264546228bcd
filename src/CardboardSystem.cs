/*
 * Cardboard variant of VRSystem whose only added behaviour is aligning the starting heading.
 * Initialize clears the camera's hasChanged flag and starts a coroutine. The coroutine waits for
 * the first change to the camera transform, then rotates Fixer around Y by the opposite of the
 * camera's yaw. The other overrides are empty, and the device name is CardboardVR.
 */
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using UnityEngine;
using UnityEngine.Events;

public class CardboardSystem : VRSystem
{
    #region Public Fields
   

    #endregion

    #region Private Fields
    [SerializeField]
    private Transform Cam;
    [SerializeField]
    private Transform HeadPos;
    [SerializeField]
    private Transform Fixer;


    #endregion

    #region Override Fields

    public override void Initialize()
    {
        base.Initialize();

        // Cleared so the coroutine waits for a camera change made after Initialize, not one left
        // over from earlier.
        Cam.hasChanged = false;
        StartCoroutine(FixInitialCamPos());
    }

    private IEnumerator FixInitialCamPos()
    {
        while (!Cam.hasChanged)
            yield return null;

        // For example, a camera yaw of 30 gives Fixer a Y angle of -30, which cancels that first
        // heading.
        Fixer.localEulerAngles = new Vector3(0, -Cam.localEulerAngles.y, 0);

    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override void OnInstantiate(Transform parent, float scale)
    {
        
    }

    public override void ResetPlayerLocation()
    {
        
    }

    public override string GetDeviceName()
    {
        return "CardboardVR";
    }

    public override void SetOpenMenuEvent(System.Action<bool?> OpenMenuEvent)
    {
        
    }

    public override void SetManipulateExtractEvent(UnityEvent<float, float> ManipulateExtractEvent)
    {

    }

    #endregion

}
