/*
 * Bundles the data for opening a procedure: whether 2D and 3D are allowed, linked digital twins,
 * languages, web mode and an optional step count.
 */
using System.Collections.Generic;

namespace Frontline.ScriptableData
{
    public struct OpenProcedureLobbyData
    {
        public SELVEVIK.Data.Procedure Procedure;
        public bool CanOpenIn2D;
        public bool CanOpenIn3D;
        public List<string> ConnectedDigitalTwins;
        public List<global::MultiLanguage.Language> AvailableLanguages;
        public string DefaultLanguage;
        public bool IsRunInWeb;
        public int? NumberOfSteps;
    }
}
