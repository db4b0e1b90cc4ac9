/*
 * The program's user-scoped settings (what ConfigDatabaseRepo reads and saves), in the form the
 * settings designer generates, with defaults that let a first start work, and the application-scoped
 * UpdateBucket: the URL of the update bucket (empty: no update check), set in the exe's .config.
 */
namespace RalviRen.Configuration.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance for the whole process; ApplicationSettingsBase.Synchronized wraps it
        /// so access from several threads is synchronized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Every property below reads and writes through this instance's indexer under its own
        /// name, so each string key must match its property name exactly.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\RalviRen\Reports\Logs")]
        public string LogPath
        {
            get { return ((string)(this["LogPath"])); }
            set { this["LogPath"] = value; }
        }

        /// <summary>
        /// Empty by default, so a first start has no COM port stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string ComPort
        {
            get { return ((string)(this["ComPort"])); }
            set { this["ComPort"] = value; }
        }

        /// <summary>
        /// MainWindowViewModel looks this name up among the ./LanguagePacks folder names; the
        /// default matches none unless a folder is named exactly Not Set, and then no language is
        /// preselected.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Not Set")]
        public string Language
        {
            get { return ((string)(this["Language"])); }
            set { this["Language"] = value; }
        }

        /// <summary>
        /// The LogPath and three Tier defaults are this folder plus the subfolder names
        /// GenerateReportPaths creates under any saved report path.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\RalviRen\Reports\")]
        public string ReportPath
        {
            get { return ((string)(this["ReportPath"])); }
            set { this["ReportPath"] = value; }
        }

        /// <summary>
        /// A relative default, so where it points depends on the directory it is resolved against.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"Library\")]
        public string LibraryPath
        {
            get { return ((string)(this["LibraryPath"])); }
            set { this["LibraryPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"1")]
        public int CurrentTier
        {
            // An unboxing cast: the stored value must be an int, which the default text 1 becomes
            // once converted to the property's type.
            get { return ((int)(this["CurrentTier"])); }
            set { this["CurrentTier"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\RalviRen\Reports\Bulk Process (Level 1)")]
        public string Tier1path
        {
            get { return ((string)(this["Tier1path"])); }
            set { this["Tier1path"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\RalviRen\Reports\Diagnostic Files (Level 2)")]
        public string Tier2path
        {
            get { return ((string)(this["Tier2path"])); }
            set { this["Tier2path"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"C:\RalviRen\Reports\RalviRen Technical")]
        public string Tier3path
        {
            get { return ((string)(this["Tier3path"])); }
            set { this["Tier3path"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string SkipUpdate
        {
            // Empty by default, so no version starts out skipped.
            get { return ((string)(this["SkipUpdate"])); }
            set { this["SkipUpdate"] = value; }
        }

        /// <summary>
        /// Pipe-separated type names that SetFileTypeState matches exactly and case-sensitively;
        /// the default turns all three export types on, and a saved value such as PDF|Docx turns
        /// CSV off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"CSV|PDF|Docx")]
        public string ExportFileTypes
        {
            get { return ((string)(this["ExportFileTypes"])); }
            set { this["ExportFileTypes"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string UpdateBucket
        {
            // Getter only: as an application-scoped setting it can't be changed or saved at run
            // time, only in the config file.
            get { return ((string)(this["UpdateBucket"])); }
        }
    }
}
