using System;
using UnityEngine;

namespace evdarex
{
    ///<summary>Some helper functions to convert Unity3D-structures (Transform, Vector3, Bounds, etc.) to data structures of the model 
    ///(Transformation, Point, Box, etc.) and vice versa, taking into account the specified scale and orientation of the coordinate axis.
    ///This class is intended for internal use in EvdaRex only.</summary>
    internal static class Unity_ModelFactoryHelper
    {
        /// <summary>
        /// With a user scale of 1.0, one Unity unit becomes 1000 model units.
        /// </summary>
        private static readonly Single myGlobalScaleFactor = 1000.0f;

        ///<summary>Provides the global scale factor applied to Unity coordinates in addition to the given one.</summary>
        public static Single GlobalScaleFactor
        {
            get { return myGlobalScaleFactor; }
        }

        /// <returns>A scaled transformation </returns>
        public static ModelData_Transformation ConvertToScaledTransformation (Transform theSource, Single theScaleFactor, Boolean theZAxisUp)
        {
            // Only the translation is multiplied by the combined factor; rotation and scale are
            // not.
            return ConvertToTransformation(ref theSource, theZAxisUp, theScaleFactor * GlobalScaleFactor);
        }

        /// <returns>A model transformation.</returns>
        public static ModelData_Transformation ConvertToTransformation (Transform theSource, Boolean theZAxisUp)
        {
            return ConvertToTransformation(ref theSource, theZAxisUp, 1.0f);
        }

        /// <returns>A scaled 3D point.</returns>
        public static ModelData_Point ConvertToScaledPoint (Vector3 theSource, Single theScaleFactor, Boolean theZAxisUp)
        {
            return ConvertToPoint(ref theSource, theZAxisUp, theScaleFactor * GlobalScaleFactor);
        }

        /// <returns>A model 3D point.</returns>
        public static ModelData_Point ConvertToPoint (Vector3 theSource, Boolean theZAxisUp)
        {
            return ConvertToPoint(ref theSource, theZAxisUp, 1.0f);
        }

        /// <returns>A scaled 3D vector.</returns>
        public static ModelData_Vectorf ConvertToScaledVectorf (Vector3 theSource, Single theScaleFactor, Boolean theZAxisUp)
        {
            return ConvertToVectorf(ref theSource, theZAxisUp, theScaleFactor * GlobalScaleFactor);
        }

        /// <returns>A model 3D vector.</returns>
        public static ModelData_Vectorf ConvertToVectorf (Vector3 theSource, Boolean theZAxisUp)
        {
            return ConvertToVectorf(ref theSource, theZAxisUp, 1.0f);
        }

        /// <returns>A scaled 2D point (from texture coordinates).</returns>
        public static ModelData_Point2d ConvertToScaledPoint2d (Vector2 theSource, float theScaleFactor)
        {
            // UV coordinates are multiplied by the same factor as positions, so (0.5, 1) at scale
            // 1.0 becomes (500, 1000).
            Single aCoef = theScaleFactor * GlobalScaleFactor;
            return new ModelData_Point2d(theSource.x * aCoef, theSource.y * aCoef);
        }

        /// <returns>A model 2D point (from texture coordinates).</returns>
        public static ModelData_Point2d ConvertToPoint2d (Vector2 theSource)
        {
            return new ModelData_Point2d(theSource.x, theSource.y);
        }

        private static ModelData_Vectorf ConvertToVectorf (ref Vector3 theSource, Boolean theZAxisUp, float theScaleCoef)
        {
            // Z-up mode swaps y and z, so (1, 2, 3) becomes (1, 3, 2) before scaling.
            return theZAxisUp ?
                new ModelData_Vectorf(theSource.x * theScaleCoef, theSource.z * theScaleCoef, theSource.y * theScaleCoef) :
                new ModelData_Vectorf(theSource.x * theScaleCoef, theSource.y * theScaleCoef, theSource.z * theScaleCoef);
        }

        private static ModelData_Point ConvertToPoint (ref Vector3 theSource, Boolean theZAxisUp, float theScaleCoef)
        {
            return theZAxisUp ?
                new ModelData_Point(theSource.x * theScaleCoef, theSource.z * theScaleCoef, theSource.y * theScaleCoef) :
                new ModelData_Point(theSource.x * theScaleCoef, theSource.y * theScaleCoef, theSource.z * theScaleCoef);
        }

        private static ModelData_Transformation ConvertToTransformation (ref Transform theSource, Boolean theZAxisUp, float theScaleCoef)
        {
            var aTransformation = new ModelData_Transformation();
            var aTransform = new Matrix4x4();
            Quaternion aRotation = theSource.localRotation;
            Vector3 aPosition = theSource.localPosition;
            Vector3 aScale = theSource.localScale;

            if (theZAxisUp)
            {
                // Swapping y and z mirrors the axes, so the rotation's vector part is negated as
                // well as reordered to remain a rotation in the mirrored frame.
                aRotation = new Quaternion(-aRotation.x, -aRotation.z, -aRotation.y, aRotation.w);
                aPosition = new Vector3(aPosition.x, aPosition.z, aPosition.y);
                aScale = new Vector3(aScale.x, aScale.z, aScale.y);
            }

            // The matrix excludes the local scale, so the rotation part read below is a pure
            // rotation.
            aTransform.SetTRS(aPosition, aRotation, Vector3.one);

            aTransformation.SetRotationPart(
                aTransform.m00, aTransform.m01, aTransform.m02,
                aTransform.m10, aTransform.m11, aTransform.m12,
                aTransform.m20, aTransform.m21, aTransform.m22);

            // The translation is scaled here and not taken from the matrix, which was built from
            // the unscaled position.
            aTransformation.SetTranslationPart(aPosition.x * theScaleCoef, aPosition.y * theScaleCoef, aPosition.z * theScaleCoef);

            // Non-uniform scale is averaged, so (1, 2, 3) gives 2.
            aTransformation.SetScaleFactor((aScale.x + aScale.y + aScale.z) / 3);

            return aTransformation;
        }
    }
}
