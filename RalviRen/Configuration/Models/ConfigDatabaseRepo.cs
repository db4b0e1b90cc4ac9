/*
 * Exposes application settings as repository properties. Each getter reads the current value from
 * Settings.Default, and each setter writes the new value into a field and into Settings.Default.
 * Setters change a setting only in memory. UpdateConfiguration is where values are saved: it
 * applies each argument that carries a value, calls Save, then assigns the same value through the
 * property. A report path also sets the log folder and the three tier folders as subfolders of it.
 */
using RalviRen.Configuration.Properties;
using System.Xml.XPath;
using System;

namespace RalviRen.Configuration.Models
{
    /// <summary>
    /// All values live in the shared Settings.Default, so every instance of this class reads the
    /// same settings.
    /// </summary>
    public class ConfigDatabaseRepo : IConfigDatabaseRepo
    {
        private string logPath;
        private string language;
        private string reportPath;
        private string libraryPath;
        private int currentTier;
        private string tier1path;
        private string tier2path;
        private string tier3path;
        private string comPort;
        private string skipUpdate;
        private string exportFileTypes;
        
        public string LogPath 
        { 
            // Reads straight from the settings store, so it returns any value written to
            // Settings.Default elsewhere, not only through this property.
            get => Settings.Default.LogPath; 
            set
            {
                logPath = value;
                // Not saved here; the value persists only once Settings.Default.Save() runs, as it
                // does in UpdateConfiguration.
                Settings.Default.LogPath = value; 
            }
        }
        public string ComPort 
        { 
            get => Settings.Default.ComPort;
            set
            {
                comPort = value;
                Settings.Default.ComPort = value;
            }
        } 
        public string Language
        {
            get => Settings.Default.Language;
            set
            {
                language = value;
                Settings.Default.Language = value;
            }
        }
        public string ReportPath
        {
            get => Settings.Default.ReportPath; 
            set
            {
                reportPath = value;
                Settings.Default.ReportPath = value;
            }
        }
        /// <summary>
        /// UpdateConfiguration never touches LibraryPath, so it changes only through this setter.
        /// </summary>
        public string LibraryPath 
        {
            get => Settings.Default.LibraryPath; 
            set
            {
                libraryPath = value;
                Settings.Default.LibraryPath = value;
            } 
        }
        /// <summary>
        /// Unlike the other settings this is an int; UpdateConfiguration applies it only when the
        /// value is above zero.
        /// </summary>
        public int CurrentTier 
        {
            get => Settings.Default.CurrentTier;
            set
            {
                currentTier = value;
                Settings.Default.CurrentTier = value;
            }
        }
        public string Tier1Path 
        {
            get => Settings.Default.Tier1path;
            set
            {
                tier1path = value;
                Settings.Default.Tier1path = value;
            }
        }
        public string Tier2Path 
        {
            get => Settings.Default.Tier2path;
            set
            {
                tier2path = value;
                Settings.Default.Tier2path = value;
            }
        }
        public string Tier3Path
        {
            get => Settings.Default.Tier3path;
            set
            {
                tier3path = value;
                Settings.Default.Tier3path = value;
            }
        }
        public string SkipUpdate
        {
            get => Settings.Default.SkipUpdate;
            set
            {
                skipUpdate = value;
                Settings.Default.SkipUpdate = value;
            }
        }
        public string ExportFileTypes
        {
            get => Settings.Default.ExportFileTypes;
            set
            {
                exportFileTypes = value;
                Settings.Default.ExportFileTypes = value;
            }
        }

        /// <summary>
        /// Applies only the arguments that carry a value: tier must be above zero and each string
        /// must be non-null and non-empty, otherwise that setting keeps its current value. Each
        /// applied section calls Save, so one call may save up to five times.
        /// </summary>
        public void UpdateConfiguration(int tier, string language, string repoPath, string comPort, string skipVersion, string exportFileTypes)
        {
            
            //Tier
            if (tier > 0)
            {
                Settings.Default.CurrentTier = tier;
                Settings.Default.Save();
                // Runs after Save and writes the same value again through the setter, so the saved
                // setting matches what was just stored.
                CurrentTier = tier;
            }
            //Language
            if (!string.IsNullOrEmpty(language))
            {
                Settings.Default.Language = language;
                Settings.Default.Save();
                Language = language;
            }

            //Report path
            if (!string.IsNullOrEmpty(repoPath))
            {
                // Ensures the path ends in a backslash so the subfolder names below join directly
                // onto it.
                if (!repoPath.EndsWith("\\"))
                {
                    repoPath = repoPath + "\\";
                }
                // Example: repoPath D:\Reports becomes D:\Reports\, giving LogPath D:\Reports\Logs
                // and Tier1path D:\Reports\Bulk Process (Level 1).
                Settings.Default.ReportPath = repoPath;
                Settings.Default.LogPath = string.Format("{0}Logs", repoPath);
                Settings.Default.Tier1path = string.Format("{0}Bulk Process (Level 1)", repoPath);
                Settings.Default.Tier2path = string.Format("{0}Diagnostic Files (Level 2)", repoPath);
                Settings.Default.Tier3path = string.Format("{0}RalviRen Technical", repoPath);
                // One Save covers all five path settings written above.
                Settings.Default.Save();
                // The setters store the same derived strings again, rebuilding each one from
                // repoPath.
                ReportPath = repoPath;
                LogPath = string.Format("{0}Logs", repoPath);
                Tier1Path = string.Format("{0}Bulk Process (Level 1)", repoPath);
                Tier2Path = string.Format("{0}Diagnostic Files (Level 2)", repoPath);
                Tier3Path = string.Format("{0}RalviRen Technical", repoPath);
            }
            
            //Comport
            if (!string.IsNullOrEmpty(comPort))
            {
                Settings.Default.ComPort = comPort;
                Settings.Default.Save();
                ComPort = comPort;
            }
            //Skip update
            if (!string.IsNullOrEmpty(skipVersion))
            {
                Settings.Default.SkipUpdate = skipVersion;
                Settings.Default.Save();
                SkipUpdate = skipVersion;
            }
            //export file types
            if (!string.IsNullOrEmpty(exportFileTypes))
            {
                Settings.Default.ExportFileTypes = exportFileTypes;
                Settings.Default.Save();
                ExportFileTypes = exportFileTypes;
            }
        }
    }
}
