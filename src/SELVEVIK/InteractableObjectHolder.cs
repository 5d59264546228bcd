/*
 * Wraps each scene InteractableObject in a holder node, and the holders form trees that mirror the
 * parts list through a parent link, a child list and a HolderRef back-pointer on the
 * InteractableObject. CreateHolderFromInteractableObject builds or reuses a holder, and the scene
 * loader links holders into trees. The roots live in
 * RuntimeSceneManager.Instance.allSceneInteractableObjects, and the isolate and show routines walk
 * from there. Visibility is stored on the GameObject's layer, while list rows are updated through
 * SceneObjectsListManager.IsolateElement. NeedToIsolate decides whether the scene already shows
 * only this holder's subtree, so IsolateThisHolderOrShowAllHolders can toggle between isolating it
 * and showing everything.
 */
using Newtonsoft.Json;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SELVEVIK
{
    public class InteractableObjectHolder : IEquatable<InteractableObjectHolder>
    {
        [JsonIgnore] public int Indent;
        [JsonIgnore] public bool IsOpen, IsInteractable = true;
        private bool? isVisible;
        [JsonIgnore] public bool IsHighlighted;
        /// <summary>
        /// Reading this property changes state. HashSet.Remove returns true only if this holder was
        /// in the set, and it also takes the holder out. So the first read after adding gives true,
        /// and every later read gives false until the holder is added again.
        /// </summary>
        public bool IsTemporaryHighlighted => HoldersToTemporaryHighlight.Remove(this); // performs get then delete
        [JsonIgnore] public bool IsSelected;
        [JsonIgnore] public bool IsSelectedForShowInPartsList;
        [JsonIgnore] public bool IsParentSelected;
        /// <summary>
        /// This set is shared by all holders. Membership uses the Equals and GetHashCode overrides
        /// below, so two holders with the same ThisInteractableObject count as one entry.
        /// </summary>
        [JsonIgnore] public static HashSet<InteractableObjectHolder> HoldersToTemporaryHighlight = new HashSet<InteractableObjectHolder>();
        /// <summary>
        /// Visibility is backed by the GameObject's layer, not by a field. Hiding moves the object
        /// to layer 29, and showing restores the interactable's StartLayer.
        /// </summary>
        [JsonIgnore] public bool IsVisible { get => CheckIsVisible(); set => SetIsVisible(value); }

        /// <summary>
        /// True when the parts catalog lists this holder's object GUID as grouped. It needs
        /// ThisInteractableObject to be set.
        /// </summary>
        [JsonIgnore] public bool IsGroupParent => PartsCatalogLists.IsPartGrouped(ThisInteractableObject.GameobjectGUID);
        public bool HasGroupParent => interactable != null && interactable.groupParent != null;
        /// <summary>
        /// False when there is no interactable or its GameObject is inactive. Otherwise the
        /// spare-part flag is read from the data of the object that GetMyGroupParent returns.
        /// </summary>
        [JsonIgnore] public bool IsSparePart => interactable == null || !interactable.gameObject.activeSelf ? false : interactable.GetMyGroupParent().ObjectData.IsSparePart;
        [JsonIgnore] [SerializeReference] public GameObject GameObjectRef;
        [JsonIgnore] public SceneObjectListItem listItemInPartsCatalog;
        [JsonIgnore] public bool IsCollapsed;
        public InteractableObject.InteractibleObjectData ThisInteractableObject = null;
        public InteractableObject interactable;
        [SerializeReference] public InteractableObjectHolder parent;
        [SerializeReference] public List<InteractableObjectHolder> InteractableObjectChildren = new List<InteractableObjectHolder>();

        public InteractableObjectHolder()
        {
            InteractableObjectChildren = new List<InteractableObjectHolder>();
        }
        private bool CheckIsVisible()
        {
            // A holder counts as visible only if a GameObject is attached and that object is not
            // on layer 29. A holder without GameObjectRef always reads as hidden.
            return !(GameObjectRef == null) && !(GameObjectRef.layer == 29);
        }

        private void SetIsVisible(bool value)
        {
            // Without both references the layer can be neither set nor restored, so the call does
            // nothing.
            if (GameObjectRef == null || interactable == null)
                return;

            GameObjectRef.layer = value ? interactable.StartLayer : 29;
        }

        public InteractableObjectHolder ParentHolder 
        {
            get
            {
                // While the parts catalog is being edited, or when there is no interactable, each
                // holder stands for itself rather than for its group.
                if (interactable == null || SceneObjectsListManager.Instance.IsEditingPartsCatalog)
                {
                    return this;
                }
                // Otherwise the group parent's holder is returned. If the group parent or its
                // holder is missing, this holder is returned instead.
                InteractableObject temp = interactable.GetMyGroupParent();

                if (temp == null || temp.HolderRef == null)
                {
                    return this;
                }

                return temp.HolderRef;
            }
        }

        private bool IsNullOrEmpty
        {
            get
            {
                // True when any of the four links is missing. Root holders have no parent, so a
                // root always counts as empty here. ShowHolderRecursively is the only user of this
                // property.
                return interactable == null || ThisInteractableObject == null || GameObjectRef == null || parent == null;
            }
        }
        public bool HasChildren
        {
            get
            {
                // With a null list the null-conditional gives a null int?, and null > 0 is false.
                // So a missing list reports no children instead of throwing.
                return InteractableObjectChildren?.Count > 0;
            }
        }

        /// <summary>
        /// Returns null when the transform has no InteractableObject. An existing holder is reused
        /// rather than replaced: EraseReferences first detaches it from its old parent and empties
        /// its children, so a rebuild starts from a bare node. Any code that already holds the
        /// holder keeps the same instance.
        /// </summary>
        public static InteractableObjectHolder CreateHolderFromInteractableObject(Transform transform)
        {
            InteractableObject interactableObject = transform.transform.GetComponent<InteractableObject>();
            if (interactableObject == null)
            {
                return null;
            }

            InteractableObjectHolder holder;
            if (interactableObject.HolderRef != null)
            {
                holder = interactableObject.HolderRef;
                holder.EraseReferences();
            } 
            else
            {
                holder = new InteractableObjectHolder();
            }

            holder.ThisInteractableObject = interactableObject.ObjectData;
            holder.interactable = interactableObject;
            // The back-pointer must be set again here because EraseReferences cleared it.
            interactableObject.HolderRef = holder;
            holder.GameObjectRef = transform.gameObject;

            return holder;
        }

        /// <summary>
        /// Pre-order walk: the action runs on a node before its children. A null action is skipped,
        /// but the tree is still walked.
        /// </summary>
        public void RunRecursive(Action<InteractableObjectHolder> action)
        {
            action?.Invoke(this);
            foreach (InteractableObjectHolder child in InteractableObjectChildren)
            {
                child.RunRecursive(action);
            }
        }

        /// <summary>
        /// First it will check if there is a data editor name for this object, if there isn't it will return the associated bundle_name 
        /// </summary>
        /// <returns></returns>
        public string GetDisplayName()
        {
            // Returns an empty string when no object data is attached, for example after
            // EraseReferences.
            if (ThisInteractableObject == null)
            {
                return string.Empty;
            }

            return ThisInteractableObject.GetDisplayName();
        }

        /// <summary>
        /// Check if the holder is child of WrapperRawObject
        /// </summary>
        /// <param name="holder"> Holder to check</param>
        /// <returns> True , Holder inside Wrapper raw object, False if not</returns>
        bool IsHolderChildOfMe(InteractableObjectHolder holder)
        {
            // Transform.IsChildOf also returns true for the same transform, so this holder counts
            // as a child of itself. Both GameObjectRef values must be set.
            return holder.GameObjectRef.transform.IsChildOf(GameObjectRef.transform);
        }

        /// <summary>
        /// Hides every root holder's row, then shows each given holder together with its direct
        /// children. Only one level of children is added to the shown set. An empty list returns
        /// early and leaves the current view untouched.
        /// </summary>
        public static void IsolateMultipleHolders(List<InteractableObjectHolder> holders, SceneObjectsListManager sceneListManager)
        {
            if(holders.Count == 0)
            {
                return;
            }

            List<InteractableObjectHolder> holdersToIsolate = new List<InteractableObjectHolder>();
            foreach (InteractableObjectHolder holder in holders)
            {
                foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
                {
                    holdersToIsolate.Add(child);
                }
                holdersToIsolate.Add(holder);
            }

            // Hiding runs first and showing second. So for a selected holder that a hide call also
            // touched, the show call is the one applied last.
            foreach(InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                sceneListManager.IsolateElement(holder, false, true, false);
            }

            foreach (InteractableObjectHolder holder in holdersToIsolate)
            {
                sceneListManager.IsolateElement(holder, true);
            }
        }

        void IsolateHolder(InteractableObjectHolder holder, bool isChildOfMe, SceneObjectsListManager sceneListManager) // isolate holder children
        {
            // Walks a root's subtree while carrying whether the current node lies inside this
            // holder. Reaching this holder switches the flag on, and it stays on for the whole
            // subtree below.
            if (holder == this)
                isChildOfMe = true;

            holder.IsVisible = isChildOfMe;

            // Without a list manager, visibility goes straight to RuntimeSceneManager for this
            // single interactable. With one, the list manager's IsolateElement is used instead.
            if (sceneListManager == null)
            {
                RuntimeSceneManager.Instance.SetObjectsVisiblity(new List<InteractableObject>() { holder.interactable }, isChildOfMe);
            }
            else
            {
                sceneListManager.IsolateElement(holder, isChildOfMe);
            }
            
            foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
            {
                IsolateHolder(child, isChildOfMe, sceneListManager);
            }
        }

        public static void ShowHolder(InteractableObjectHolder holder, SceneObjectsListManager sceneListManager)
        {
            // A root is shown only if it meets the spare-parts-only condition. That result is
            // passed down to its children as their parent visibility.
            bool isVisible = SceneObjectsListManager.IsSparePartsOnlyConditionMet(holder);
            holder.IsVisible = isVisible;
            sceneListManager.IsolateElement(holder, holder.IsVisible);
            
            foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
            {
                ShowHolderRecursively(child, sceneListManager, holder.IsVisible);
            }
        }

        /// <summary>
        /// Visibility propagates by OR, so once any ancestor is visible, descendants are shown in
        /// the list even when their own condition fails. Example: the parent is shown and its child
        /// fails the condition. The child's layer gets false, but it receives IsolateElement(child,
        /// true, ...), and its own children also get true as parentVisibility.
        /// </summary>
        static void ShowHolderRecursively(InteractableObjectHolder holder, SceneObjectsListManager sceneListManager, bool parentVisibility)
        {
            bool isVisible = SceneObjectsListManager.IsSparePartsOnlyConditionMet(holder);

            // Holders with a missing link (see IsNullOrEmpty) keep their layer unchanged and
            // simply inherit the parent's visibility.
            if (holder.IsNullOrEmpty)
            {
                isVisible = parentVisibility;
            } 
            else
            {
                holder.IsVisible = isVisible;
            }

            // A null or empty child list marks a leaf, and leaves are flagged to IsolateElement
            // through its third argument.
            var hasNoChildren = holder.InteractableObjectChildren == null || holder.InteractableObjectChildren.Count == 0;
            sceneListManager.IsolateElement(holder, isVisible | parentVisibility, hasNoChildren);

            foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
            {
                ShowHolderRecursively(child, sceneListManager, isVisible | parentVisibility);
            }
        }

        void ShowAll(SceneObjectsListManager sceneListManager)
        {
            foreach(InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                ShowHolder(holder, sceneListManager);
            }
        }

        public void IsolateThisHolderOrShowAllHolders(bool? needToIsolate, SceneObjectsListManager sceneListManager)
        {
            // A null request toggles: it isolates when the scene does not already show only this
            // subtree, and otherwise shows everything. True forces isolation, and false forces
            // showing all.
            if (needToIsolate == null)
            {
                if (NeedToIsolate())
                {
                    foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                    {
                        IsolateHolder(holder, IsHolderChildOfMe(holder), sceneListManager);
                    }
                } 
                else
                {
                    ShowAll(sceneListManager);
                }
            }
            else if (needToIsolate == true)
            {
                foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    IsolateHolder(holder, IsHolderChildOfMe(holder), sceneListManager);
                }
            }
            else
            {
                ShowAll(sceneListManager);
            }
        }

        // check if isolation is needed, in about case
        internal bool NeedToIsolate()
        {
            // Each root is checked together with whether it lies inside this holder, and the
            // two-argument overload carries that flag down. Ancestors of this holder are not its
            // children, so they are walked as outside until the walk reaches this holder.
            foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                if (NeedToIsolate(holder, IsHolderChildOfMe(holder)))
                {
                    return true;
                }
            }
            return false;
        }

        // isolation is needed if something is visible and isn't a child of me or else
        bool NeedToIsolate(InteractableObjectHolder holder, bool isChildOfMe)
        {
            // Isolation is needed if this holder is hidden, anything outside it is visible, or
            // anything inside it is hidden. Example: root R holds this holder T, which holds C. If
            // R is visible, the outside check returns true at once. If R is hidden, T visible and
            // C hidden, the walk reaches C with isChildOfMe true and returns true.
            if (holder == this)
            {
                if (!holder.IsVisible)
                {
                    return true;
                }
                foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
                {
                    if (NeedToIsolate(child, true))
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (holder.IsVisible && !isChildOfMe)
                {
                    return true;
                }
                if (!holder.IsVisible & isChildOfMe)
                {
                    return true;
                }
                foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
                {
                    if (NeedToIsolate(child, isChildOfMe))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Equality compares the attached object data, not the holder instance, and the static
        /// highlight set relies on this.
        /// </summary>
        public bool Equals(InteractableObjectHolder other) => other != null && this.ThisInteractableObject == other.ThisInteractableObject;
        
        public override int GetHashCode() => ThisInteractableObject.GetHashCode();

        /// <summary>
        /// When a holder is collected, it also unlinks itself from its interactable and from its
        /// parent's child list.
        /// </summary>
        ~InteractableObjectHolder() => EraseReferences();

        /// <summary>
        /// The interactable's back-pointer is cleared before the reference is dropped, because
        /// afterwards it can no longer be reached. Then the holder detaches from its parent and
        /// empties its own child list.
        /// </summary>
        public void EraseReferences()
        {
            if (interactable != null)
                interactable.HolderRef = null;

            ThisInteractableObject = null;
            GameObjectRef = null;
            interactable = null;
            DisconnectFromParent();
            InteractableObjectChildren.Clear();
        }

        private void DisconnectFromParent()
        {
            if (parent != null)
            {
                parent.InteractableObjectChildren.Remove(this);
                parent = null;
            }
        }

        /// <summary>
        /// Looks the object up by id through InteractableObject.Get. Returns None when no object
        /// has that id; otherwise its HolderRef goes through Option's implicit conversion.
        /// </summary>
        public static Option<InteractableObjectHolder> Get(string id)
        {
            var interactableObject = InteractableObject.Get(id);
            if (interactableObject == null)
                return Option.None;
            return interactableObject.HolderRef;
        }

    }
}
