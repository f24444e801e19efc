namespace SoftwareDownloadManager
{
    /// <summary>
    /// The kinds of message the program shows. ShowAndLogMessage shows them with a standard
    /// message box and takes the kind as its int: 0 Information, 1 Warning, 2 Error.
    /// </summary>
    public static class FormMessageBox
    {
        public enum enumMessageType
        {
            Information = 0,
            Warning = 1,
            Error = 2
        }
    }
}
