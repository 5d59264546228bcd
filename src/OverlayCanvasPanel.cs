/// <summary>
/// The page the overlay canvas shows over the main UI; AllPanelsAreClose shows none.
/// </summary>
public enum OverlayCanvasPanel
{
    AllPanelsAreClose,
    LoadingDigitalTwin,
    PrepareProcedureBeforeLoading,
    Procedure2D,
    WebView,
    FetchingPopup
}
