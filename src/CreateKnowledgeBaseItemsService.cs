/*
 * Scriptable service asset that builds a new Fusion-type Procedure for a digital twin from its
 * creation data and the active project.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Create Knowledge Base Items Service", menuName = "Scriptable Data/Services/Create Knowledge Base Items Service")]
public class CreateKnowledgeBaseItemsService : ScriptableObject
{
    [SerializeField]
    private ScriptableVariable<Project> activeProject;

    /// <summary>
    /// The name is the first model's file name without its extension, so "Pump.fbx" becomes "Pump".
    /// First() throws if ModelsToImport is empty. The version starts at "0.0", the parent folder is
    /// "root", the default language is the EN-US key and every role flag is true. DateCreated is
    /// the current Unix time in milliseconds, written as a string, and activeProject must already
    /// hold a project.
    /// </summary>
    public Procedure CreateDigitalTwin(DigitalTwinCreationData data)
    {
        return new Procedure()
        {
            ProcedureIdentifier = data.DigitalTwinIdentifier,
            ProcedureName = Path.GetFileNameWithoutExtension(data.ModelsToImport.First().ModelName),
            ProcedureType = ProcedureTypeEnum.Fusion,
            CurrentVersion = "0.0",
            ThreeDSettings = new ThreeDSettingsData()
            {
                Logo = "",
                AllowSlicer = false,
                ShowTooltips = false,
                CameraLocationPosition = new Vector3(0, 0, 0),
                CameraLocationEuler = new Vector3(0, 0, 0),
                ZDistance = 2f,
                RootStartPosition = new Vector3(0, 0, 0),
                RootStartEuler = new Vector3(0, 0, 0),
                BackgroundColor = new Vector3(1, 1, 1),
            },
            ParentFolder = "root",
            DefaultLanguage = MultiLanguage.LanguageToKey[MultiLanguage.Language.ENGLISH_US],
            PermittedTrainingAndFieldRoles = new PermittedTrainingAndFieldRoles()
            {
                Operator = true,
                fieldServiceEngineer = true,
                serviceSupportExpert = true,
                instructor = true,
                serviceSupportManager = true,
                none = true,
            },
            ProjectRef = activeProject.Value.ProjectIdentifier,
            DateCreated = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString(),
            WELSANIA = new FileData(),
            IsNewDigitalTwin = true
        };
    }
}
