// Stand-in for the HoloLens locatable-camera helper (LocatableCameraUtils) that the remote-support
// markers use: the called member only. A pixel of a captured photo-video frame is turned into the
// world-space direction of the ray through it, from the frame's camera-to-world and projection
// matrices.
using UnityEngine;

public static class LocatableCameraUtils
{
    /// <summary>
    /// The world direction of the ray through the pixel (origin at the top left of the frame) from
    /// the camera position, the camera-to-world matrix's fourth column.
    /// </summary>
    public static Vector3 PixelCoordToWorldCoord(Matrix4x4 cameraToWorldMatrix, Matrix4x4 projectionMatrix, Resolution cameraResolution, Vector2 pixelCoordinates)
    {
        // The pixel in normalized device coordinates, -1..1 with y up.
        float ndcX = 2f * pixelCoordinates.x / cameraResolution.width - 1f;
        float ndcY = 1f - 2f * pixelCoordinates.y / cameraResolution.height;

        // The camera-space point on the ray whose clip w is 1 (w = m32 * z): the projection's
        // x and y rows solved for x and y at that depth.
        float z = projectionMatrix.m32 != 0f ? 1f / projectionMatrix.m32 : -1f;
        float x = (ndcX - projectionMatrix.m02 * z - projectionMatrix.m03) / projectionMatrix.m00;
        float y = (ndcY - projectionMatrix.m12 * z - projectionMatrix.m13) / projectionMatrix.m11;

        return cameraToWorldMatrix.MultiplyVector(new Vector3(x, y, z)).normalized;
    }
}
