/// <summary>
/// Values are grouped in blocks of one hundred per category; an entry without an explicit value
/// takes the previous one plus one, so each block has room for 99 entries.
/// </summary>
public enum HotKey
{
    // common and necessary
    Alt = 100,
    Control = 101,
    Shift = 102,
    /// <summary>
    /// Escape closes the open context menu.
    /// </summary>
    Escape = 103,
    Delete,
    Enter,
    Copy,
    Cut,
    Paste,


    // Zoo
    TogglePartsCatalog = 200,
    ToggleSettings3D,
    ToggleHelp3D,
    ToggleSubsystems,
    LocateSelection,
    ToggleVisibility,
    MoveForward,
    MoveBackward,
    MoveLeft,
    MoveRight,
    MoveForwardArrow,
    MoveBackwardArrow,
    MoveUp,
    MoveDown,
    CloseDigitalTwin,
    ResetCamera,
    Pan,
    Zoom,
    FullScreen,
    /// <summary>
    /// Held with the left button, drags a remote-support video instead of drawing on it.
    /// </summary>
    DrawPanAlone,
    /// <summary>
    /// Held while the left button turns the camera, so a parts-list click then picks nothing.
    /// </summary>
    RotateCamera,

    // Editor
    ToggleTooltips3D = 300,
    ToggleRecorder3D,
    ResetScene,
    ToggleHotspots,


    // Tools
    NoTool = 400,
    MoveTool,
    RotateTool,
    Undo,
    Redo,
    ExtractTool,
    CopyClippingVolume,
    CutClippingVolume,
    PasteClippingVolume,


    // selection shortcuts
    SelectPartAdditive = 500,
    SelectPartSingle,
    SelectNextSibling,
    SelectPartChild,
    SelectPartParent,
    SelectPartMulti,
    SelectAdditiveToggle,
    SelectAdditiveToTopLevel,

    // editor
    SelectPartChildEditor = 600,
    DuplicatePart,
    /// <summary>
    /// Closes the parts catalog's save confirmation.
    /// </summary>
    M,
    DigitalTwinEditorAdditive,

    // animation
    PlayPauseAnimationPreview = 700,
    AddWaypoint,
    SaveAnimation,
    /// <summary>
    /// Held while AddWaypoint is pressed to add a waypoint to the moved parts.
    /// </summary>
    SetPoint,

    // audio
    Record = 800,

    // recording panel: held together
    RadialMenu = 900,
    ToggleRecordingPanel,

    // parts list: held with ToggleVisibility, isolates the selection instead of hiding it
    IsolateAdditiveToggle,

    // immersive room: selecting a scene object (a click, or the right hand's pinch or A button) and
    // editing the selected media
    Immersive_Room_Select_Scene_Object = 1000,
    Immersive_Room_Select_Scene_Object_With_Right_PinchA,
    EditMedia
}
