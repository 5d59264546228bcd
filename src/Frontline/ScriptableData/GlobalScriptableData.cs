/*
 * Holds a settings asset with a serialized list of ScriptableObjects, which OnEnable indexes by
 * asset name so that static helpers can fetch them by string. Each Get method loads the settings
 * through LoadSettings and looks the name up. It keeps the hit only if it is of the requested
 * variable or event type, then returns it as an Option, either directly or wrapped in a new
 * invoker or listener. The TryToGet methods turn that Option into a bool and an out value, and log
 * an error when nothing matches. Lookups only see what OnEnable indexed, and they find nothing
 * once OnDisable has cleared the index.
 */
using System.Collections.Generic;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.ScriptableData{
    public class GlobalScriptableData : ScriptableSettings<GlobalScriptableData>{
        /// <summary>
        /// Name-to-object index filled from globalScriptableData in OnEnable. It is private and has
        /// no SerializeField, so it exists only while the asset is enabled.
        /// </summary>
        private Dictionary<string, ScriptableObject> allScriptableObjects = new Dictionary<string, ScriptableObject>();
        
        /// <summary>
        /// Used to populate the <see cref="allScriptableObjects"/> so that the developer don't need to look up for the right ScriptableObject to save it.
        /// </summary>
        [SerializeField]
        private List<ScriptableObject> globalScriptableData = new List<ScriptableObject>();

        /// <summary>
        /// Reads the serialized list, which OnEnable indexes by name.
        /// </summary>
        public static bool IsGlobal(ScriptableObject scriptableObject) {
            // Membership is tested against the list, not the name index. An object whose name is
            // shadowed by a later duplicate in the index still counts as global.
            return LoadSettings().globalScriptableData.Contains(scriptableObject);
        }

        /// <summary>
        /// The name lookup gives an Option, and the type test keeps only a ScriptableVariable of
        /// the same T. For example, a float variable named "Speed" asked for as
        /// GetScriptableVariable&lt;int&gt;("Speed") gives an empty result, the same as a missing
        /// name.
        /// </summary>
        public static Option<Variables.ScriptableVariable<T>> GetScriptableVariable<T>(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Variables.ScriptableVariable<T>)
                .Select(scriptable => scriptable as Variables.ScriptableVariable<T>);
        }

        /// <summary>
        /// The parameterless overload matches the non-generic ScriptableEvent type. Each successful
        /// call builds a fresh ScriptableEventInvoker around the stored event, so callers do not
        /// share one wrapper.
        /// </summary>
        public static Option<Events.ScriptableEventInvoker> GetScriptableEventInvoker(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent)
                .Select(scriptable => new Events.ScriptableEventInvoker(scriptable as Events.ScriptableEvent));
        }
    
        /// <summary>
        /// The same pattern applies for one to five payload types: the stored event must be a
        /// ScriptableEvent with the same type arguments in the same order. For example, a
        /// ScriptableIntBoolEvent (ScriptableEvent&lt;int, bool&gt;) is found by
        /// GetScriptableEventInvoker&lt;int, bool&gt; but not by &lt;bool, int&gt;.
        /// </summary>
        public static Option<Events.ScriptableEventInvoker<T>> GetScriptableEventInvoker<T>(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T>)
                .Select(scriptable => new Events.ScriptableEventInvoker<T>(scriptable as Events.ScriptableEvent<T>));
        }

        public static Option<Events.ScriptableEventInvoker<T1, T2>> GetScriptableEventInvoker<T1, T2>(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2>)
                .Select(scriptable => new Events.ScriptableEventInvoker<T1, T2>(scriptable as Events.ScriptableEvent<T1, T2>));
        }

        public static Option<Events.ScriptableEventInvoker<T1, T2, T3>> GetScriptableEventInvoker<T1, T2, T3>(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3>)
                .Select(scriptable => new Events.ScriptableEventInvoker<T1, T2, T3>(scriptable as Events.ScriptableEvent<T1, T2, T3>));
        }

        public static Option<Events.ScriptableEventInvoker<T1, T2, T3, T4>> GetScriptableEventInvoker<T1, T2, T3, T4>(string name) { 
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3, T4>)
                .Select(scriptable => new Events.ScriptableEventInvoker<T1, T2, T3, T4>(scriptable as Events.ScriptableEvent<T1, T2, T3, T4>));
        }

        public static Option<Events.ScriptableEventInvoker<T1, T2, T3, T4, T5>> GetScriptableEventInvoker<T1, T2, T3, T4, T5>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3, T4, T5>)
                .Select(scriptable => new Events.ScriptableEventInvoker<T1, T2, T3, T4, T5>(scriptable as Events.ScriptableEvent<T1, T2, T3, T4, T5>));
        }

        /// <summary>
        /// Listeners use the same name and type filter as invokers. Only the wrapper built around
        /// the matched event differs, and a new one is created on each call.
        /// </summary>
        public static Option<Events.ScriptableEventListener> GetScriptableEventListener(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent)
                .Select(scriptable => new Events.ScriptableEventListener(scriptable as Events.ScriptableEvent));
        }

        public static Option<Events.ScriptableEventListener<T>> GetScriptableEventListener<T>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T>)
                .Select(scriptable => new Events.ScriptableEventListener<T>(scriptable as Events.ScriptableEvent<T>));
        }

        public static Option<Events.ScriptableEventListener<T1, T2>> GetScriptableEventListener<T1, T2>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2>)
                .Select(scriptable => new Events.ScriptableEventListener<T1, T2>(scriptable as Events.ScriptableEvent<T1, T2>));
        }

        public static Option<Events.ScriptableEventListener<T1, T2, T3>> GetScriptableEventListener<T1, T2, T3>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3>)
                .Select(scriptable => new Events.ScriptableEventListener<T1, T2, T3>(scriptable as Events.ScriptableEvent<T1, T2, T3>));
        }

        public static Option<Events.ScriptableEventListener<T1, T2, T3, T4>> GetScriptableEventListener<T1, T2, T3, T4>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3, T4>)
                .Select(scriptable => new Events.ScriptableEventListener<T1, T2, T3, T4>(scriptable as Events.ScriptableEvent<T1, T2, T3, T4>));
        }

        public static Option<Events.ScriptableEventListener<T1, T2, T3, T4, T5>> GetScriptableEventListener<T1, T2, T3, T4, T5>(string name) {
            return Option.Where(LoadSettings().allScriptableObjects.LookUp(name), scriptable => scriptable is Events.ScriptableEvent<T1, T2, T3, T4, T5>)
                .Select(scriptable => new Events.ScriptableEventListener<T1, T2, T3, T4, T5> (scriptable as Events.ScriptableEvent<T1, T2, T3, T4, T5>));
        }

        #region TryToGetResources
        public static bool TryToGetScriptableVariable<T>(string name, out Variables.ScriptableVariable<T> scriptableVariable) {
            // C# does not allow an out parameter to be used inside a lambda, so this local is
            // captured by the lambda and copied to the out parameter afterwards.
            Variables.ScriptableVariable<T> scriptableVariableCopy = null;
            // Match sends a found variable to the first lambda and otherwise runs the logging
            // lambda. A name that exists but holds another value type takes the logging path too,
            // with the same "not found" message.
            GetScriptableVariable<T>(name).Match(
                variable => scriptableVariableCopy = variable,
                () => Debug.LogError($"'{name}' variable not found in 'Global Scriptable Data'")
            );
            scriptableVariable = scriptableVariableCopy;
            // True exactly when the first branch stored a non-null variable; on failure the out
            // value is null.
            return scriptableVariableCopy != null;
        }

        /// <summary>
        /// Same local-copy pattern as the variable version, for the parameterless event. A failed
        /// lookup logs an error and returns false with a null out value.
        /// </summary>
        public static bool TryToGetScriptableEventInvoker(string name, out Events.ScriptableEventInvoker scriptableEventInvoker) {
            Events.ScriptableEventInvoker scriptableEventInvokerCopy = null;
            GetScriptableEventInvoker(name).Match(
                        invoker => scriptableEventInvokerCopy = invoker,
                        () => Debug.LogError($"'{name}' event not found in 'Global Scriptable Data'"));
            scriptableEventInvoker = scriptableEventInvokerCopy;
            return scriptableEventInvokerCopy != null;
        }

        public static bool TryToGetScriptableEventInvoker<T>(string name, out Events.ScriptableEventInvoker<T> scriptableEventInvoker) {
            Events.ScriptableEventInvoker<T> scriptableEventInvokerCopy = null;
            GetScriptableEventInvoker<T>(name).Match(
                        invoker => scriptableEventInvokerCopy = invoker,
                        () => Debug.LogError($"'{name}' event invoker not found in 'Global Scriptable Data'"));
            scriptableEventInvoker = scriptableEventInvokerCopy;
            return scriptableEventInvokerCopy != null;
        }

        #endregion

        private void SetScriptableVariable<T>(Variables.ScriptableVariable<T> variable, ref Variables.ScriptableVariable<T> variableRef) => variableRef = variable;

        //Used to let all ScriptableObjects create a reference in the globalScriptableData when the asset is changed
        void OnEnable() {
            // Entries are keyed by asset name, so if two list entries share a name, the later one
            // overwrites the earlier and only it can be fetched by name. The indexer assignment
            // avoids the exception that Dictionary.Add would throw on the duplicate.
            foreach (var scriptableObject in globalScriptableData)
                allScriptableObjects[scriptableObject.name] = scriptableObject;
        }
        
        /// <summary>
        /// Clearing here means the next OnEnable rebuilds the index from the current list instead
        /// of keeping names of objects that may have been removed or renamed.
        /// </summary>
        void OnDisable() => allScriptableObjects.Clear();
        
        protected override string GetDisplayName() => "Global Scriptable Data";
    }

}
