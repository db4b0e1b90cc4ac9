/*
 * Checks that Logger writes nothing until Path is set. After that, each message is appended to a
 * dated file in that folder with its level before the text.
 */
using System;
using System.IO;
using RalviRen.Services.Logger;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void WritesInformationAndErrorLinesIntoTheDaysFileUnderPath()
        {
            var folder = Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid().ToString("N"));
            var log = new Logger();
            // Logged before Path is set; the file below holds two lines, so this message is not
            // written to it.
            log.Information("before the path is set");
            log.Path = folder;

            log.Information("started");
            log.Error("port failed");

            // The folder did not exist before, so the logger creates it; the day's date as
            // yyyy-MM-dd appears in the file name.
            var file = Assert.Single(Directory.GetFiles(folder));
            Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), Path.GetFileName(file));
            var lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.Contains("INFO started", lines[0]);
            Assert.Contains("ERROR port failed", lines[1]);
        }
    }
}
