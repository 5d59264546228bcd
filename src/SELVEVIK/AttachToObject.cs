/*
 * Makes this object follow a target transform every frame. It copies the target's position plus an
 * offset and, for each enabled axis, its Euler rotation: directly, scaled by Multy, or accumulated
 * from frame-to-frame changes. Update drives UpdateTransforms while IsAttach is set and a target
 * exists. It can also keep the target pointed at Camera.main, dropping it when that camera's
 * object is inactive or its Camera is disabled. ExecuteInEditMode makes this run in the editor
 * too. AccumalatedDiff and rotation carry state between frames in accumulated mode.
 */
namespace SELVEVIK {
    using UnityEngine;

    [ExecuteInEditMode]
    public class AttachToObject : MonoBehaviour {
        public bool IsWorldSpace = true;
        public bool Attach = false;
        public Transform AttachedToObject;
        public bool AttachPos = false;
        public bool AttachRot = false;

        public Vector3 RotationOffset;
        public Vector3 PositionOffset;
        /// <summary>
        /// Per-axis multipliers applied to the target's angles, read only when MultiExternal is
        /// set.
        /// </summary>
        public Vector3 Multy;
        public bool MultyEnable = false;

        /// <summary>
        /// In accumulated mode, a per-frame angle change larger than this is checked for a wrap
        /// across 0/360, and smaller changes are applied as they are.
        /// </summary>
        public float MaxValue = 5;
        public bool XEnable;
        public bool YEnable;
        public bool ZEnable;
        public bool MultiExternal = false;
        public bool Accumalated = false;
        /// <summary>
        /// Last target angles seen in accumulated mode, one per axis. Each frame's change is
        /// measured against these, and they are then overwritten with the current angles.
        /// </summary>
        public Vector3 AccumalatedDiff;

        public bool ForceAttachToMainCamera = false;
        public bool ReSearchMainCameraEachTime = false;

        public bool IsAttach = true;

        private void Update() {
            // Following runs before the main-camera search below, so a newly found camera is first
            // followed on the next frame.
            if (this.IsAttach && this.AttachedToObject) {
                this.UpdateTransforms();
            }

            if (ForceAttachToMainCamera) {
                if (Camera.main == null) {
                    return;
                }

                // With ReSearchMainCameraEachTime the target is reassigned every frame, so a
                // change of main camera is picked up. Otherwise only an empty target is refilled.
                if (this.AttachedToObject == null || ReSearchMainCameraEachTime) {
                    AttachedToObject = Camera.main.transform;
                }

                if (this.AttachedToObject == null || this.AttachedToObject.gameObject == null)
                    return;

                // Clearing the target here makes the next frame look up Camera.main again, because
                // the target is then null.
                if (!this.AttachedToObject.gameObject.activeInHierarchy) {
                    AttachedToObject = null;
                    return;
                }

                if (this.AttachedToObject.TryGetComponent<Camera>(out Camera camera) && !camera.enabled) {
                    AttachedToObject = null;
                }
            }
        }

        /// <summary>
        /// Scratch value for accumulated mode. Each call reloads it from this object's current
        /// angles before the deltas are added.
        /// </summary>
        public Vector3 rotation;
        public bool UseLerp = false;

        [Range(0f, 1f)]
        public float LerpPower;

        public void UpdateTransforms() {
            if (this.AttachPos) {
                if (this.IsWorldSpace) {
                    if (UseLerp) {
                        // LerpPower 0 leaves the position unchanged and 1 snaps to the target.
                        // Values in between move that fraction of the remaining distance each
                        // frame, without scaling by frame time.
                        transform.position = Vector3.Lerp(transform.position, this.AttachedToObject.transform.position, LerpPower);
                    } else {
                        transform.position = this.AttachedToObject.transform.position;
                    }
                    
                    // The offset is added in world axes after the snap or lerp. Without lerp, a
                    // target at (1,2,3) with offset (0,1,0) puts this object at (1,3,3).
                    transform.position += this.PositionOffset;
                } else {
                    if (UseLerp) {
                        transform.localPosition = Vector3.Lerp(transform.position, this.AttachedToObject.transform.TransformPoint(this.PositionOffset),LerpPower);
                    } else {
                        transform.localPosition = this.AttachedToObject.transform.TransformPoint(this.PositionOffset);
                    }
                }
            }

            if (this.AttachRot) {
                if (this.MultiExternal) {
                    if (this.Accumalated) {
                        if (IsWorldSpace) {
                            rotation = transform.eulerAngles;
                        } else {
                            rotation = transform.localEulerAngles;
                        }

                        var attachedRotation = IsWorldSpace ? this.AttachedToObject.transform.eulerAngles : this.AttachedToObject.transform.localEulerAngles;

                        if (XEnable) {
                            // The X channel reads the target's x angle.
                            var accumalatedVar = attachedRotation.x - AccumalatedDiff.x;
                            // On the first call AccumalatedDiff holds its serialized value, zero
                            // by default, so the whole current target angle counts as that frame's
                            // change.
                            AccumalatedDiff.x = attachedRotation.x;
                            // Euler angles jump between 0 and 360, so a large change is brought
                            // back into -180..180. For example, going from 350 to 10 gives -340,
                            // which becomes +20, and rotation.x then grows by 20 × Multy.x.
                            // Changes above MaxValue but within ±180 are kept unchanged.
                            if (Mathf.Abs(accumalatedVar) > this.MaxValue) {
                                if (accumalatedVar < -180.0) {
                                    accumalatedVar += 360.0f;
                                } else if (accumalatedVar > 180.0) {
                                    accumalatedVar -= 360.0f;
                                }
                            }

                            rotation.x += accumalatedVar * this.Multy.x;
                        }

                        if (YEnable) {
                            // Same delta, wrap and scaling steps as the X channel, applied to the
                            // y angle.
                            var accumalatedVar = attachedRotation.y - AccumalatedDiff.y;
                            AccumalatedDiff.y = attachedRotation.y;
                            if (Mathf.Abs(accumalatedVar) > this.MaxValue) {
                                if (accumalatedVar < -180.0) {
                                    accumalatedVar += 360.0f;
                                } else if (accumalatedVar > 180.0) {
                                    accumalatedVar -= 360.0f;
                                }
                            }

                            rotation.y += accumalatedVar * this.Multy.y;
                        }

                        if (ZEnable) {
                            // Same delta, wrap and scaling steps as the X channel, applied to the
                            // z angle.
                            var accumalatedVar = attachedRotation.z - AccumalatedDiff.z;
                            AccumalatedDiff.z = attachedRotation.z;
                            if (Mathf.Abs(accumalatedVar) > this.MaxValue) {
                                if (accumalatedVar < -180.0) {
                                    accumalatedVar += 360.0f;
                                } else if (accumalatedVar > 180.0) {
                                    accumalatedVar -= 360.0f;
                                }
                            }

                            rotation.z += accumalatedVar * this.Multy.z;
                        }

                        // Writes back in the same space the angles were read from, so this object
                        // turns by the scaled target change on top of its own rotation.
                        if (IsWorldSpace) {
                            transform.eulerAngles = rotation;
                        } else {
                            transform.localEulerAngles = rotation;
                        }
                    } else {
                        // Each enabled axis becomes the target's world angle times its multiplier;
                        // for example, a target y of 90 with Multy.y 0.5 gives 45. IsWorldSpace is
                        // not read here, and disabled axes keep this object's own angle.
                        var euler = transform.eulerAngles;
                        if (this.XEnable) {
                            euler.x = this.AttachedToObject.transform.eulerAngles.x * this.Multy.x;
                        }

                        if (this.YEnable) {
                            euler.y = this.AttachedToObject.transform.eulerAngles.y * this.Multy.y;
                        }

                        if (this.ZEnable) {
                            euler.z = this.AttachedToObject.transform.eulerAngles.z * this.Multy.z;
                        }

                        transform.eulerAngles = euler;
                    }
                } else {
                    // Without MultiExternal, the enabled axes copy the target's world angles
                    // unchanged and the other axes keep their current values.
                    var euler = transform.eulerAngles;
                    if (this.XEnable) {
                        euler.x = this.AttachedToObject.transform.eulerAngles.x;
                    }

                    if (this.YEnable) {
                        euler.y = this.AttachedToObject.transform.eulerAngles.y;
                    }

                    if (this.ZEnable) {
                        euler.z = this.AttachedToObject.transform.eulerAngles.z;
                    }

                    transform.eulerAngles = euler;
                }
            }
        }

    }
}
