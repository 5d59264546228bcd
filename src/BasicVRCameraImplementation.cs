/*
 * Declares a camera implementation that inherits everything from CameraImplementationBase
 * unchanged.
 */
using FM.LiveSwitch;
using UnityEngine;
using Visometry.VisionLib.SDK.Core;
using Visometry.VisionLib.SDK.Core.API.Native;

public class BasicVRCameraImplementation : CameraImplementationBase
{
}
