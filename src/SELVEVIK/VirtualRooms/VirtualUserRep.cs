/*
 * Represents a remote participant in the scene. setData takes network transforms, converts them to
 * world space when a reference transform is given, and pushes position, a head look target and the
 * pointer location into the avatar manager. The pointer is shown either as this object's marker or
 * as the avatar's own pointer line, depending on showPointerLine. Update hides the avatar body and
 * name whenever the active camera is within the squared size threshold. Awake derives that
 * threshold from the object's bounds and SetAvatar replaces it with 1.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data.Avatars;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualUserRep : MonoBehaviour
    {
        public GameObject pointer;
        public bool hideNearCam = true;
        private VirtualUserPermissions permissions = new VirtualUserPermissions();
        public bool showPointerLine = true;
        /// <summary>
        /// This is the squared bounds diagonal, so it can be compared with squared distances and no
        /// square root is needed. For bounds of 1×2×2 it is 9, and the avatar is hidden within 3
        /// units.
        /// </summary>
        private float meshSizeSqr;
        private Color color;

        public Vector3 pos { get; private set; }
        public Vector3 euler { get; private set; }
        public string userName;
        public string sockId;
        public GameObject pointerLine;
        private bool isPointing;

        public UserAvatarManager userAvatar;

        public DateTime roomJoinTime;
        private List<MeshRenderer> renderers;

        void Awake()
        {
            var size = Functions.GetObjectFullSize(transform);
            meshSizeSqr = size.size.sqrMagnitude;

            Debug.Log("size: " + meshSizeSqr);

            renderers = new List<MeshRenderer>(transform.GetComponentsInChildren<MeshRenderer>());
        }

        /// <summary>
        /// avatarBodyType is cast straight to AvatarType. The user colour is read from the field,
        /// so SetColor must run first for the avatar to get it.
        /// </summary>
        public void SetAvatar(string avatarModelUrl, int avatarBodyType, bool avatarIsRightHanded)
        {
            userAvatar.gameObject.SetActive(true);
            UserAvatarInfo inf = new UserAvatarInfo();

            userAvatar.transformToRoot = false;
            inf.avatarType = (AvatarType)avatarBodyType;
            inf.UserName = userName;
            inf.IsRightHanded = avatarIsRightHanded;
            inf.userColor = color;
            inf.AvatarModelUrl = avatarModelUrl;
            inf.PointerActive = false;

            userAvatar.Init(inf);

            // Once the avatar model replaces the mesh, the threshold is fixed at 1, so the avatar
            // is hidden within 1 unit of the camera.
            meshSizeSqr = 1;

            Debug.Log("size: " + meshSizeSqr);
        }

        public void setName(string name)
        {
            userName = name;
        }

        public void SetShowPointerLine(bool state)
        {
            showPointerLine = state;
            UpdatePointer();
        }

        public void setData(SerializedTransform newTransform, SerializedTransform pointTransform, Transform relTo = null)
        {
            UserAvatarInfo info = userAvatar.UserAvatarInfo;

            if (newTransform != null)
            {
                Vector3 newloc = newTransform.position.getVector();
                Vector3 neweuler = newTransform.euler.getVector();

                // Positions become world space through relTo. The rotation is composed as relTo's
                // rotation times the received rotation, then read back as Euler angles.
                if (relTo)
                {
                    newloc = relTo.TransformPoint(newloc);

                    Quaternion rot = new Quaternion();
                    rot.eulerAngles = neweuler;

                    neweuler = (relTo.transform.rotation * rot).eulerAngles;
                }

                info.AvatarPos = newloc;
                info.HeadTarget = neweuler;
                
                pos = newloc;
                euler = neweuler;

                // HeadTarget is overwritten with a world point one unit ahead along the facing.
                // For example, at (0,1,0) with yaw 90 it becomes (1,1,0).
                Vector3 fr = newloc + Quaternion.Euler(neweuler) * Vector3.forward;
                info.HeadTarget = fr;
            }

            if (pointTransform != null)
            {
                isPointing = true;

                Vector3 pp = pointTransform.position.getVector();
                if (relTo)
                {
                    pp = relTo.TransformPoint(pp);
                }

                info.PointerLocation = pp;

                UpdatePointer();
            }
            else
            {
                // A null pointTransform means the user is not pointing. PointerLocation keeps its
                // last value, but both pointer displays are hidden.
                isPointing = false;
                UpdatePointer();
            }

            userAvatar.UpdateUserAvatarInfo(info);
        }

        /// <summary>
        /// While pointing, exactly one display is active: the marker when the line is off, or the
        /// avatar's pointer line when it is on. When not pointing, neither is active.
        /// </summary>
        void UpdatePointer()
        {
            pointer.transform.position = userAvatar.UserAvatarInfo.PointerLocation;
            pointer.gameObject.SetActive(isPointing && !showPointerLine);
            userAvatar.UserAvatarInfo.PointerActive = isPointing && showPointerLine;
        }

        public void ShowPlayer(bool show)
        {
            userAvatar.AvatarBodyHolder.gameObject.SetActive(show);
            userAvatar.UserName.transform.parent.gameObject.SetActive(show);
        }

        /// <summary>
        /// Accessing each renderer's material gives that renderer its own material copy, so
        /// recolouring one user does not tint others that share the asset.
        /// </summary>
        public void SetColor(Color color)
        {
            this.color = color;

            foreach (var item in renderers)
            {
                item.material.SetColor("_Color", color);
            }
        }

        /// <summary>
        /// Runs every frame while hideNearCam is set, comparing squared distances to the threshold
        /// and showing or hiding the body and name each time.
        /// </summary>
        void Update()
        {
            if (hideNearCam)
            {
                float sqrDist = (RuntimeSceneManager.Instance.ActiveCamera.MainCamera.transform.position - userAvatar.transform.position).sqrMagnitude;
                if (sqrDist < meshSizeSqr)
                {
                    ShowPlayer(false);
                }
                else
                {
                    ShowPlayer(true);
                }
            }
        }
    }
}
