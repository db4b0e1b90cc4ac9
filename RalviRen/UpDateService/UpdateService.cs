using RalviRen.Configuration.Properties;
using RalviRen.Services.Logger;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;

namespace RalviRen.UpDateService
{
    /// <summary>
    /// Checks the update bucket for a newer version of the program and installs it.
    /// The bucket (the UpdateBucket setting, empty: no check) holds version.txt (line 1: the newest
    /// version, line 2: the oldest version still allowed) and the installer beside it.
    /// </summary>
    public class UpdateService : IDisposable
    {
        public const string Installer = "DiagnosticSoftwareSetup.exe";

        private readonly ILogger log;
        private readonly WebClient client = new WebClient();
        private readonly string bucket;
        private readonly Version running;
        private Version newest;
        private Version oldest;

        public UpdateService(ILogger logref)
            : this(logref, Settings.Default.UpdateBucket,
                   (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version)
        {
        }

        /// <summary>
        /// Reads version.txt from the bucket once; a bucket that cannot be read is logged and
        /// counts as no update and version OK.
        /// </summary>
        public UpdateService(ILogger logref, string bucketref, Version runningref)
        {
            log = logref;
            bucket = bucketref;
            running = runningref;
            if (string.IsNullOrEmpty(bucket))
                return;
            try
            {
                var lines = client.DownloadString(Url("version.txt")).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                oldest = new Version(lines[1].Trim());
                newest = new Version(lines[0].Trim());
                log.Information(string.Format("update bucket: newest {0}, oldest allowed {1}, running {2}", newest, oldest, running));
            }
            catch (Exception ex)
            {
                log.Error("update check failed: " + ex.Message);
            }
        }

        private string Url(string name)
        {
            return bucket.TrimEnd('/') + "/" + name;
        }

        public bool CheckS3BucketForUpdate()
        {
            return newest != null && newest > running;
        }

        public Version GetLatestDownloadableVersion()
        {
            return newest ?? new Version();
        }

        public bool isVersionOK()
        {
            return oldest == null || running >= oldest;
        }

        /// <summary>
        /// Downloads the installer into the temp folder and starts it.
        /// </summary>
        public void RunUpdate()
        {
            try
            {
                var file = Path.Combine(Path.GetTempPath(), Installer);
                client.DownloadFile(Url(Installer), file);
                Process.Start(file);
            }
            catch (Exception ex)
            {
                log.Error("update failed: " + ex.Message);
            }
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
