[System.Serializable]
public enum ProcedureTypeEnum
{
    /// <summary>
    /// Numbers are explicit, with gaps at 4 and 8; keep existing numbers unchanged.
    /// </summary>
    REGULAR = 0,
    MEDIA = 1,
    THREE_D = 2,
    Fusion = 3,
    SITE_PREP = 5,
    ALVINOR_PATIENT = 6,
    LINK = 7,
    VirtualClassRoom = 9,
    /// <summary>
    /// Named by the callers with no number of its own: it follows the numbered types.
    /// </summary>
    Standard360,
    AugmentedVideo,
    /// <summary>
    /// The further item types the knowledge-base lists, filters and pickers name, after the ones
    /// above.
    /// </summary>
    Survey,
    Checklist,
    SOP,
    Document,
    Workflow,
    Vision,
    Supervisor,
    Video,
    KnowledgeBaseArticle,
    DigitalTwinV2,
    Qualification,
    Task_Guide,
    Book,
    Upright_Diagram,
    Free_Form_Procedure,
    XR,
    AR,
    BuildingBlocks,
    ScriptableProcedure
}
