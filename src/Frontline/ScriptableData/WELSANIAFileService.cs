using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;

using UnityEngine;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Abstract asset for saving and loading WELSANIA files; concrete subclasses supply the storage
    /// behaviour.
    /// </summary>
    public abstract class WELSANIAFileService : ScriptableObject
    {
        /// <summary>
        /// The version is nullable, so implementations must decide how a missing version is judged.
        /// </summary>
        public abstract bool IsWelsaniaVersionOld(int? version);

        /// <summary>
        /// Separate from the old check, so a version can be old yet still supported.
        /// </summary>
        public abstract bool IsWelsaniaVersionUnsupported(int? version);

        /// <summary>
        /// Returns the stored version for the procedure with this identifier.
        /// </summary>
        public abstract int GetVersion(string procedureIdentifier);

        /// <summary>
        /// Saves the specified root game object as an WELSANIA file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="root">The root game object to save.</param>
        public abstract Promise Save(string path, GameObject root);

        /// <summary>
        /// Gets the game object of the specified WELSANIA file for viewing/editing purposes.
        /// </summary>
        /// <param name="request">The WELSANIA request.</param>
        public abstract Promise<GameObject> Load(WELSANIARequest request);

        /// <summary>
        /// Gets the WELSANIA file stored in the local cache at the specified path.
        /// </summary>
        /// <param name="path"> The path to the file in the cache.</param>
        /// <param name="usePooling"> Should the WELSANIA loading use Pooling system or not.</param>
        public abstract Promise<GameObject> LoadFromLocalCache(string path, bool usePooling = true);
    }
}
