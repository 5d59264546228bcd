using UnityEngine;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Abstract class to give the Digital Twin App possibility to deal with always different endpoints. This way, other settings created by the user can be loaded properly
    /// in DigitalTwin App.
    /// </summary>
    public abstract class DigitalTwinEditorNetworkService: ScriptableObject
    {
        /// <summary>
        /// Attempt to update the current selected procedure.
        /// </summary>
        public abstract void UpdateProcedure();
        /// <summary>
        /// Attempt to publish a procedure.
        /// </summary>
        /// <param name="versionNumber">Version number (Semver)</param>
        /// <param name="changeNotes">Notes describing the changes.</param>
        public abstract void PublishProcedure(string versionNumber, string changeNotes);
    }
}
