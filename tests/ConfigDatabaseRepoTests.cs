/*
 * Checks that UpdateConfiguration stores each setting it is given and builds the log folder and
 * the three tier folders under the report path. A second call with tier 0 and empty strings leaves
 * the earlier values in place.
 */
using RalviRen.Configuration.Models;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class ConfigDatabaseRepoTests
    {
        [Fact]
        public void UpdateConfigurationSavesEachSettingAndDerivesTheFoldersFromTheReportPath()
        {
            var repo = new ConfigDatabaseRepo();

            // Argument order, as the asserts below read it back: tier, language, report path, COM
            // port, version to skip, and export types separated by a bar.
            repo.UpdateConfiguration(2, "fr-FR", @"D:\Reports", "COM7", "2.1.0", "CSV|Docx");

            Assert.Equal(2, repo.CurrentTier);
            Assert.Equal("fr-FR", repo.Language);
            Assert.Equal("COM7", repo.ComPort);
            Assert.Equal("2.1.0", repo.SkipUpdate);
            Assert.Equal("CSV|Docx", repo.ExportFileTypes);
            // The report path gains a trailing backslash, and the derived folders are joined
            // straight onto it: D:\Reports becomes D:\Reports\ and then D:\Reports\Logs.
            Assert.Equal(@"D:\Reports\", repo.ReportPath);
            Assert.Equal(@"D:\Reports\Logs", repo.LogPath);
            Assert.Equal(@"D:\Reports\Bulk Process (Level 1)", repo.Tier1Path);
            Assert.Equal(@"D:\Reports\Diagnostic Files (Level 2)", repo.Tier2Path);
            Assert.Equal(@"D:\Reports\RalviRen Technical", repo.Tier3Path);

            // Empty values and tier 0 leave the saved settings as they are.
            repo.UpdateConfiguration(0, "", "", "", "", "");
            Assert.Equal(2, repo.CurrentTier);
            Assert.Equal("fr-FR", repo.Language);
            Assert.Equal(@"D:\Reports\", repo.ReportPath);
        }
    }
}
