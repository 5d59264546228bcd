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
    /// Held with the left button, drags a remote-support video instead of drawing on it; no key is
    /// bound to it.
    /// </summary>
    DrawPanAlone,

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


    // selection shortcuts
    SelectPartAdditive = 500,
    SelectPartSingle,
    SelectNextSibling,
    SelectPartChild,
    SelectPartParent,
    SelectPartMulti,

    // editor
    SelectPartChildEditor = 600,
    DuplicatePart,

    // animation
    PlayPauseAnimationPreview = 700,
    AddWaypoint,
    SaveAnimation,

    // audio
    Record = 800,

    // recording panel: held together; no key is bound to either
    RadialMenu = 900,
    ToggleRecordingPanel,

    // parts list: held with ToggleVisibility, isolates the selection instead of hiding it
    IsolateAdditiveToggle
}
