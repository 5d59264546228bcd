/*
 * Holds the procedure mods: a static list of available mods that each manager's Start extends with
 * its inspector-set custom mods, and a static active mod read elsewhere, for example by
 * InteractiveObject.
 */
using System.Linq;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment
{
    public class ProcedureModsManager : MonoBehaviour
    {
        public static ProcedureModsManager Instance;

        public ThreeDProceduresMod[] CustomProceduresMods = new ThreeDProceduresMod[0];
        public static ThreeDProceduresMod[] AvailableProceduresMods = new ThreeDProceduresMod[0];

        /// <summary>
        /// Starts as a new instance, so ActiveMod can be read before any mod is chosen.
        /// </summary>
        private static ThreeDProceduresMod _activeMod = new ThreeDProceduresMod();

        public bool ForceCustomMods;

        public static ThreeDProceduresMod ActiveMod { get => _activeMod; set => _activeMod = value; }

        public void Start()
        {
            Instance = this;

            // The static array is appended to, not replaced, so each manager that runs Start adds
            // its custom mods again.
            AvailableProceduresMods = AvailableProceduresMods.Concat(CustomProceduresMods).ToArray();
        }
    }


}
