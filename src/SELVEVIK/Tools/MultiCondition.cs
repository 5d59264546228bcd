/*
 * Combines boolean conditions, keyed by any object, and reports when the combined result changes.
 * In require-all mode every recorded value must be true; otherwise one true value is enough. The
 * callback runs only when the combined value changes, or in one-time mode only the first time it
 * becomes true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class MultiCondition
    {
        /// <summary>
        /// One entry per adder: setting again with the same key overwrites the entry rather than
        /// adding one.
        /// </summary>
        Dictionary<object,bool> conditions = new Dictionary<object, bool>();

        private bool oneTimeTrue = false;

        private Action<bool> OnSet = null;

        private bool wasTrue = false;
        
        private bool requireAll = true;
        
        /// <summary>
        /// Null until the first set, so the first call always reports in normal mode, even when the
        /// result is false.
        /// </summary>
        private bool? lastTrueVal = null;

        public MultiCondition(bool requireAll, bool oneTimeTrue = false, Action<bool> OnSet = null)
        {
            this.oneTimeTrue = oneTimeTrue;
            this.requireAll = requireAll;
            this.OnSet = OnSet;
        }

        public bool IsTrue
        {
            get
            {
                if (requireAll)
                {
                    // With no conditions recorded, all-true holds and one-true fails, so an empty
                    // require-all instance reads as true.
                    return isAll(true);
                }

                    return isOne(true);
                
            }
        }

        public void setCondition(object adder, bool setIsTrue)
        {
            conditions[adder] = setIsTrue;
            bool isTrue = IsTrue;
            
            if(lastTrueVal == isTrue)
                return;
            lastTrueVal = isTrue;
            
            if (oneTimeTrue)
            {
                // wasTrue is never reset, so after the first firing every later change is ignored.
                if (isTrue && !wasTrue)
                {
                    wasTrue = true;
                    OnSet?.Invoke(isTrue);
                }
            }
            else
            {
                OnSet?.Invoke(isTrue);
            }
        }

        bool isAll(bool state)
        {
            bool Condition = true;

            
            
            foreach (var kvp in conditions)
            {
                if (kvp.Value != state)
                {
                    Condition = false;
                    break;
                }
            }
            
            return Condition;
        }

        bool isOne(bool state)
        {
            bool Condition = false;
            foreach (var kvp in conditions)
            {
                if (kvp.Value == state)
                {
                    Condition = true;
                    break;
                }
            }
            
            return Condition;
        }
    }
}
