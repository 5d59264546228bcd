namespace SELVEVIK.Tools
{
    /// <summary>
    /// The operating system's open-file dialog, for the file attached to a procedure step.
    /// </summary>
    public static class FileDialog
    {
        /// <summary>
        /// Asks the user for one file to attach to a step. Returns its path, or null when the dialog
        /// was cancelled.
        /// </summary>
        public static string OpenStepSelectFN()
        {
            string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel("Select Step Attachment", "", "", false);
            return paths == null || paths.Length == 0 ? null : paths[0];
        }
    }
}
