/*
 * Declares a camera implementation that inherits CameraImplementationBase unchanged, overriding
 * nothing.
 */
using Visometry.VisionLib.SDK.Core;
using Visometry.VisionLib.SDK.Core.API.Native;

public class CameraImplementationWSA : CameraImplementationBase
{
}
