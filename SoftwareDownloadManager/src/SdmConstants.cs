/*
 * Defines string constants naming the Control table and its columns. Because they are const, code
 * that uses them has the values built in, so changing one means rebuilding that code too.
 */
namespace SoftwareDownloadManager
{
    /// <summary>
    /// Names of the table and columns of a colour scheme file (SchemeClass).
    /// </summary>
    public static class SdmConstants
    {
        public const string constControlTable = "Control";
        /// <summary>
        /// The constants from here down name columns, each matched by exact text.
        /// </summary>
        public const string constControlType = "ControlType";
        public const string constControlTag = "ControlTag";
        public const string constBackColor = "BackColor";
        public const string constForeColor = "ForeColor";
        public const string constRenderMode = "RenderMode";
        public const string constSplitterWidth = "SplitterWidth";
        public const string constActiveCaptionColor = "ActiveCaptionColor";
        public const string constActive2ndCaptionColor = "Active2ndCaptionColor";
    }
}
