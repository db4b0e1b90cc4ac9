/*
 * ILogger test double that keeps messages in memory. An error goes to both Errors and Lines, and
 * information to Lines only, so tests can count errors alone or read everything in order. Path is
 * only held; nothing is written to disk.
 */
using System.Collections.Generic;
using RalviRen.Services.Logger;

namespace DiagnosticSoftware.Tests
{
    /// <summary>
    /// Collects what the code under test logs.
    /// </summary>
    public class TestLog : ILogger
    {
        public string Path { get; set; } = "";
        public List<string> Errors { get; } = new List<string>();
        public List<string> Lines { get; } = new List<string>();

        public void Information(string message) => Lines.Add(message);

        public void Error(string message)
        {
            Errors.Add(message);
            Lines.Add(message);
        }
    }
}
