/*
 * Records an ObjectTargetItem's values before and after an edit. Construction or SetDataToChange
 * snapshots the item's current values into the Old fields; the New fields are left for the caller
 * to fill. Part id lists are copied into new lists, so later changes to the item's lists do not
 * alter the snapshot, whereas preview textures are kept as references.
 */
using SELVEVIK.Data.MaterialEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Data.ObjectTarget
{
    [Serializable]
    public class ObjectTargetItemPropertyChangeData
    {
        public ObjectTargetItem DataToChange;
        public string OldTitleName;
        public string NewTitleName;
        /// <summary>
        /// These lists start empty, so a null item leaves them empty rather than null.
        /// </summary>
        public List<string> OldAffectedPartsId = new List<string>();
        public List<string> NewAffectedPartsId = new List<string>();
        public List<string> OldTargetPartsId = new List<string>();
        public List<string> NewTargetPartsId = new List<string>();
        public Vector3 OldInitialCameraViewPosition;
        public Vector3 NewInitialCameraViewPosition;
        public Vector3 OldInitialCameraViewRotation;
        public Vector3 NewInitialCameraViewRotation;
        public float OldViewDistance;
        public float NewViewDistance;
        public bool OldDefaultTracker;
        public bool NewDefaultTracker;
        public bool OldAutoPlace;
        public bool NewAutoPlace;
        public bool OldCanBeSelected;
        public bool NewCanBeSelected;
        public bool OldCanBeVerified;
        public bool NewCanBeVerified;
        /// <summary>
        /// Texture references, not copies; changing that texture's pixels changes what these fields
        /// show.
        /// </summary>
        public Texture2D OldAffectedPartsPreviewImage;
        public Texture2D NewAffectedPartsPreviewImage;
        public Texture2D OldShapePreviewImage;
        public Texture2D NewShapePreviewImage;

        /// <summary>
        ///  Forces the object to be saved(Used when publishing the document first time)
        /// </summary>
        public bool ForceSave;

        /// <summary>
        /// Leaves DataToChange null and every Old and New field at its default.
        /// </summary>
        public ObjectTargetItemPropertyChangeData() { }

        public ObjectTargetItemPropertyChangeData(ObjectTargetItem dataToChange)
        {
            DataToChange = dataToChange;
            // Reset on every snapshot, so a forced save has to be set again after each call.
            ForceSave = false;

            // A null item skips the snapshot, and the Old fields keep their defaults.
            if (dataToChange != null)
            {
                // ModifiedDate is not recorded in the snapshot.
                OldAffectedPartsId = new List<string>(dataToChange.AffectedPartsId);
                OldTargetPartsId = new List<string>(dataToChange.TargetPartsId);
                OldAffectedPartsPreviewImage = dataToChange.AffectedPartsPreviewImage;
                OldShapePreviewImage = dataToChange.TargetPreviewImage;
                OldAutoPlace = dataToChange.AutoPlace;
                OldCanBeSelected = dataToChange.CanBeSelected;
                OldCanBeVerified = dataToChange.CanBeVerified;
                OldDefaultTracker = dataToChange.DefaultTracker;
                OldTitleName = dataToChange.ObjectTargetName;
                OldInitialCameraViewPosition = dataToChange.InitialCameraViewPosition;
                OldInitialCameraViewRotation = dataToChange.InitialCameraViewRotation;
                OldViewDistance = dataToChange.ViewDistance;
            }
        }

        /// <summary>
        /// Same snapshot as the constructor, for reusing an instance. New fields are not reset, and
        /// with a null item the Old fields keep the previous item's values.
        /// </summary>
        public void SetDataToChange(ObjectTargetItem dataToChange)
        {
            DataToChange = dataToChange;
            ForceSave = false;

            if (dataToChange != null)
            {
                OldAffectedPartsId = new List<string>(dataToChange.AffectedPartsId);
                OldTargetPartsId = new List<string>(dataToChange.TargetPartsId);
                OldAffectedPartsPreviewImage = dataToChange.AffectedPartsPreviewImage;
                OldShapePreviewImage = dataToChange.TargetPreviewImage;
                OldAutoPlace = dataToChange.AutoPlace;
                OldCanBeSelected = dataToChange.CanBeSelected;
                OldCanBeVerified = dataToChange.CanBeVerified;
                OldDefaultTracker = dataToChange.DefaultTracker;
                OldTitleName = dataToChange.ObjectTargetName;
                OldInitialCameraViewPosition = dataToChange.InitialCameraViewPosition;
                OldInitialCameraViewRotation = dataToChange.InitialCameraViewRotation;
                OldViewDistance = dataToChange.ViewDistance;
            }
        }
    }
}
