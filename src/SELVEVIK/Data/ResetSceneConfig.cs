/*
 * Flags for a scene reset; the camera, AR, undo-redo and panel resets default on, the rest off.
 */
namespace SELVEVIK.Data
{
    public class ResetSceneConfig
    {
        public bool InvokeOnReset;
        public bool ForceCadList;

        public bool ResetCamera = true;
        public bool ResetAR = true;
        public bool ResetUndoRedo = true;
        public bool CloseAllPanels = true;
    }
}
