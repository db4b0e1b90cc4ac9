/*
 * Appends each message as a time-stamped line to the day's file in the folder that Path names.
 * Until Path is set, messages are not written anywhere, and a failed write never reaches the
 * caller.
 */
using System;
using System.IO;

namespace RalviRen.Services.Logger
{
    public class Logger : ILogger
    {
        private readonly object fileLock = new object();

        public string Path { get; set; } = "";

        public void Information(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            if (string.IsNullOrEmpty(Path)) return;
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(Path);
                    var now = DateTime.Now;
                    File.AppendAllText(System.IO.Path.Combine(Path, $"Log-{now:yyyy-MM-dd}.txt"),
                        $"{now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // Logging must not stop the program.
            }
        }
    }
}
