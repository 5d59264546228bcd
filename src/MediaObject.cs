/*
 * A MonoBehaviour with empty Start and Update hooks that keeps no state.
 */
using Frontline;
using Frontline.Data;
using SELVEVIK.RuntimeManagment.VR;
using RootMotion.FinalIK;
using UnityEngine;

public class MediaObject : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
