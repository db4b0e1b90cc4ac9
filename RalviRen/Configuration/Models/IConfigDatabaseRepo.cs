/*
 * Declares the settings contract that ConfigDatabaseRepo fulfils: readable and writable settings
 * plus one call that applies several at once.
 */
namespace RalviRen.Configuration.Models
{
    public interface IConfigDatabaseRepo
    {
        string LogPath { get; set; }
        string ComPort { get; set; }
        string Language { get; set; }
        string ReportPath { get; set; }
        string LibraryPath { get; set; }
        int CurrentTier {get; set;}
        string Tier1Path { get; set; }
        string Tier2Path { get; set; }
        string Tier3Path { get; set; }
        string SkipUpdate { get; set; }
        string ExportFileTypes { get; set; }

        /// <summary>
        /// In ConfigDatabaseRepo, a tier of zero or less and null or empty strings leave the
        /// matching setting unchanged.
        /// </summary>
        void UpdateConfiguration(int tier, string language, string repoPath, string comPort, string skipVersion, string exportFileTypes);
    }
}
