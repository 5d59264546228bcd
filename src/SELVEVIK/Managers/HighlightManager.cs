/*
 * Keeps a settings asset that turns highlighting on and off for scene objects, using one of three
 * renderers: a HighlightPlus HighlightEffect, a HighlightingSystem Highlighter, or an XRHighlight
 * material override. Requests arrive through event listeners or public calls. HighlightObject
 * records the object and raises OnHighlight, then HightlightObjectRec picks the renderer from the
 * options, the default, or XRHighlight whenever VR is active. Unhighlighting stops blink tweens,
 * destroys the components and parks them in toBeDestroyed, so a re-highlight that finds one still
 * pending waits a frame. UpdateHighlightStates destroys any tracked component whose object has
 * left highlightedObjs, and a VR state change unhighlights everything before switching the default
 * renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HighlightingSystem;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using DG.Tweening;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using HighlightPlus;
using SELVEVIK.Tools;
using System.Linq;


namespace SELVEVIK.Managers
{
    public class HighlightManager : ScriptableSettings<HighlightManager>
    {
        public static HighlightManager Instance => LoadSettings();
        /// <summary>
        /// Maps each object that went through HightlightObjectRec to its layer at first entry. Its
        /// keys feed HighlightedGameObjects and the ignoreIfHighlighted check.
        /// </summary>
        Dictionary<GameObject, int> HighlightedObjects = new Dictionary<GameObject, int>();
        /// <summary>
        /// Objects treated as highlighted; UnHighlightObject only acts on members. It can hold more
        /// than HighlightedObjects, because a batch adds descendants that GetCommonParents filters
        /// out, and the interaction preview adds objects directly.
        /// </summary>
        HashSet<GameObject> highlightedObjs = new HashSet<GameObject>();

        /// <summary>
        /// One running blink tween per HighlightEffect, so a new blink or an unhighlight can stop
        /// the previous one.
        /// </summary>
        Dictionary<HighlightEffect, Tweener> tweeners = new Dictionary<HighlightEffect, Tweener>();
        /// <summary>
        /// Same as tweeners, for XRHighlight blinks started by HighlightSimple.
        /// </summary>
        Dictionary<XRHighlight, Tweener> xrTweeners = new Dictionary<XRHighlight, Tweener>();

        [SerializeField] private ScriptableEventListener<List<GameObject>, bool> toggleHighlightListener;
        [SerializeField] private ScriptableEventListener unhighlightAllEvent;
        [SerializeField] private ScriptableVariable<bool> isArOpen;
        [SerializeField] private ScriptableVariable<bool> isHidingMesh;
        [SerializeField] private ScriptableEventListener onExitDigitalTwin;
        [SerializeField] private ScriptableEventListener closeProcedureEvent;


        /// <summary>
        /// Components already passed to Destroy. They stay listed until Unity reports them as null,
        /// and the highlight paths use this list to avoid re-enabling a dying component.
        /// </summary>
        List<UnityEngine.Object> toBeDestroyed = new List<UnityEngine.Object>();
        /// <summary>
        /// The last highlight component this manager added to each object, checked by
        /// UpdateHighlightStates.
        /// </summary>
        Dictionary<GameObject, UnityEngine.Object> highlightComponents = new Dictionary<GameObject, UnityEngine.Object>();

        /// <summary>
        /// Builds a new list on every read, so callers get a snapshot that later highlights do not
        /// change.
        /// </summary>
        public List<GameObject> HighlightedGameObjects => HighlightedObjects.Keys.ToList();
        public HighlightEvent OnHighlight;
        public HighlightProfile MainHighlightProfile;

        public HighlightOptions.HIGHLIGHT_IMPLEMENTATION defaultImplementation;

        public static bool IsHighlighting { get; set; }

        /// <summary>
        /// Reset in OnEnable and on leaving the digital twin, so the next HighlightSystem call adds
        /// renderers to the current cameras again.
        /// </summary>
        bool highlightSystemCamerasInit = false;

        bool isVR;
        bool isMR;

        /// <summary>
        /// Forgets all tracking state and destroys pending components. Components still attached
        /// through highlightComponents are not removed here, only forgotten.
        /// </summary>
        public void Clear()
        {
            highlightedObjs.Clear();
            HighlightedObjects.Clear();
            tweeners.Clear();
            toBeDestroyed.ForEach(UnityEngine.Object.Destroy);
            toBeDestroyed.Clear();
            highlightComponents.Clear();
            xrTweeners.Clear();
        }

        /// <summary>
        /// Subscribes to the same five sources that OnDisable removes, and resets the default
        /// renderer to HIGHLIGHT_SYSTEM on every enable.
        /// </summary>
        private void OnEnable()
        {
            highlightSystemCamerasInit = false;
            RuntimeXrManager.onVRStateLate += OnVRState;
            SetDefaultImplementation();
            toggleHighlightListener += ToggleGameobjectsHighlight;
            onExitDigitalTwin += OnExitDigitalTwin;
            unhighlightAllEvent += UnHighlightAll;
            closeProcedureEvent += UnHighlightAll;
        }

        private void OnExitDigitalTwin()
        {
            highlightSystemCamerasInit = false;
        }

        private void OnDisable()
        {
            RuntimeXrManager.onVRStateLate -= OnVRState;
            toggleHighlightListener -= ToggleGameobjectsHighlight;
            onExitDigitalTwin -= OnExitDigitalTwin;
            unhighlightAllEvent -= UnHighlightAll;
            closeProcedureEvent -= UnHighlightAll;
        }

        /// <summary>
        /// Toggling on uses the ExtractManager highlight color and no options.
        /// </summary>
        void ToggleGameobjectsHighlight(List<GameObject> gameObjects, bool toggle)
        {
            if (toggle)
            {
                HighlightObjects(gameObjects);
            }
            else
            {
                UnHighlightObjects(gameObjects);
            }
        }

        /// <summary>
        /// Coroutine, so it must be started by a MonoBehaviour. If the object is unhighlighted
        /// before sec seconds pass, the final call only logs a warning.
        /// </summary>
        public IEnumerator HighlightObjectTimed(GameObject go, int sec)
        {
            HighlightObject(go);

            yield return new WaitForSeconds(sec);

            UnHighlightObject(go);
        }

        /// <summary>
        /// Keeps only the objects with no ancestor in the same list, preserving order. Example: [A,
        /// A/B, C] gives [A, C], because B's parent A is in the set; highlighting A is then left to
        /// cover B.
        /// </summary>
        private List<GameObject> GetCommonParents(List<GameObject> gameObjects)
        {
            var outer = new HashSet<GameObject>(gameObjects);
            var filtered = new List<GameObject>();
            bool wasAdded = false;
            foreach (var item in gameObjects)
            {
                var currentParent = item.transform.parent;
                while (currentParent != null)
                {
                    if (outer.Contains(currentParent.gameObject))
                    {
                        wasAdded = true;
                        break;
                    }

                    currentParent = currentParent.parent;
                }

                if (!wasAdded)
                {
                    filtered.Add(item);
                }

                wasAdded = false;
            }

            return filtered;
        }

        public void HighlightObjects(List<GameObject> gameObjects)
        {
            HighlightObjects(gameObjects, null, ExtractManager.Instance.HighlightColor);
        }

        public void HighlightObjects(List<GameObject> gameObjects, HighlightOptions options, Color color,
            float overlayWeight = 0)
        {
            // Every object, including filtered descendants, goes into highlightedObjs, so
            // UnHighlightAll and UnHighlightObject accept them later.
            gameObjects.ForEach(go => highlightedObjs.Add(go));
            var filteredGo = GetCommonParents(gameObjects);
            for (var i = 0; i < filteredGo.Count; i++)
            {
                // Only the last call passes refreshUI true, so listeners rebuild UI once per
                // batch. With three filtered objects the flags are false, false, true.
                HighlightObject(filteredGo[i], color, options, overlayWeight, i == filteredGo.Count - 1);
            }
        }

        public void UnHighlightObjects(List<GameObject> gameObjects)
        {
            // No parent filtering here. A descendant that never got its own component still passes
            // through UnHighlightObjectRec, which then just removes it from HighlightedObjects.
            for (var i = 0; i < gameObjects.Count; i++)
            {
                UnHighlightObject(gameObjects[i], i == gameObjects.Count - 1);
            }
        }

        void HighlightObject(GameObject go)
        {
            HighlightObject(go, ExtractManager.Instance.HighlightColor);
        }

        public void HighlightObject(GameObject go, HighlightOptions options = null, bool refreshUI = true)
        {
            HighlightObject(go, ExtractManager.Instance.HighlightColor, options, 0, refreshUI);
        }

        public void HighlightObject(GameObject go, Color color, HighlightOptions options = null, float overlayWeight = 0,
            bool refreshUI = true)
        {
            // Runs first so components Unity has finished destroying drop out of toBeDestroyed
            // before the renderer paths check it.
            ClearToBeDestroyed();
            // With ignoreIfHighlighted set, an object that is already highlighted is skipped, not
            // even the event fires. Otherwise the object is highlighted.
            if (options == null || !options.ignoreIfHighlighted || !HighlightedObjects.ContainsKey(go))
            {
                highlightedObjs.Add(go);
                OnHighlight?.Invoke(go, color, options, true, refreshUI);
                HightlightObjectRec(go, color, options, overlayWeight);
            }
        }

        public void HightlightObjectRec(GameObject go, Color color, HighlightOptions options = null, float overlayWeight = 0)
        {
            if (!HighlightedObjects.ContainsKey(go))
            {
                // A repeat highlight keeps the layer recorded the first time.
                HighlightedObjects.Add(go, go.layer);
            }

            // Precedence is the default, then options.implementation, then XRHighlight whenever VR
            // is active.
            var impl = defaultImplementation;

            if (options != null && options.implementation != null)
            {
                impl = options.implementation.Value;
            }

            if (RuntimeXrManager.Instance.IsVrActive)
            {
                //The highlight system uses a transparent material, which wont render depth to prepass
                //this leads to the selection module will draw a ray through the parts, which is realistic but
                //not intuitive for the learner.
                impl = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight;
            }

            if (impl == HighlightOptions.HIGHLIGHT_IMPLEMENTATION.HIGHLIGHT_PLUS)
            {
                HighlightPlus(go, color, options);
            }
            else if (impl == HighlightOptions.HIGHLIGHT_IMPLEMENTATION.HIGHLIGHT_SYSTEM)
            {
                HighlightSystem(go, color, options);
            }
            else
            {
                // Any value other than the two named ones, including XRHighlight, goes to
                // HighlightSimple.
                HighlightSimple(go, color, options, overlayWeight);
            }
        }

        /// <summary>
        /// Highlights through an XRHighlight component whose override material carries the color.
        /// It optionally blinks by tweening the material alpha.
        /// </summary>
        public void HighlightSimple(GameObject go, Color color, HighlightOptions options, float overlayWeight = 0)
        {
            if (!go)
                return;

            //retrieve or add highlight effect

            var xrHighlight = go.GetComponent<XRHighlight>();
            // Same color already shown on an enabled component: returns without touching it, so
            // blink or alpha options in this call are not applied.
            if (xrHighlight && xrHighlight.enabled && xrHighlight.Highlighted && xrHighlight.OverrideColor == color)
            {
                return;
            }

            // A component waiting in toBeDestroyed is already marked for destruction and must not
            // be re-enabled or configured. The call is retried one frame later, once it is gone
            // and a new component can be added.
            if (xrHighlight && toBeDestroyed.Contains(xrHighlight))
            {
                Functions.instance.CallInXFrames(() => { HighlightSimple(go, color, options, overlayWeight); }, 1);
                return;
            }

            // An existing live component is re-enabled, and its AR flag is refreshed from the two
            // scriptable variables.
            if (xrHighlight && !toBeDestroyed.Contains(xrHighlight))
            {
                xrHighlight.IsAROpenWithoutMeshes = isArOpen.Value && isHidingMesh.Value;
                xrHighlight.enabled = true;
            }
            else
            {
                if (!xrHighlight)
                {
                    xrHighlight = go.AddOrGetComponent<XRHighlight>();
                    xrHighlight.IsAROpenWithoutMeshes = isArOpen.Value && isHidingMesh.Value;
                    // Recorded so UpdateHighlightStates can destroy it once the object leaves
                    // highlightedObjs.
                    highlightComponents[go] = xrHighlight;
                }
            }

            // The override material is created by Init on first use; an initialised component only
            // gets VerifyMaterial.
            if (!xrHighlight.HighlighMaterialOverride)
            {
                if (!xrHighlight.WasInit)
                    xrHighlight.Init();
                else
                    xrHighlight.VerifyMaterial();
            }

            // The color goes to both the main color and _EmissionColor of the override material.
            xrHighlight.HighlighMaterialOverride.color = color;
            xrHighlight.HighlighMaterialOverride.SetColor("_EmissionColor", color);

            xrHighlight.OverrideColor = color;


            var copyMaterialData = false;
            if (options != null)
            {
                copyMaterialData = options.copyMaterialData;
            }

            //start blink
            if (options != null && options.blink)
            {
                // The tween runs from 1 to 0.3 over one second and yoyos forever. The alpha
                // therefore swings 1, 0.3, 1 every two seconds until StopBlink ends it.
                float blinkAlpha = 0;
                //blinking can be stopped by calling StopBlink
                if (xrTweeners.ContainsKey(xrHighlight))
                {
                    // Ends any earlier blink first, so only one tween per component stays in
                    // xrTweeners.
                    StopBlink(xrHighlight);
                }

                var tweener = DOTween.To(value => blinkAlpha = value, 1, 0.3f, 1)
                    .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic).OnStart(() => { xrHighlight.OverrideColor = color; })
                    .OnUpdate(() =>
                    {
                        xrHighlight.SetMatAlpha(blinkAlpha);
                    })
                    .OnComplete(() =>
                    {
                        xrHighlight.SetMatAlpha(1);
                    });

                xrTweeners[xrHighlight] = tweener;
            }

            // options.alpha is passed only when options exist; otherwise XRHighlight's own default
            // applies.
            if (options == null)
                xrHighlight.Highlight(false, copyMaterialData, overlayWeight);
            else
                xrHighlight.Highlight(false, copyMaterialData, overlayWeight, options.alpha);
        }


        /// <summary>
        /// Highlights through a HighlightEffect, loading MainHighlightProfile when one is set. The
        /// color and visibility fields below are assigned after the profile load, so they are the
        /// values left in place.
        /// </summary>
        void HighlightPlus(GameObject go, Color color, HighlightOptions options)
        {
            //retrieve or add highlight effect
            var highlighter = go.GetComponent<HighlightEffect>();
            if (highlighter && !toBeDestroyed.Contains(highlighter))
            {
                highlighter.enabled = true;
            }
            else
            {
                highlighter = go.AddOrGetComponent<HighlightEffect>();
                // Recorded so UpdateHighlightStates can destroy it once the object leaves
                // highlightedObjs.
                highlightComponents[go] = highlighter;
            }

            if (MainHighlightProfile)
            {
                highlighter.ProfileLoad(MainHighlightProfile);
            }

            highlighter.highlighted = true;

            highlighter.ignoreObjectVisibility = true;
            highlighter.outlineColor = color;
            highlighter.innerGlowColor = color;
            highlighter.overlayColor = color;
            highlighter.innerGlowVisibility = Visibility.AlwaysOnTop;
            highlighter.normalsOption = NormalsOption.PreserveOriginal;
            highlighter.outlineIndependent = false;

            //apply the options if there were some passed
            if (options != null)
            {
                if (options.highestQuality)
                {
                    highlighter.outlineQuality = QualityLevel.Highest;
                }

                // outlineWidth and overlay are nullable, and a null leaves the profile or
                // component value unchanged.
                if (options.outlineWidth != null)
                {
                    highlighter.outlineWidth = (float)options.outlineWidth;
                }

                if (options.overlay != null)
                {
                    highlighter.overlay = (float)options.overlay;
                }
            }


            //start blink
            if (options != null && options.blink)
            {
                float tweenGlow = 0;
                var realOutline = highlighter.outline;
                // The glow width at blink start is the base value. Example: realGlow 2 makes the
                // width swing between 2 and 0.6.
                var realGlow = highlighter.innerGlowWidth;
                //blinking can be stopped by calling StopBlink
                if (tweeners.ContainsKey(highlighter))
                {
                    // Ends any earlier blink so only one tween per effect stays in tweeners.
                    StopBlink(highlighter);
                }

                var tweener = DOTween.To(value => tweenGlow = value, 1, 0.3f, 1)
                    .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic)
                    .OnUpdate(() => { highlighter.innerGlowWidth = realGlow * tweenGlow; })
                    .OnComplete(() => { highlighter.innerGlowWidth = realGlow; });

                tweeners[highlighter] = tweener;
            }
        }

        /// <summary>
        /// Shows an outline for interaction previews without raising OnHighlight or touching
        /// HighlightedObjects or highlightComponents. Adding the object to highlightedObjs lets
        /// UnHighlightAll remove the effect later.
        /// </summary>
        public void HighlightForInteractionPreview(GameObject gameObject, Color color)
        {
            var highlighter = gameObject.GetOrAddComponent<HighlightEffect>();
            highlighter.outlineColor = color;
            highlighter.outline = 0.2f;
            highlighter.outlineWidth = 0.05f;
            highlighter.highlighted = true;
            highlighter.normalsOption = NormalsOption.PreserveOriginal;
            highlighter.outlineQuality = QualityLevel.Highest;
            highlighter.outlineVisibility = Visibility.AlwaysOnTop;
            highlighter.Refresh();
            highlightedObjs.Add(gameObject);
        }

        void HighlightSystem(GameObject go, Color color, HighlightOptions options)
        {
            // Cameras are set up before the null check, so even a null object triggers the
            // one-time camera setup.
            InitHightlightSystemCameras();

            if (go == null)
            {
                return;
            }

            var highlighter = go.GetOrAddComponent<Highlighter>();

            // A component pending destruction is retried next frame with the same reference. By
            // then it reads as null, so the overload below takes its else branch and adds a fresh
            // Highlighter.
            if (toBeDestroyed.Contains(highlighter))
            {
                Functions.instance.CallInXFrames(() => { HighlightSystem(go, highlighter, color, options); }, 1);
                return;
            }
            HighlightSystem(go, highlighter, color, options);

        }

        void HighlightSystem(GameObject go, Highlighter highlighter, Color color, HighlightOptions options)
        {

            // A live component is switched on by setting its constant color fields directly.
            if (highlighter)
            {
                highlighter.enabled = true;
                highlighter.overlay = true;
                highlighter.constantColor = color;
                highlighter.constant = true;
                // Forced rendering is on only while RuntimeXrManager reports MR active.
                highlighter.forceRender = RuntimeXrManager.Instance && RuntimeXrManager.Instance.IsMRActive;
            }
            else
            {
                highlighter = go.GetOrAddComponent<Highlighter>();
                if (highlighter == null)
                {
                    return;
                }
                highlighter.overlay = true;
                highlighter.forceRender = RuntimeXrManager.Instance && RuntimeXrManager.Instance.IsMRActive;
                // A freshly added component is turned on with ConstantOnImmediate rather than the
                // field setters used above.
                highlighter.ConstantOnImmediate(color);
                highlightComponents[go] = highlighter;
            }

            if (options != null && options.blink)
            {
                // Blinking uses the Highlighter's own tween: a one-second gradient from the color
                // to the same color with zero alpha.
                highlighter.tween = true;
                highlighter.tweenDuration = 1f;
                var c = color;
                c.a = 0;
                highlighter.tweenGradient = Functions.GenGradient(color, c);
            }
            else
            {
                highlighter.tween = false;
            }
        }


        /// <summary>
        /// Runs once until the flag is reset. It adds a HighlightingRenderer to the main camera
        /// (RuntimeSceneManager's if present, otherwise Camera.main) and to the AR camera if set.
        /// Cameras that already have a renderer are left as they are.
        /// </summary>
        private void InitHightlightSystemCameras()
        {
            if (!highlightSystemCamerasInit)
            {
                var cams = RuntimeSceneManager.Instance != null ? 
                new List<Camera>() { RuntimeSceneManager.Instance.MainCamera.MainCamera } : 
                new List<Camera>() { Camera.main };
                if (SceneRefs.MainScene_ARCamera != null)
                    cams.Add(SceneRefs.MainScene_ARCamera);
                foreach (var cam in cams)
                {
                    if (cam.GetComponent<HighlightingRenderer>() == null)
                    {
                        var highlighRenderer = cam.gameObject.AddOrGetComponent<HighlightingRenderer>();
                        // The renderer settings are deferred until the camera's object is enabled,
                        // so a disabled camera still gets them later.
                        cam.gameObject.CallWhenEnabled(new Action(() => {
                            highlighRenderer.fillAlpha = 0.1f;
                            highlighRenderer.downsampleFactor = 2;
                            highlighRenderer.iterations = 3;
                            highlighRenderer.blurMinSpread = 0.8f;
                            highlighRenderer.blurSpread = 0.24f;
                            highlighRenderer.blurIntensity = 0.19f;
                            highlighRenderer.blurDirections = BlurDirections.All;
                        }));
                    }
                }

                highlightSystemCamerasInit = true;
            }
        }


        public void UnHighlightAll()
        {
            // Works on a copy because UnHighlightObject removes entries from highlightedObjs. Only
            // the last object gets refreshUI true.
            var highlightedObjsCopy = new List<GameObject>(highlightedObjs);
            for (var i = 0; i < highlightedObjsCopy.Count; i++)
            {
                UnHighlightObject(highlightedObjsCopy[i], i == highlightedObjsCopy.Count - 1);
            }

            highlightedObjs.Clear();
        }

        /// <summary>
        /// refreshUI defaults to false, so a single call does not ask listeners to refresh.
        /// </summary>
        public void UnHighlightObject(GameObject go, bool refreshUI = false)
        {
            if (go != null)
            {
                if (highlightedObjs.Contains(go))
                {
                    highlightedObjs.Remove(go);
                    // Listeners receive the default color and null options, with isHighlighting
                    // false.
                    OnHighlight?.Invoke(go, default, null, false, refreshUI);
                    UnHighlightObjectRec(go);
                }
                else
                {
                    // An object not in the set is only logged. Any highlight component on it
                    // stays.
                    Debug.LogWarning("UNHighlighted Failed " + go.name + " not in highlightedObjs");
                }
            }
            else
            {
                Debug.LogError("UNHighlighted Failed");
            }
        }

        /// <summary>
        /// Removes all three component kinds. Each destroyed component goes into toBeDestroyed, so
        /// a re-highlight in the same frame knows to wait. An XRHighlight marked IsSpecific is left
        /// on the object.
        /// </summary>
        private void UnHighlightObjectRec(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            //unhighlight helpers
            var highlighter = go.GetComponent<HighlightEffect>();
            if (highlighter)
            {
                highlighter.highlighted = false;
                StopBlink(highlighter);
                Destroy(highlighter);
                toBeDestroyed.Add(highlighter);
            }

            var highlighterSystem = go.GetComponent<Highlighter>();
            if (highlighterSystem)
            {
                highlighterSystem.ConstantOffImmediate();
                Destroy(highlighterSystem);
                toBeDestroyed.Add(highlighterSystem);
            }

            var xrhighlighter = go.GetComponent<XRHighlight>();
            if (xrhighlighter && !xrhighlighter.IsSpecific)
            {
                xrhighlighter.IsAROpenWithoutMeshes = isArOpen.Value && isHidingMesh.Value;
                xrhighlighter.Unhighlight();
                StopBlink(xrhighlighter);
                Destroy(xrhighlighter);
                toBeDestroyed.Add(xrhighlighter);
            }
            // Removed from HighlightedObjects even when no component was found.
            HighlightedObjects.Remove(go);
        }

        /// <summary>
        /// Removes the entry before completing and killing, so tweeners holds only live tweens.
        /// </summary>
        void StopBlink(HighlightEffect highlighter)
        {
            if (tweeners.ContainsKey(highlighter))
            {
                var t = tweeners[highlighter];
                tweeners.Remove(highlighter);
                t.Complete(false);
                t.Kill(false);
            }
        }

        void StopBlink(XRHighlight highlighter)
        {
            if (xrTweeners.ContainsKey(highlighter))
            {
                var t = xrTweeners[highlighter];
                xrTweeners.Remove(highlighter);
                t.Complete(false);
                t.Kill(false);
            }
        }


        void SetDefaultImplementation()
        {
            defaultImplementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.HIGHLIGHT_SYSTEM;
        }

        /// <summary>
        /// Stores the MR flag and rebuilds the highlight state the same way as a VR change.
        /// </summary>
        public void OnMRState(bool state)
        {
            isMR = state;
            UpdateDefaultHighlightSystem();
        }

        public void OnVRState(bool state)
        {
            isVR = state;
            UpdateDefaultHighlightSystem();
        }

        /// <summary>
        /// Unhighlights everything first, so no components of the old default remain. VR selects
        /// HIGHLIGHT_PLUS as the default, but HightlightObjectRec still forces XRHighlight while
        /// RuntimeXrManager reports VR active.
        /// </summary>
        void UpdateDefaultHighlightSystem()
        {
            var highlightVR = isVR;
            UnHighlightAll();
            if (highlightVR)
            {
                defaultImplementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.HIGHLIGHT_PLUS;
            }
            else
            {
                SetDefaultImplementation();
            }
        }

        /// <summary>
        /// Removes the VR and toggle subscriptions that OnEnable added.
        /// </summary>
        private void OnDestroy()
        {
            RuntimeXrManager.onVRStateLate -= OnVRState;
            toggleHighlightListener -= ToggleGameobjectsHighlight;
        }


        /// <summary>
        /// isHighlighting is true from HighlightObject and false from UnHighlightObject.
        /// </summary>
        public delegate void HighlightEvent(GameObject gameObject, Color color, HighlightOptions options, bool isHighlighting, bool refreshUI = false);

        /// <summary>
        /// Removes entries Unity now reports as destroyed. The loop iterates a copy because it
        /// removes from toBeDestroyed.
        /// </summary>
        void ClearToBeDestroyed()
        {
            var items = new List<UnityEngine.Object>(toBeDestroyed);
            foreach (var item in items)
            {
                if (item == null)
                {
                    toBeDestroyed.Remove(item);
                }
            }
        }

        private void Update()
        {
            UpdateHighlightStates();
        }
        /// <summary>
        /// Destroys tracked components whose object is no longer in highlightedObjs, and drops
        /// entries whose component is already gone. Keys are collected first and removed after the
        /// loop, because the dictionary cannot change while it is being enumerated.
        /// </summary>
        private void UpdateHighlightStates()
        {
            var invalidHighlightsMap = new List<GameObject>();
            foreach (var item in highlightComponents)
            {
                var go = item.Key;
                var highlightComponent = item.Value;
                if (highlightComponent != null)
                {
                    if (!highlightedObjs.Contains(go))
                    {
                        UnityEngine.Object.Destroy(highlightComponent);
                        invalidHighlightsMap.Add(go);
                    }
                }
                else
                {
                    invalidHighlightsMap.Add(go);
                }

            }

            foreach (var delGo in invalidHighlightsMap)
            {
                highlightComponents.Remove(delGo);
            }
        }

        /// <summary>
        /// Label used for this settings asset.
        /// </summary>
        protected override string GetDisplayName()
        {
            return "Digital Twin Highlight Settings";
        }
    }
}
