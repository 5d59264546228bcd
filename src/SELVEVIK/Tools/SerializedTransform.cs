/*
 * Captures a Transform's position, rotation and scale into serializable fields and writes them
 * back, in local or world space as isLocal says. SetFromTransform and SetFromPositionRotation fill
 * the fields, SetToTransform applies them with optional skipping of parts, and Lerp blends two
 * instances into a new one. The useAngleAxis flag decides whether rotation is read into euler or
 * into angle and axis. Both flags should be set before reading, since the setters branch on them.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Stores position, rotation and scale either locally or in world space, with rotation kept as
    /// Euler angles or as angle and axis.
    /// </summary>
    public class SerializedTransform
    {
        #region fileds
        public SerializedVector3 position = new SerializedVector3();
        public SerializedVector3 euler = new SerializedVector3();
        public SerializedVector3 scale = new SerializedVector3();

        /// <summary>
        /// Derived from angle and axis only, so the euler field is left out even though
        /// SetToTransform in angle-axis mode multiplies it in; JsonIgnore keeps this derived value
        /// out of JSON output.
        /// </summary>
        [JsonIgnore]
        public Quaternion Rotation
        {
            get
            {
                return Quaternion.AngleAxis(angle, axis.getVector());
            }
        }

        /// <summary>
        /// Default axis is right with angle 0, which is a valid identity rotation.
        /// </summary>
        public SerializedVector3 axis = new SerializedVector3(Vector3.right);
        /// <summary>
        /// Degrees, as Quaternion.ToAngleAxis produces and Quaternion.AngleAxis expects.
        /// </summary>
        public float angle = 0;

        public bool isLocal = true;
        public bool useAngleAxis;

        #endregion

        #region constractors

        public SerializedTransform()
        {
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so these defaults
        /// matter only when at least one argument is passed; both paths give isLocal true and
        /// useAngleAxis false.
        /// </summary>
        public SerializedTransform(bool isLocal = true, bool useAngleAxis = false)
        {
            this.isLocal = isLocal;
            this.useAngleAxis = useAngleAxis;
        }

        /// <summary>
        /// The flags are assigned before SetFromTransform because it branches on them to pick local
        /// or world values and the rotation format.
        /// </summary>
        public SerializedTransform(Transform transform, bool isLocal = true, bool useAngleAxis = false)
        {
            this.isLocal = isLocal;
            this.useAngleAxis = useAngleAxis;
            SetFromTransform(transform);
        }

        public SerializedTransform(SerializedTransform toCopy)
        {
            useAngleAxis = toCopy.useAngleAxis;
            isLocal = toCopy.isLocal;
            // These copy the vector values, so later setVector calls on either instance
            // do not affect the other.
            position.setVector(toCopy.position.getVector());
            euler.setVector(toCopy.euler.getVector());
            scale.setVector(toCopy.scale.getVector());
            axis.setVector(toCopy.axis.getVector());
            angle = toCopy.angle;
        }
        #endregion

        #region setters
        public void SetFromTransform(Transform transform)
        {
            if (isLocal)
            {
                position.setVector(transform.localPosition);
                if (!useAngleAxis)
                {
                    euler.setVector(transform.localEulerAngles);
                }
                else
                {
                    // Only angle and axis are refreshed here; euler keeps whatever it held before,
                    // and SetToTransform still applies it first.
                    transform.localRotation.ToAngleAxis(out angle, out Vector3 newAxis);
                    axis.setVector(newAxis);
                }
                scale.setVector(transform.localScale);
            }
            else
            {
                position.setVector(transform.position);

                if (!useAngleAxis)
                {
                    euler.setVector(transform.eulerAngles);
                }
                else
                {
                    transform.rotation.ToAngleAxis(out angle, out Vector3 newAxis);
                    axis.setVector(newAxis);
                }
                // World mode stores lossyScale, which is only approximate under rotated or skewed
                // parents.
                scale.setVector(transform.lossyScale);
            }
        }

        /// <summary>
        /// Writes euler regardless of useAngleAxis, and resets scale to one, discarding any stored
        /// scale.
        /// </summary>
        public void SetFromPositionRotation(Vector3 pos, Vector3 rot)
        {
            position.setVector(pos);
            euler.setVector(rot);
            scale.setVector(Vector3.one);
        }

        /// <summary>
        /// Follows useAngleAxis in the same way as SetFromTransform; scale is reset to one.
        /// </summary>
        public void SetFromPositionRotation(Vector3 pos, Quaternion rot)
        {
            position.setVector(pos);
            if (!useAngleAxis)
            {
                euler.setVector(rot.eulerAngles);
            }
            else
            {
                rot.ToAngleAxis(out angle, out Vector3 newAxis);
                axis.setVector(newAxis);
            }
            scale.setVector(Vector3.one);
        }

        #endregion
       
        #region getters
        /// <summary>
        /// The skip flags let a caller apply only some parts, for example noScale true leaves the
        /// target's current scale untouched.
        /// </summary>
        public void SetToTransform(Transform transform, bool noPos = false, bool noRot = false, bool noScale = false)
        {
            if (isLocal)
            {
                if (!noPos)
                {
                    transform.localPosition = position.getVector();
                }

                if (!noRot)
                {
                    if (!useAngleAxis)
                    {
                        transform.localEulerAngles = euler.getVector();
                    }
                    else
                    {
                        // In angle-axis mode the stored Euler is applied first, then the
                        // angle-axis rotation on top of it.
                        transform.localRotation = Quaternion.Euler(euler.getVector()) * Quaternion.AngleAxis(angle, axis.getVector());
                    }
                }

                if (!noScale)
                {
                    transform.localScale = scale.getVector();
                }
            }
            else
            {
                if (!noPos)
                {
                    transform.position = position.getVector();
                }

                if (!noRot)
                {
                    if (!useAngleAxis)
                    {
                        transform.eulerAngles = euler.getVector();
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(euler.getVector()) * Quaternion.AngleAxis(angle, axis.getVector());
                    }
                }
                if (!noScale)
                {
                    var s = scale.getVector();
                    // Under a parent, the stored world scale is divided by the parent's lossy
                    // scale per axis, so a stored 2 under a parent with lossy scale 4 becomes a
                    // local scale of 0.5.
                    if (transform.parent)
                        transform.localScale = new Vector3(s.x / transform.parent.lossyScale.x, s.y / transform.parent.lossyScale.y, s.z / transform.parent.lossyScale.z);
                    else
                        transform.localScale = s;
                }

            }
        }

        #endregion

        /// <summary>
        /// Position and scale blend linearly with t, which Vector3.Lerp clamps to 0..1. Euler
        /// angles blend component by component, so 350 to 10 passes through 180 instead of wrapping
        /// the short 20 degrees.
        /// </summary>
        public static SerializedTransform Lerp(SerializedTransform start, SerializedTransform end, float t, bool useAngleAxis = false)
        {
            SerializedTransform t_Out = new SerializedTransform();

            t_Out.position.setVector(Vector3.Lerp(start.position.getVector(), end.position.getVector(), t));
            if (!start.useAngleAxis && !useAngleAxis)
            {
                t_Out.euler.setVector(Vector3.Lerp(start.euler.getVector(), end.euler.getVector(), t));
            }
            else
            {
                // In angle-axis mode only the angle is interpolated, from zero to the end angle,
                // and the start rotation is ignored.
                t_Out.euler = end.euler;
                t_Out.axis = end.axis;
                t_Out.angle = Mathf.Lerp(0, end.angle, t);
            }
            t_Out.scale.setVector(Vector3.Lerp(start.scale.getVector(), end.scale.getVector(), t));

            // The result takes isLocal from start only; end's isLocal and useAngleAxis are never
            // consulted.
            t_Out.isLocal = start.isLocal;
            t_Out.useAngleAxis = start.useAngleAxis || useAngleAxis;

            return t_Out;
        }

        /// <summary>
        /// Prints euler or angle and axis depending on useAngleAxis, matching the form the setters
        /// wrote.
        /// </summary>
        public override string ToString()
        {
            if (!useAngleAxis)
                return string.Format("pos: {0}; euler: {1}; scale:{2}", position, euler, scale);
            else
                return string.Format("pos: {0}; axis: {1}, angle: {2}; scale:{3}", position, axis, angle, scale);
        }

    }
}
