using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace SELVEVIK.Interactions
{
    public abstract class InteractionBaseData
    {
        public string interactionName;
        
        public bool canBeActivator = true; // Determines whether we can color this interaction's object
        public bool isActivator;
        public bool isReverse;
        
        public bool isShowBreadcrumbs = true;

        public SerializedGameobject target;

        // Polymorphic Deserialization settings, shared for all derived classes
        static JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            SerializationBinder = SELVEVIK.Data.KnownTypesBinder.Instance
        };

        public abstract InteractionBase GetInteraction();

        public string Serialize() => JsonConvert.SerializeObject(this, jsonSettings);
        public static InteractionBaseData Deserialize(string jsonData) =>
            JsonConvert.DeserializeObject<InteractionBaseData>(jsonData, jsonSettings);

        public virtual List<GameObject> GetSelected()
        {
            List<GameObject> result = new();
            if (target != null) result.AddSingle(target.GetGameObject());
            return result;
        }

        public virtual bool GetIsActivator() => isActivator && canBeActivator;

        public virtual bool GetHideAtEnd() => false;

        public virtual InteractionHighlightData GetHighlights() => null;

        /// <summary>
        /// Returns the camera data of this because
        /// this can be called on a potentially uninitialized interaction!
        /// </summary>
        public virtual (SerializedTransform, float) GetCameraStartLocation() => (null, 0);

        public virtual InteractionCameraData GetCameraData() => null;

        /// <summary>
        /// Note this is not implemented for InteractionCompound, because it's pseudo-recursive
        /// </summary>
        /// <returns>All the move interactions (this interaction included)</returns>
        public virtual IEnumerable<InteractionMoveData> GetAllMoveData()
        {
            yield break;
        }
        public virtual IEnumerable<InteractionHighlightData> GetAllHighlightData()
        {
            yield break;
        }

        public virtual void SetReverse(bool reverse)
        {
            isReverse = reverse;
        }
    }

    public abstract class InteractionBase
    {
        protected SerializedTransform atu;       // Aim to use
        protected GameObject target;             // The target object we wish to change

        protected bool isActivator;
        protected bool isReverse;

        public InteractionBase parent;

        public InteractionBaseData data { get; private set; }
    
        // We HAVE to use this for interactions who share mono behaviour, like Rotations.
        public virtual (SerializedTransform, float) GetCameraStartLocation() => (atu, 0);

        public static bool CreatingPreview;

        #region Virtual functions

        public virtual void Init(InteractionBaseData data)
        {
            this.data = data;
            if (data.target != null) target = data.target.GetGameObject();
            isActivator = data.isActivator;
            isReverse = data.isReverse;
        }

        public virtual void InitActivators()
        {
            if (target != null && data.canBeActivator) { InteractionObject.AddActivatorToObject(target, true); }
        }

        public virtual void StartInteraction()
        {
            if (IsActivator()) { InitActivators(); }
            if (target == null && data.target != null) target = data.target.GetGameObject();
        }

        public virtual void EndInteraction()
        {
            if (IsActivator()) { InteractionObject.ClearActivators(); }
        }

        public void ProcessPercent(float percent, bool isReset = false)
        {
            ProcessTime(percent * GetInteractionTime(), isReset);
        }

        public virtual float GetInteractionTime() => 0;

        public virtual float GetInteractionTimeExcluding(InteractionBaseData exclude) => 0;

        protected float GetInteractionTotalTime()
        {
            InteractionBase currentRoot = this;
            while(currentRoot.parent != null)
            {
                currentRoot = currentRoot.parent;
            }
            return currentRoot.GetInteractionTime();
        }
        
        #endregion

        #region Public virtual functions
        public virtual List<CustomInteractionToolsData> GetInteractionToolsData() => new();
        /// <summary>
        /// Force the interaction to take into account the current timestamp, which may have just been updated.
        /// Use this when it is needed for the interaction to update this frame without forcing a timestamp update,
        /// Which would cause an infinite loop as update has been triggered from the timestamp.
        /// </summary>
        public abstract void ForceRender();

        public abstract void ProcessTime(float t, bool isReset = false); // t is SECONDS

        public virtual bool IsActivator() => isActivator;

        public abstract HashSet<GameObject> GetObjects();
        public virtual IEnumerable<GameObject> GetMrObjects()
        {
            yield break;
        }

        #endregion

        /// <summary>
        /// Highlights and optionally displays arrows for the interaction's objects.
        /// </summary>
        /// <param name="state">Whether to show or hide the objects.</param>
        /// <param name="showIndicationArrows">Whether to show the 3D arrows pointing to the objects.</param>
        public void SetMrObjectsState(bool state, bool showIndicationArrows)
        {
            IEnumerable<GameObject> objects = GetMrObjects();
            if (!RuntimeXrManager.Instance.IsMRActive && !RuntimeXrManager.Instance.IsVrActive)
            {
                HandleIndicationArrows(state, showIndicationArrows, objects);
                return;
            }

            if (ShouldShowLines())
            {
                if (state) CueLineManager.Instance?.ShowLines(objects.ToArray());
                else CueLineManager.Instance?.HideLines();
            }

            if (!RuntimeXrManager.Instance.IsMRActive)
            {
                return;
            }
            foreach (GameObject o in objects)
            {
                if (state) HighlightManager.Instance.HighlightObject(o);
                else HighlightManager.Instance.UnHighlightObject(o);
            }
        }

        private bool ShouldShowLines()
        {
            return RuntimeXrManager.Instance.IsMRActive ||
                (ProcedureModsManager.ActiveMod != null && ProcedureModsManager.ActiveMod.Features.SHOW_CUE);
        }

        private static void HandleIndicationArrows(bool state, bool showIndicationArrows, IEnumerable<GameObject> objects)
        {
            PointerToObjectManager.Instance.SetPointersState(objects, false);
            if (showIndicationArrows && state) PointerToObjectManager.Instance.SetPointersState(objects, state);
        }
    }
}
