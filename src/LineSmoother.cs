using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a smoothed polyline through the given points. Empty input returns an empty array.
/// </summary>
public class LineSmoother : MonoBehaviour {

    /// <summary>
    /// Smooth a Line using a Catmur-Rom Spline.
    /// </summary> 
    /// <param name="inputPoints"> A line of Vector3 points</param>
    /// <param name="segmentSize">The output resolution param</param> 
    /// <returns>Returns an smooth vector3 array </returns>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {
        //create curves 
        AnimationCurve curveX = new AnimationCurve();
        AnimationCurve curveY = new AnimationCurve();
        AnimationCurve curveZ = new AnimationCurve();
        //create a keyframe array to store all points.
        Keyframe[] keyFramesX = new Keyframe[inputPoints.Length];
        Keyframe[] keyFramesY = new Keyframe[inputPoints.Length];
        Keyframe[] keyFramesZ = new Keyframe[inputPoints.Length];
        //find all keyframes in the required axes. store to array
        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Keyframe time is the point index, so the curve passes through point i at t = i.
            keyFramesX[i] = new Keyframe(i, inputPoints[i].x);
            keyFramesY[i] = new Keyframe(i, inputPoints[i].y);
            keyFramesZ[i] = new Keyframe(i, inputPoints[i].z);
        }
        //add the array of keyframes to the animationcurve
        curveX.keys = keyFramesX;
        curveY.keys = keyFramesY;
        curveZ.keys = keyFramesZ;
        //iterate over all points to smooth the animation curve
        for (int i = 0; i < inputPoints.Length; i++)
        {

            // A weight of 0 gives each key a tangent that follows its neighbours, so the curve
            // passes through every point without sharp corners.
            curveX.SmoothTangents(i, 0.0f);
            curveY.SmoothTangents(i, 0.0f);
            curveZ.SmoothTangents(i, 0.0f);
        }
        //sample the curves in chosen intervals
        List<Vector3> newPoints = new List<Vector3>();
        for (int i = 0; i < inputPoints.Length; i++)
        {

            // Every input point is kept, so the output starts and ends with the input's first and
            // last points.
            newPoints.Add(inputPoints[i]);
            // if we are not at the end of the array
            if (i + 1 < inputPoints.Length)
            {
                //calculate the length between the two cuvrre points
                int amountOfSegments = (int)(Vector3.Distance(inputPoints[i], inputPoints[i + 1]) / segmentSize);
                //sample the curve to determine the number of output points
                for (int j = 1; j < amountOfSegments; j++)
                {

                    //sample the new curved points
                    float t = (float)j / (float)amountOfSegments + i;
                    Vector3 input = new Vector3(curveX.Evaluate(t), curveY.Evaluate(t), curveZ.Evaluate(t));
                    newPoints.Add(input);
                }
            }
        }
        //return output array
        return newPoints.ToArray(); ;
    }

}
