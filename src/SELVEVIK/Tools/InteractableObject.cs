/*
 * Marks a scene part as interactive and keeps a static registry from each part's identifier to its
 * component, so other code can look a part up by id or visit every live part. RefreshData records
 * the part's name, number, initial transform, active state, layer, materials and bounds, and
 * ResetState and TestState later restore or check the part against that snapshot. Mouse events and
 * Mixed Reality pointer and focus events share one path: a part inside a closed group forwards
 * them by SendMessage to that group's object, and an ungrouped part handles them itself. That
 * handling covers tooltips, the shared hovered object, scoring of clicks on wrong locations and
 * network sync of the transform.
 */
using EasyEditor;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// ExecuteInEditMode makes Start and OnDestroy run in the editor as well, so the static
    /// registry also fills and empties while editing.
    /// </summary>
    [ExecuteInEditMode]
    public class InteractableObject : MonoBehaviour , IMixedRealityPointerHandler, IMixedRealityFocusHandler
    {
        /// <summary>
        /// Serializable record of a part's identity and catalog text, filled by RefreshData and
        /// ResetSearchField.
        /// </summary>
        [Serializable]
        public class InteractibleObjectData
        {
            /// <summary>
            /// Identifier and registry key for the part; while it is empty, RefreshData assigns it
            /// on the next call.
            /// </summary>
            public string GameobjectGUID = "";
            public string Name = "";
            public string Number = "";
            public bool IsSparePart;
            public string AdditionalInformation;
            public bool HasMesh;
            public int MeshId;

            public bool HasPartName;
            /// <summary>
            /// Stays false unless RefreshData finds a non-empty name in the part's metadata.
            /// </summary>
            public int sonsWithPartNumber;

            public string searchField;



            /// <summary>
            /// Joins name and number with one space, leaving out the space when the number is
            /// empty, then turns underscores into spaces: Name "Bolt_A" with Number "12" gives
            /// "Bolt A 12", and with Number "" gives "Bolt A".
            /// </summary>
            public string GetDisplayName()
            {
                var numebrString = Number == "" ? "" : " " + Number;
                var displayName = Name + numebrString;

                if (displayName.Contains("_"))
                    displayName = displayName.Replace("_", " ");

                return displayName;
            }
        }


        /// <summary>
        /// When false, RefreshData stops right after assigning the identifier, and ResetState does
        /// nothing.
        /// </summary>
        public bool IsEnabled = true;
        public bool DoChangeLayerForCulling = true;
        public bool ShowOnPartsList = true;
        [JsonIgnore]
        public bool IsMeshRenderrOn = true;
        [JsonIgnore]
        public bool IsPivotInBounds = true;
        public bool IsClosedGroup;
        [HideInInspector]
        public bool DoForwardMouseEvents;
        [HideInInspector]
        public GameObject ForwardEventTo;
        /// <summary>
        /// Transform, active state and layer captured by RefreshData; ResetState restores them,
        /// TestState compares against them and SyncTransform reports a part that matches all three
        /// transform values as deleted.
        /// </summary>
        [JsonIgnore]
        public Vector3 InitialScale;
        [JsonIgnore]
        public Vector3 InitialLocalPosition;
        [JsonIgnore]
        public Vector3 InitialLocalRotations;
        /// <summary>
        /// Magnitude of the bounds' size vector, that is, the diagonal length; InitialSetup
        /// compares it with the culling manager's limits.
        /// </summary>
        [JsonIgnore]
        public float BoundsSize;
        [JsonIgnore] public Vector3 BoundsCenterDelta;
        [JsonIgnore]
        public bool InitialActiveState;
        [JsonIgnore]
        public int StartLayer;
        [NonSerialized][JsonIgnore]
        public InteractableObjectHolder HolderRef;
        /// <summary>
        /// Raised with the new group parent, or with null, whenever SetCurrentHoveredObject changes
        /// the shared hovered object.
        /// </summary>
        public static Action<InteractableObject> onHoveredObjectChanged;
        [NonSerialized]
        public InteractableObject groupParent;
        [JsonIgnore]
        public Material[] StartMaterials = new Material[] {};
        /// <summary>
        /// The material the part's renderer shows now; null when the part has no renderer.
        /// </summary>
        [JsonIgnore]
        public Material CurrentMaterial => TryGetComponent(out Renderer renderer) ? renderer.sharedMaterial : null;
        public InteractibleObjectData ObjectData = new InteractibleObjectData();
        [JsonIgnore]
        public Collider meshCollider { get; private set; }
        public string Identifier => ObjectData.GameobjectGUID;
        /// <summary>
        /// Scans this object and its ancestors for a closed group other than itself. A part that is
        /// a closed group never forwards, and because the loop does not stop at the first match,
        /// the last closed group it meets becomes the target when there are several.
        /// </summary>
        public void VerifyDoForwardMouseEvents()
        {
            DoForwardMouseEvents = false;
            foreach (var iter in GetComponentsInParent<InteractableObject>())
            {
                if (iter.IsClosedGroup && iter.gameObject != gameObject && !IsClosedGroup)
                {
                    DoForwardMouseEvents = true;
                    ForwardEventTo = iter.gameObject;
                }
            }
        }
        /// <summary>
        /// GetComponentsInChildren also returns this component, so this object and every descendant
        /// recompute their forwarding target from the new state.
        /// </summary>
        public void SetClosedGroup(bool state)
        {
            IsClosedGroup = state;
            foreach (var iter in GetComponentsInChildren<InteractableObject>())
            {
                iter.VerifyDoForwardMouseEvents();
            }
        }
        void CalculateBoundsSize()
        {
            BoundsSize = Functions.GetMaxBounds(gameObject).size.magnitude;
        }
        /// <summary>
        /// Prepares the part at runtime: a skinned mesh gets one collider fixer and is added to the
        /// zero state manager's list, and the bounds are measured only when no size was stored
        /// before.
        /// </summary>
        public void InitialSetup()
        {
            if (TryGetComponent<SkinnedMeshRenderer>(out var skinnedMeshRenderer))
            {
                if (GetComponent<SkinnedMeshColliderFixer>() == null)
                {
                    gameObject.AddComponent<SkinnedMeshColliderFixer>();
                }
                ZeroStateManager.ActiveZeroStateManager.skinnedMeshRenderersDT.Add(skinnedMeshRenderer);
            }
            if (BoundsSize <= 0)
            {
                CalculateBoundsSize();
            }

            // Culling layer by size: with limits 1 and 5, a size of 0.4 goes to layer 12, a size
            // of 3 goes to layer 13, and a size of 8 keeps its layer. StartLayer is updated only
            // inside this branch.
            if (DoChangeLayerForCulling && BoundsSize > 0 && DistanceLayerCullingManager.Instance!=null)
            {
                if (BoundsSize < DistanceLayerCullingManager.Instance.layersMaxSizes[0])
                {
                    gameObject.layer = 12;
                }
                else if (BoundsSize < DistanceLayerCullingManager.Instance.layersMaxSizes[1])
                {
                    gameObject.layer = 13;
                }
                StartLayer = gameObject.layer;
            }
        }


        [UnityEngine.ContextMenu("Refresh Data")]
        [Inspector]
        public void RefreshData()
        {
            if (ObjectData.GameobjectGUID == "")
            {
                // Either a random GUID written as 32 hex digits with no hyphens, or an identifier
                // built from the object's place in the hierarchy, with a fixed prefix.
                if (!relativeGuids)
                {
                    ObjectData.GameobjectGUID = System.Guid.NewGuid().ToString("N");
                }
                else
                {
                    var sgo = new SerializedGameobject();
                    sgo.SetGameobject(gameObject);
                    ObjectData.GameobjectGUID = "Hierarchypos" + sgo.toString();
                }
                RegistrateToDictionary();
            }

            // Disabled parts keep their identifier but do not capture any state.
            if (!IsEnabled)
            {
                return;
            }


            if (ObjectData.Name != base.name)
                ObjectData.Name = base.name;


            if (InitialLocalPosition != base.transform.localPosition)
                InitialLocalPosition = base.transform.localPosition;

            if (InitialLocalRotations != base.transform.localEulerAngles)
                InitialLocalRotations = base.transform.localEulerAngles;


            if (InitialScale != base.transform.localScale)
                InitialScale = base.transform.localScale;

            if (InitialActiveState != gameObject.activeSelf)
                InitialActiveState = gameObject.activeSelf;

            if (StartLayer != gameObject.layer)
                StartLayer = gameObject.layer;

            // Any Renderer counts as a mesh here; its enabled state and shared materials become
            // the values that ResetState writes back.
            ObjectData.HasMesh = TryGetComponent<Renderer>(out var renderer);

            if (ObjectData.HasMesh)
            {
                Bounds bounds = Functions.GetMaxBounds(gameObject);
                IsMeshRenderrOn = renderer.enabled;
                StartMaterials = renderer.sharedMaterials;
                BoundsSize = bounds.size.magnitude;

                // Checks whether the pivot lies inside the combined bounds, and stores the bounds'
                // centre in local space so it can be placed again relative to the pivot.
                IsPivotInBounds = bounds.Contains(transform.position);

                BoundsCenterDelta = transform.InverseTransformPoint(bounds.center);
            }
            else if(transform.childCount > 0)
            {
                Bounds bounds = Functions.GetMaxBounds(gameObject);

                BoundsSize = bounds.size.magnitude;


                
                if (transform.position.IsValidVector() && !transform.IsNull() && bounds.IsValid() && BoundsSize > 0)
                {
                    IsPivotInBounds = bounds.Contains(transform.position);
                    BoundsCenterDelta = transform.InverseTransformPoint(bounds.center);
                    
                }
            }

            // Metadata overrides run only when UI data exists and the object carries metadata; a
            // configured parameter whose value is empty leaves the name or number as it was.
            if (!UIData.HasInstance)
                return;

            if (!TryGetComponent<SELVEVIKMetadata>(out var m))
                return;

            if (!string.IsNullOrEmpty(UIData.Instance.MetadataParams.MetadataParamName))
            {
                var nameMetadata = m.GetProperty(UIData.Instance.MetadataParams.MetadataParamName);

                if (!string.IsNullOrEmpty(nameMetadata))
                {
                    ObjectData.Name = nameMetadata;
                    ObjectData.HasPartName = true;
                }

            }

            if (!string.IsNullOrEmpty(UIData.Instance.MetadataParams.MetadataParamNumber))
            {
                var numberMetadata = m.GetProperty(UIData.Instance.MetadataParams.MetadataParamNumber);
                if (!string.IsNullOrEmpty(numberMetadata))
                {
                    ObjectData.Number = numberMetadata;
                }
            }
        }

        private void OnDestroy()
        {
            // Removes the registry entry only when it points at this instance, so destroying a
            // duplicate that never registered leaves the first part's entry in place.
            if (Identifier != "" && GuidToInteractableObjectDictionary.TryGetValue(Identifier, out var registered) && ReferenceEquals(registered, this))
            {
                GuidToInteractableObjectDictionary.Remove(Identifier);
            }
            groupParent = null;
            // This is static, so destroying any one instance clears the global hovered object.
            currentHoveredObject = null;
            ClearHolder();
            // Ends the SyncTransformRepeat loop at its next check.
            isRepeatingSync = false;
        }

        /// <summary>
        /// Cuts the links both ways between this part and its holder, and empties the holder's
        /// child list so that no references are kept after destruction.
        /// </summary>
        public void ClearHolder()
        {
            if (HolderRef != null)
            {
                HolderRef.interactable = null;
                HolderRef.GameObjectRef = null;
                HolderRef.listItemInPartsCatalog = null;
                HolderRef.InteractableObjectChildren.Clear();
                HolderRef.parent = null;
                HolderRef = null;
            }
        }

        private void Start()
        {
            // The score variable is static, so the first part to start looks it up and all parts
            // share it; when it is missing an error is logged and it stays null.
            if (activeProcedureScore == null) {
                GlobalScriptableData.GetScriptableVariable<int>("Active Procedure Score").Match<Frontline.ScriptableData.Variables.ScriptableVariable<int>>(
                    variable =>
                    {
                        activeProcedureScore = variable;
                    },
                    () => 
                    {
                        Debug.LogError("Active Procedure Score not found in \'Global Scriptable Data\'");
                    }
                );
            }
                
            RegistrateToDictionary();
        }

        /// <summary>
        /// The first registration for an identifier wins; a later part with the same identifier is
        /// only logged and stays out of the registry.
        /// </summary>
        private void RegistrateToDictionary()
        {
            if (GuidToInteractableObjectDictionary.ContainsKey(Identifier))
            {
                Debug.LogWarning("Duplicate GUID found: " + Identifier);
                return;
            }

            GuidToInteractableObjectDictionary[Identifier] = this;
        }


        /// <summary>
        /// Builds the lower-case search key from name, number and additional information joined
        /// with no separator, with underscores turned into spaces: "Main_Valve" and "V2" give "main
        /// valvev2". A null AdditionalInformation adds nothing.
        /// </summary>
        public void ResetSearchField(StringBuilder stringBuilder)
        {
            stringBuilder.Clear();
            stringBuilder.Append(ObjectData.Name);
            stringBuilder.Append(ObjectData.Number);
            stringBuilder.Append(ObjectData.AdditionalInformation);

            stringBuilder.Replace('_', ' ');

            ObjectData.searchField = stringBuilder.ToString().ToLower().MergeMultipleSpaces();
        }
        /// <summary>
        /// Restores the snapshot taken by RefreshData; the visibility of the mesh depends on the XR
        /// mode.
        /// </summary>
        public void ResetState()
        {
            if (!IsEnabled)
                return;
            // Becomes false when position or rotation had to be restored, and only in that case is
            // the restored transform sent through SyncTransform.
            var needToSync = true;
            if (transform.localPosition != InitialLocalPosition)
            {
                transform.localPosition = InitialLocalPosition;
                needToSync = false;
            }

            if (transform.localEulerAngles != InitialLocalRotations)
            {
                transform.localEulerAngles = InitialLocalRotations;
                needToSync = false;
            }

            if (!needToSync)
            {
                SyncTransform();
            }

            if (RuntimeXrManagerInstance == null)
            {
                RuntimeXrManagerInstance = RuntimeXrManager._instance;
            }


            if (ObjectData.HasMesh )
            {
                // In MR the renderer is left as it is; outside MR its enabled state is restored,
                // and the materials are restored only when VR is not active either.
                if (!RuntimeXrManagerInstance || !RuntimeXrManagerInstance.IsMRActive)
                {
                    Renderer renderer = GetComponent<Renderer>();
                    if (renderer)
                    {
                        renderer.enabled = IsMeshRenderrOn;

                        if (!RuntimeXrManagerInstance || !RuntimeXrManagerInstance.IsVrActive)
                        {
                            renderer.sharedMaterials = StartMaterials;
                        }
                    }
                }
                
            }

            if (transform.localScale != InitialScale)
                transform.localScale = InitialScale;


            // Activation runs last, after transform and materials have been restored.
            gameObject.SetActive(InitialActiveState);

            if (gameObject.layer != StartLayer)
                gameObject.layer = StartLayer;
        }
        /// <summary>
        /// Returns true only when transform, active state and layer all match the snapshot; a
        /// mismatch is logged with the object as context, so clicking the log entry selects it.
        /// </summary>
        public bool TestState()
        {
            var verified = true;
            if (transform.localPosition != InitialLocalPosition) verified = false;
            if (transform.localEulerAngles != InitialLocalRotations) verified = false;
            if (transform.localScale != InitialScale) verified = false;

            if (gameObject.activeSelf != InitialActiveState) verified = false;
            if (gameObject.layer != StartLayer) verified = false;

            if (verified == false)
                Debug.Log(gameObject.name + " is not set well, Use 'Setup' in 'Zero State Manager'",gameObject);

            return verified;
        }
        public void SetHighlightState(bool state)
        {
            // Highlights with the parts list colour, keeping the alpha of the first start
            // material, or alpha 1 when there is none.
            var color = ShowInPartsListManager.instance.highlightedColor;
            if (state == true)
            {
                HighlightManager.Instance.HighlightObject(gameObject,new Color(color.r,color.g,color.b,StartMaterials?.Length > 0 ? StartMaterials[0].color.a : 1),new HighlightOptions() { implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight, copyMaterialData = true, alpha = 1 });
            }
            else
            {
                HighlightManager.Instance.UnHighlightObject(gameObject);
            }
        }
        /// <summary>
        /// Does nothing when position and rotation already match the snapshot; a time of zero or
        /// less snaps at once, and a positive time tweens over that many seconds.
        /// </summary>
        public void ResetLocation(float time = 0)
        {
            Vector3 originalPos = InitialLocalPosition;
            Vector3 originalRot = InitialLocalRotations;

            if (Vector3.Distance(originalPos, transform.localPosition) < float.Epsilon && Vector3.Distance(originalRot, transform.localEulerAngles) < float.Epsilon)
                return;

            if (time <= 0)
                ResetLocationImmediately(originalPos, originalRot);
            else
                ResetLocationUsingTween(originalPos, originalRot, time);
        }
        private void ResetLocationImmediately(Vector3 position, Vector3 rotation)
        {
            transform.localPosition = position;
            transform.localRotation = Quaternion.Euler(rotation);
        }
        /// <summary>
        /// Two iTween calls in local space, one for position and one for Euler rotation, both with
        /// the same duration, so the moves run side by side.
        /// </summary>
        private void ResetLocationUsingTween(Vector3 position, Vector3 rotation, float time)
        {
            Hashtable move1 = new Hashtable();
            move1.Add("x", position.x);
            move1.Add("y", position.y);
            move1.Add("z", position.z);
            move1.Add("time", time);
            move1.Add("islocal", true);

            iTween.MoveTo(gameObject, move1);

            Hashtable rotate1 = new Hashtable();
            rotate1.Add("x", rotation.x);
            rotate1.Add("y", rotation.y);
            rotate1.Add("z", rotation.z);
            rotate1.Add("time", time);
            rotate1.Add("islocal", true);

            iTween.RotateTo(gameObject, rotate1);
        }


        /// <summary>
        /// Forwarding happens first, and on mobile the part becomes hovered on touch, both before
        /// the guards below; a click is counted only while the procedure awaits input and the mouse
        /// is in the right place.
        /// </summary>
        public void OnMouseDown()
        {
            OnMouseDownForward();

            if (ApplicationConfig.IsMobile())
                SetCurrentHoveredObject(this);

            if (DoForwardMouseEvents) return;

            if (!ApplicationConfig.IsWaitingForInteraction) return;
            if (!ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT) return;

            if (!RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition()) return;

            ClickCount++;

            MouseDownTime = Time.time;

            // A click is relevant when any InteractionObject on this object or its parents is
            // enabled; ProcessClick punishes clicks that are not relevant.
            isRelevent = false;
            foreach (InteractionObject interaction in GetComponentsInParent<InteractionObject>())
            {
                if (interaction.IsEnabled)
                {
                    isRelevent = true;
                    break;
                }
            }
            DownMousePos = Input.mousePosition;
        }
        Vector2 DownMousePos;
        /// <summary>
        /// A release that moved more than the event system's drag threshold since the press counts
        /// as a drag and is not processed as a click.
        /// </summary>
        public void OnMouseUp()
        {
            OnMouseUpForward();
            if (ApplicationConfig.IsMobile() && currentHoveredObject == this)
                SetCurrentHoveredObject(null);

            if (DoForwardMouseEvents) return;


            if (!ApplicationConfig.IsWaitingForInteraction) return;
            if (!ProcedureModsManager.ActiveMod.Features.AWAIT_USER_INPUT) return;
            if (Vector3.Distance(Input.mousePosition, DownMousePos) > EventSystem.current.pixelDragThreshold) return;

            StartCoroutine(ProcessClick());
        }
        
        /// <summary>
        /// Waits minMouseClickTime × timeScale × 0.8 in scaled time, which is about 0.4 real
        /// seconds at any time scale. On a double click the first coroutine sees ClickCount 2,
        /// skips the penalty, resets the count and stops the second coroutine.
        /// </summary>
        IEnumerator ProcessClick()
        {
            if (VirtualRoomManager.IsGuestInVirtualRoom() || CustomInteractionEditor.IsAnimationBuilderRunning)
                yield break;

            yield return new WaitForSeconds(minMouseClickTime * Time.timeScale * 0.8f);

            if (ClickCount <= 1)
            {
                if (!isRelevent)
                {
                    if (ProcedureSessionRuntimeManager.ActiveNode != null)
                    {
                        if (ProcedureModsManager.ActiveMod.Features.IS_TEST)
                        {
                            // Only in test mode does the default penalty come off the shared
                            // score; the error sub-event is recorded on the active node either
                            // way.
                            activeProcedureScore.Value -= (int) ProcedureModsManager.ActiveMod.Features.DEFAULT_PENALTY_FOR_WRONG_ANSWER;
                        }
                        
                        var event1 = new Data.NodeSubEvent
                        {
                            SubEventText = "Pressed on wrong location \n " + gameObject.name,
                            SubEventTime = DateTime.Now,
                            IsError = true
                        };

                        ProcedureSessionRuntimeManager.ActiveNode.NodeSubEvents.Add(event1);
                    }


                    if (ProcedureModsManager.ActiveMod.Features.SHOW_WRONG_PRESS)
                        MaterialUI.ToastManager.Show("Pressed on wrong object, Try again", 1f, Color.red, Color.white, 10);
                }
            }

            ClickCount = 0;

            StopAllCoroutines();
        }

        /// <summary>
        /// Base click window in seconds that ProcessClick waits on.
        /// </summary>
        float minMouseClickTime = 0.5f;

        /// <summary>
        /// Follows groupParent up to the top of the chain, and stops at this part while the parts
        /// catalog is being edited or the list manager is missing.
        /// </summary>
        public InteractableObject GetMyGroupParent()
        {
            if (groupParent == null || SceneObjectsListManager.Instance == null || SceneObjectsListManager.Instance.IsEditingPartsCatalog)
                return this;

            return groupParent.GetMyGroupParent();
        }
        /// <summary>
        /// Walks from this transform upward, itself included, and returns the first part that is
        /// shown on the parts list, or null.
        /// </summary>
        InteractableObject FindFirstParentInPartsCatalog()
        {
            Transform iter = this.transform;
            while (iter != null)
            {
                if (iter.TryGetComponent<InteractableObject>(out var io))
                {
                    if (io.ShowOnPartsList)
                        return io;
                }
                iter = iter.parent;
            }
            return null;
        }
        public void OnMouseEnter()
        {
            
            // A part whose catalog entry is missing data, or is not in the Displayed state, clears
            // the hover and ignores the event; this check is skipped for CAD lists.
            if (!PartsCatalogLists.IsCADList&&PartsCatalogLists.DataCollection!=null&&PartsCatalogLists.DataCollection.ContainsKey(ObjectData.GameobjectGUID))
            {
                var data = PartsCatalogLists.DataCollection[ObjectData.GameobjectGUID];
                if (data is null || data.ViewData?.Visibility != PartsCatalogViewData.VisibilityType.Displayed)
                {
                    SetCurrentHoveredObject(null);
                    return;
                }
            }
            if (!DoForwardMouseEvents)
            {

                if (RuntimeSceneManager.Instance == null || RuntimeSceneManager.Instance.ActiveCamera == null || !RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition())
                    return;
                IsShowingTooltip = true;
                if (!TooliTipInitied)
                    InitToolTip();

				// The tooltip starts from tip, which InitToolTip fills with the display name when
				// empty; a catalog parent named "Pump" with number "P1" gives "Pump P1", and with
				// no name gives tip followed by " P1".
				var tip2show =  tip;
                var parent = GetMyGroupParent().FindFirstParentInPartsCatalog();
                if(parent!=null)
				{
                    var objData = parent.ObjectData;
					if (!String.IsNullOrEmpty(objData.Name))
						tip2show = objData.Name;
					if (!String.IsNullOrEmpty(objData.Number))
						tip2show += " "+objData.Number;
				}
				
				
                if (ToolTipManager.Instance)
                    ToolTipManager.Instance.SetText(tip2show);


                if (ExtractManager.Instance && ExtractManager.Instance.IsExtractEnabled && CanExtract)
                {
                    AddExtractToolIfNeeded(false, true);
                    ExtractToolRef.OnMouseEnter();
                }

            }
            else
            {
                ForwardEventTo.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
                ForwardEventTo.SendMessage("OnMouseEnterEvent", SendMessageOptions.DontRequireReceiver);
            }
            // Runs on both branches, so a forwarding part also makes its group parent the hovered
            // object.
            SetCurrentHoveredObject(GetMyGroupParent());
        }

        /// <summary>
        /// Because | binds tighter than &amp;&amp;, a tool is added only when none exists and
        /// either CanExtract or forceAdd is true; otherwise the existing reference, which may be
        /// null, is returned.
        /// </summary>
        public ExtractTool AddExtractToolIfNeeded(bool forceAdd = false, bool sendEnterEvent = false)
        {
            if (!ExtractToolRef && CanExtract | forceAdd)
            {
                ExtractToolRef = gameObject.AddComponent<ExtractTool>();
                ExtractToolRef.InteractableObjectRef = this;

                if (sendEnterEvent)
                    ExtractToolRef.OnMouseEnter();
            }
            return ExtractToolRef;
        }

        public void OnMouseExit()
        {
            if (!DoForwardMouseEvents)
            {
                IsShowingTooltip = false;
                if (ToolTipManager.Instance != null)
                    ToolTipManager.Instance.SetText("");
            }
            else
            {
                ForwardEventTo.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                ForwardEventTo.SendMessage("OnMouseExitEvent", SendMessageOptions.DontRequireReceiver);
            }
            // Clears the shared hover only when it still points at this part's group parent, so
            // leaving one part does not clear a hover that another part has already taken.
            if (currentHoveredObject == GetMyGroupParent())
                SetCurrentHoveredObject(null);
        }

        public void OnMouseOver()
        {

            if (!PartsCatalogLists.IsCADList&&PartsCatalogLists.DataCollection!=null&&PartsCatalogLists.DataCollection.ContainsKey(ObjectData.GameobjectGUID))
            {
                var data = PartsCatalogLists.DataCollection[ObjectData.GameobjectGUID];
                if (data is null || data.ViewData?.Visibility != PartsCatalogViewData.VisibilityType.Displayed)
                {
                    return;
                }
            }
            if (!DoForwardMouseEvents)
            {

                if (RuntimeSceneManager.Instance == null || RuntimeSceneManager.Instance.ActiveCamera == null || !RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition())
                    return;
                IsShowingTooltip = true;
				var tip2show = tip;
				var parent = GetMyGroupParent().FindFirstParentInPartsCatalog();
				if (parent != null)
				{
					var objData = parent.ObjectData;
					if (!String.IsNullOrEmpty(objData.Name))
						tip2show = objData.Name;
					if (!String.IsNullOrEmpty(objData.Number))
						tip2show += " " + objData.Number;
				}
				if (ToolTipManager.Instance)
                    ToolTipManager.Instance.SetText(tip2show);

                // A right-button press this frame makes this object the active right-click object,
                // unless it already is.
                if (Input.GetMouseButtonDown(1) && RuntimeSceneManager.ActiveRightClickObject != gameObject)
                {
                    RuntimeSceneManager.SetActiveRightClickGameObject(gameObject);
                }

            }
            else
            {
                ForwardEventTo.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
                ForwardEventTo.SendMessage("OnMouseOverEvent", SendMessageOptions.DontRequireReceiver);
            }
        }



        /// <summary>
        /// Clears the hover after two frames, without raising onHoveredObjectChanged.
        /// </summary>
        IEnumerator WaitTwoFramesAndSetHoveredObjectToNull()
        {
            yield return null;
            yield return null;
            currentHoveredObject = null;
        }

        /// <summary>
        /// Null requests are ignored in a frame where the left button goes down, and on mobile they
        /// are delayed; other requests store the group parent and raise the event only when the
        /// passed object differs from the current one.
        /// </summary>
        void SetCurrentHoveredObject(InteractableObject hovered)
        {

            if (hovered == null)
            {
                if (Input.GetMouseButtonDown(0))
                    return;

                if (ApplicationConfig.IsMobile())
                {
                    StartCoroutine(WaitTwoFramesAndSetHoveredObjectToNull());
                    return;
                }

                currentHoveredObject = null;
                onHoveredObjectChanged?.Invoke(null);
            }
            else
            {
                if (hovered != currentHoveredObject)
                {
                    var groupParent = hovered.GetMyGroupParent();
                    onHoveredObjectChanged?.Invoke(groupParent);
                    currentHoveredObject = groupParent;
                }
            }
        }

        /// <summary>
        /// Shared by all parts, so at most one part is hovered at a time.
        /// </summary>
        public static InteractableObject currentHoveredObject = null;





        /// <summary>
        /// These helpers do nothing unless forwarding is on; each sends the Unity message name and,
        /// where present, an "Event" variant that the target may handle.
        /// </summary>
        public void OnMouseDownForward()
        {
            if (!DoForwardMouseEvents)
                return;
            ForwardEventTo.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            ForwardEventTo.SendMessage("OnMouseDownEvent", SendMessageOptions.DontRequireReceiver);
        }
        public void OnMouseUpForward()
        {
            if (!DoForwardMouseEvents)
                return;
            ForwardEventTo.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            ForwardEventTo.SendMessage("OnMouseUpEvent", SendMessageOptions.DontRequireReceiver);
        }
        public void OnDrag()
        {
            if (!DoForwardMouseEvents)
                return;
            ForwardEventTo.SendMessage("OnDrag", SendMessageOptions.DontRequireReceiver);
        }
        public void SetActiveControllerRaycaster(GameObject raycasterRef)
        {
            if (!DoForwardMouseEvents)
                return;
            ForwardEventTo.SendMessage("SetActiveControllerRaycaster", raycasterRef, SendMessageOptions.DontRequireReceiver);
        }


        /// <summary>
        /// Click state shared between OnMouseDown and ProcessClick for a single press.
        /// </summary>
        bool isRelevent = false;
        float MouseDownTime = 0;
        int ClickCount = 0;



        /// <summary>
        /// Pointer events are mapped onto the mouse handlers: without forwarding, SendMessage
        /// reaches OnMouseDown on every component of this object, this one included.
        /// </summary>
        public void OnPointerDown(MixedRealityPointerEventData eventData)
        {
            if (DoForwardMouseEvents)
            {
                ForwardEventTo.SendMessage("OnMouseDownEvent", SendMessageOptions.DontRequireReceiver);
                ForwardEventTo.SendMessage("OnPointerDown", eventData, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnPointerDragged(MixedRealityPointerEventData eventData)
        {
            if (DoForwardMouseEvents)
            {
                OnDrag();
                ForwardEventTo.SendMessage("OnPointerDragged", eventData, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnDrag", SendMessageOptions.DontRequireReceiver);
            }
        }




        public void OnPointerUp(MixedRealityPointerEventData eventData)
        {
            if (DoForwardMouseEvents)
            {
                ForwardEventTo.SendMessage("OnMouseUpEvent", SendMessageOptions.DontRequireReceiver);
                ForwardEventTo.SendMessage("OnPointerUp", eventData, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnPointerClicked(MixedRealityPointerEventData eventData)
        {
            return;
            
        }
        public void OnFocusEnter(FocusEventData eventData)
        {
            if (DoForwardMouseEvents)
            {
                
                // Forwarding parts run OnMouseEnter first, which itself forwards the enter
                // messages and sets the hover, and then pass the focus event on.
                OnMouseEnter();
                ForwardEventTo.SendMessage("OnFocusEnter", eventData, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }

        }

        public void OnFocusExit(FocusEventData eventData)
        {
            if (DoForwardMouseEvents)
            {
                OnMouseExit();
                ForwardEventTo.SendMessage("OnFocusExit", eventData, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            }
        }


        /// <summary>
        /// Runs once per part; an explicit tip that was set earlier is kept.
        /// </summary>
        void InitToolTip()
        {
            TooliTipInitied = true;

            if (tip == "")
                tip = ObjectData.GetDisplayName();
        }



        /// <summary>
        /// Logs a warning and returns null for an unknown identifier.
        /// </summary>
        public static InteractableObject Get(string interactableObjectId)
        {
         
            
            if (GuidToInteractableObjectDictionary.TryGetValue(interactableObjectId, out var interactableObject))
            {
                return interactableObject;
            }

            Debug.LogWarning($"InteractableObject with ID: {interactableObjectId} not found");
            return null;
        }

        /// <summary>
        /// Overwrites any entry under the same identifier, unlike RegistrateToDictionary, which
        /// keeps the first entry.
        /// </summary>
        public static void Set(InteractableObject interactableObject)
        {
            GuidToInteractableObjectDictionary[interactableObject.Identifier] = interactableObject;
        }

        /// <summary>
        /// The null check also drops destroyed components that are still registered, since Unity
        /// compares them equal to null.
        /// </summary>
        public static void RunOnAllObjects(Action<InteractableObject> action)
        {
            GuidToInteractableObjectDictionary.Values
            .Where(obj => obj != null).ForEach(action);
        }




        /// <summary>
        /// Static registry from identifier to part, filled from Start, RefreshData and the public
        /// setters, and emptied on destroy.
        /// </summary>
        private static Dictionary<string, InteractableObject> GuidToInteractableObjectDictionary = new Dictionary<string, InteractableObject>();

        public static void ConnectGuidToInteractableObjectDictionary(string interactableObjectId,
            InteractableObject interactableObject)
        {
            GuidToInteractableObjectDictionary[interactableObjectId] = interactableObject;
        }

        public static void RemoveGuidFromInteractableObjectDictionary(string interactableObjectId)
        {
            GuidToInteractableObjectDictionary.Remove(interactableObjectId);
        }


        /// <summary>
        /// Score of the running procedure, shared by all parts and set once from Start.
        /// </summary>
        [NonSerialized]
        private static Frontline.ScriptableData.Variables.ScriptableVariable<int> activeProcedureScore;
        /// <summary>
        /// When true, RefreshData derives new identifiers from the hierarchy position and not from
        /// a random GUID.
        /// </summary>
        [JsonIgnore]
        public bool relativeGuids;


        private bool TooliTipInitied = false;
        private bool IsShowingTooltip = false;



        public bool CanExtract = true;
        /// <summary>
        /// Extract tool added on demand by AddExtractToolIfNeeded.
        /// </summary>
        public ExtractTool ExtractToolRef;

        private bool isRepeatingSync;

        /// <summary>
        /// Cached lazily by ResetState from RuntimeXrManager._instance.
        /// </summary>
        private RuntimeXrManager RuntimeXrManagerInstance;
        public string tip = "";

        /// <summary>
        /// Sends the current local transform; IsDeleted is delete OR position, rotation and scale
        /// all matching the snapshot, so a part back in its initial pose is reported as deleted.
        /// </summary>
        public void SyncTransform(bool delete = false)
        {
            var data = new InteractableObjectSyncData
            {
                InteractableObject = this,
                LocalPosition = transform.localPosition,
                LocalEulerAngles = transform.localEulerAngles,
                LocalScale = transform.localScale,
                IsDeleted = delete || transform.localPosition == InitialLocalPosition &&
                    transform.localEulerAngles == InitialLocalRotations &&
                    transform.localScale == InitialScale
            };
            data.Send();
        }

        /// <summary>
        /// Starts at most one sync loop; passing false lets the running loop end after its current
        /// wait.
        /// </summary>
        public void SetSyncRepeatState(bool state)
        {
            if (state)
            {
                if (isRepeatingSync != true)
                {
                    isRepeatingSync = true;
                    SyncTransformRepeat().Forget();
                }
            }
            else
            {
                isRepeatingSync = false;
            }
        }

        /// <summary>
        /// Sends the transform about 20 times per second (every 0.05 s) while isRepeatingSync stays
        /// true; OnDestroy also ends the loop.
        /// </summary>
        async UniTaskVoid SyncTransformRepeat()
        {
            while (isRepeatingSync)
            {
                SyncTransform();
                await UniTask.WaitForSeconds(0.05f);
            }
        }
    }
}
