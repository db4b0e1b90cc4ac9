/*
 * Checks UpdateService against a local folder standing in for the update bucket, reached through a
 * file URI. It compares the two versions in version.txt with the running version, and shows that a
 * missing or unreachable bucket neither throws nor reports an update.
 */
using System;
using System.IO;
using RalviRen.UpDateService;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class UpdateServiceTests
    {
        /// <summary>
        /// Returns a unique path but does not create the folder.
        /// </summary>
        private static string Folder()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }

        // The running version is 2.0.0; version.txt holds the newest and the oldest allowed version.
        [Theory]
        [InlineData("2.1.0", "2.0.0", true, true)]
        [InlineData("2.0.0", "1.0.0", false, true)]
        [InlineData("3.0.0", "2.0.1", true, false)]
        public void TheBucketsVersionsAreComparedWithTheRunningOne(string newest, string oldest, bool update, bool ok)
        {
            var bucket = Folder();
            Directory.CreateDirectory(bucket);
            // First line is the newest version, second the oldest allowed one.
            File.WriteAllText(Path.Combine(bucket, "version.txt"), newest + "\r\n" + oldest + "\r\n");

            // Case by case against 2.0.0: 2.1.0 is newer, so an update is offered; 1.0.0 is the
            // newest and is not newer; an oldest allowed version of 2.0.1 is above 2.0.0, so
            // isVersionOK is false.
            using (var service = new UpdateService(new TestLog(), new Uri(bucket).AbsoluteUri, new Version(2, 0, 0)))
            {
                Assert.Equal(update, service.CheckS3BucketForUpdate());
                Assert.Equal(newest, service.GetLatestDownloadableVersion().ToString());
                Assert.Equal(ok, service.isVersionOK());
            }
            Directory.Delete(bucket, true);
        }

        [Fact]
        public void NoBucketOrAnUnreachableOneMeansNoUpdateAndVersionOK()
        {
            var log = new TestLog();
            using (var service = new UpdateService(log, "", new Version(1, 0)))
            {
                Assert.False(service.CheckS3BucketForUpdate());
                Assert.True(service.isVersionOK());
            }
            // An empty bucket address is not treated as an error.
            Assert.Empty(log.Errors);

            using (var service = new UpdateService(log, new Uri(Folder()).AbsoluteUri, new Version(1, 0)))
            {
                Assert.False(service.CheckS3BucketForUpdate());
                Assert.True(service.isVersionOK());
                // Nor does a missing installer throw: the failed download is logged.
                service.RunUpdate();
            }
            // None were logged by the first service, so both come from the missing folder, one of
            // them the failed download.
            Assert.Equal(2, log.Errors.Count);
        }
    }
}
