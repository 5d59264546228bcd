using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using TMPro;
using static MultiLanguage;

public partial class KnowledgeBaseItemsController
{
    /// <summary>
    /// Opens the item once nothing else is open: a procedure shows its preparation page (2D or 3D
    /// run, language, model; a procedure with a web model runs in the browser from there), a digital
    /// twin loads, anything else opens as media.
    /// </summary>
    private void OpenItemAfterConfirmation(string identifier, Procedure item, Dictionary<string, Procedure> allProjectItems)
    {
        if (item.ProcedureType == ProcedureTypeEnum.REGULAR)
        {
            OpenProcedurePreparationPage(item, allProjectItems);
        }
        else if (item.IsDigitalTwin)
        {
            OpenDigitalTwinItem(identifier, item, isSaveProcedureLocallyEnabled.Value);
        }
        else
        {
            OpenMedia(item);
        }
    }

    /// <summary>
    /// The procedure is opened at its start node while the page shows (the page's return closes
    /// it, its 2D start moves to the first step). The models offered are the connected ones found
    /// in the project's items; without the project's items (an item opened from a link) they are
    /// the ones fetched for it before.
    /// </summary>
    private void OpenProcedurePreparationPage(Procedure procedure, Dictionary<string, Procedure> allProjectItems)
    {
        ApplicationConfig.ActiveProcedure = procedure;
        openProcedureEvent.Invoke(procedure);
        if (allProjectItems != null)
        {
            connectedModelsList = procedure.ThreeDModelsConnected.Where(allProjectItems.ContainsKey).ToList();
            connectedModelsNames = connectedModelsList.Select(id => allProjectItems[id].ProcedureName).ToList();
        }

        itemLoadingPageViewer.GetEvents().OnStart3DProcedure = () => StartIn3D(procedure, allProjectItems);

        Language defaultLanguage = procedure.GetDefaultProcedureLanguage();
        itemLoadingPageViewer.Draw(new ItemLoadingPageData
        {
            ItemName = procedure.ProcedureName,
            IsRunInWeb = procedure.ThreeDFilesWebgl != null && !string.IsNullOrEmpty(procedure.ThreeDFilesWebgl.FileId),
            ShowStart2DProcedureButton = procedure.AllowRun != Procedure.RunProcedureInEnum.three_d,
            ShowStart3DProcedureButton = procedure.AllowRun != Procedure.RunProcedureInEnum.two_d && connectedModelsList.Count > 0,
            Languages = procedure.GetPossibleLanguages(),
            AvailableModels = connectedModelsNames.Select(name => new TMP_Dropdown.OptionData(name)).ToList(),
            DefaultLanguage = defaultLanguage,
            DefaultLanguageString = procedure.DefaultLanguage
        });
        GetController<OverlayCanvasController>().OpenPrepareProcedurePanel();
    }
}
