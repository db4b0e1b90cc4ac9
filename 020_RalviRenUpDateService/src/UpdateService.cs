using RalviRen.Services.Logger;
using System;

namespace RalviRen.UpDateService
{
    /// <summary>
    /// Checks the update bucket for a newer version of the program and installs it.
    /// </summary>
    public class UpdateService : IDisposable
    {
        private readonly ILogger log;

        public UpdateService(ILogger logref)
        {
            log = logref;
        }

        public bool CheckS3BucketForUpdate()
        {
            return false;
        }

        public Version GetLatestDownloadableVersion()
        {
            return new Version();
        }

        public bool isVersionOK()
        {
            return true;
        }

        public void RunUpdate()
        {
        }

        public void Dispose()
        {
        }
    }
}
