namespace SoftwareDownloadManager.Properties
{
    /// <summary>
    /// The program's bitmaps (Resources.resx). The art itself is not in the repository: each is a blank placeholder.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("SoftwareDownloadManager.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap Arrow_Down
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_Down", Culture); }
        }

        internal static global::System.Drawing.Bitmap Arrow_LLeft
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_LLeft", Culture); }
        }

        internal static global::System.Drawing.Bitmap Arrow_Left
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_Left", Culture); }
        }

        internal static global::System.Drawing.Bitmap Arrow_RRight
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_RRight", Culture); }
        }

        internal static global::System.Drawing.Bitmap Arrow_Right
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_Right", Culture); }
        }

        internal static global::System.Drawing.Bitmap Arrow_Up
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Arrow_Up", Culture); }
        }

        internal static global::System.Drawing.Bitmap FuturaLt14pt_Digits
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("FuturaLt14pt_Digits", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_FolderDownload_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_FolderDownload_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_cancel_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_cancel_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_catalog_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_catalog_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_critical_15_ST
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_critical_15_ST", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_edit_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_edit_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_enlarge_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_enlarge_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_exit_SW
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_exit_SW", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_folderView_16_SW
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_folderView_16_SW", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_fullscreen_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_fullscreen_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_help_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_help_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_informational_15_ST
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_informational_15_ST", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_minor_15_ST
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_minor_15_ST", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_normal_15_ST
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_normal_15_ST", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_notallowed_15_ST
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_notallowed_15_ST", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_openfolder_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_openfolder_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_options_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_options_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_refresh_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_refresh_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_save_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_save_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_update_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_update_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap HP_Icon_year_SW_16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HP_Icon_year_SW_16", Culture); }
        }

        internal static global::System.Drawing.Bitmap Splash
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Splash", Culture); }
        }

        internal static global::System.Drawing.Bitmap ssm
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ssm", Culture); }
        }

        internal static global::System.Drawing.Bitmap wizard
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("wizard", Culture); }
        }
    }
}
