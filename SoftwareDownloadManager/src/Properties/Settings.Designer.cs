namespace SoftwareDownloadManager.Properties
{
    /// <summary>
    /// The program settings (App.config, section applicationSettings). The defaults point at the
    /// stand-in download server on this machine (stubs/server).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        // The update file's first address, and the one tried after it fails.
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/pub/ProductCatalogUpdate.xml")]
        public string UpdateUrlAWS
        {
            get
            {
                return ((string)(this["UpdateUrlAWS"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ftp://localhost/pub/ProductCatalogUpdate.xml")]
        public string UpdateUrlHP
        {
            get
            {
                return ((string)(this["UpdateUrlHP"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/forum/")]
        public string SupportForumUrl
        {
            get
            {
                return ((string)(this["SupportForumUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/forum/")]
        public string EmailForumUrl
        {
            get
            {
                return ((string)(this["EmailForumUrl"]));
            }
        }
    }
}
