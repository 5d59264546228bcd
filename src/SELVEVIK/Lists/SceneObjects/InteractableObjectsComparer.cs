/*
 * Counts two holders as equal when they point to the same interactable and hashes by that
 * interactable, so hash sets and Distinct keep one holder per object.
 */
using System.Collections.Generic;

namespace SELVEVIK.Lists.SceneObjects {
    public class InteractableObjectsComparer : IEqualityComparer<InteractableObjectHolder> {
        public bool Equals(InteractableObjectHolder io1, InteractableObjectHolder io2) {
            return io1.interactable == io2.interactable;
        }

        public int GetHashCode(InteractableObjectHolder io) {
            return io.interactable.GetHashCode();
        }
    }

}
