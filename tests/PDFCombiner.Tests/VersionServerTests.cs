/*
 * Runs the update check and the error report against a local version server, and checks the
 * machine id shown in the About window. A version is offered only when the server reports one
 * higher than Version.Current. The update information that was fetched stays in place after the
 * server is gone, and it can be loaded back from storage.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using PDFCombiner.Common;
using PDFCombiner.Locators;
using Stubs;
using Xunit;
using Version = PDFCombiner.Common.Version;

namespace PDFCombiner.Tests
{
    /// <summary>
    /// Each test starts the version server's stand-in on the port that the Resources URLs name.
    /// </summary>
    public class VersionServerTests
    {
        /// <summary>
        /// The server announces this address as the download link, and the test compares the stored
        /// LatestVersionUrl with it.
        /// </summary>
        private const string DownloadUrl = "http://localhost:5738/download";

        /// <summary>
        /// The server runs only inside the using block, so the update runs while it is up.
        /// </summary>
        private static void UpdateAgainst(string latestVersion)
        {
            using (new VersionServer(latestVersion, DownloadUrl))
            {
                VersionManager.Instance.UpdateVersionInformation();
            }
        }

        [Fact]
        public void NewerVersionIsOfferedStoredAndKeptWhileTheServerIsDown()
        {
            // One major version above the current one, for example 3.0 when the current version is
            // 2.x.
            var newer = $"{Version.Current.Major + 1}.0";
            UpdateAgainst(newer);
            Assert.True(VersionManager.Instance.CheckIfNewVersionIsAvailable());

            // The server has been disposed by now, so this update fails. The assertions show that
            // the newer version fetched earlier is still stored.
            VersionManager.Instance.UpdateVersionInformation();
            VersionManager.Instance.LoadVersionInformation();

            var stored = VersionManager.Instance.UpdateInformation;
            Assert.Equal((newer, DownloadUrl, DateTime.Today), (stored.LatestVersion.ToString(), stored.LatestVersionUrl, stored.LastUpdateCheckDate));
            Assert.False(stored.IsFull);
            Assert.True(VersionManager.Instance.CheckIfNewVersionIsAvailable());
        }

        [Fact]
        public void CurrentVersionIsNotOffered()
        {
            UpdateAgainst(Version.Current.ToString());

            Assert.False(VersionManager.Instance.CheckIfNewVersionIsAvailable());
        }

        [Fact]
        public void ErrorReportReachesTheServerWithVersionMachineIdAndIsCritical()
        {
            // The report file may already hold earlier reports, so its length is taken here. Only
            // the text written after that point is parsed below.
            var reportsBefore = File.Exists(VersionServer.ReportFile) ? File.ReadAllText(VersionServer.ReportFile).Length : 0;
            using (new VersionServer("1.0", DownloadUrl))
            {
                Communication.LogError(new InvalidOperationException("broken"), true);
            }

            var report = JObject.Parse(File.ReadAllText(VersionServer.ReportFile).Substring(reportsBefore));
            Assert.Equal(Version.Current.ToString(), (string)report["version"]);
            Assert.Equal(MachineIdGenerator.Generate(), (string)report["machineId"]);
            Assert.True((bool)report["isCritical"]);
            Assert.Contains("broken", (string)report["exceptionProperties"]);
        }

        [Fact]
        public void MachineIdIsTheSame32HexDigitsEachTime()
        {
            var aboutWindowViewModel = new ViewModelLocator().AboutWindowViewModel;

            Assert.Matches("^[0-9A-F]{32}$", aboutWindowViewModel.ComputerId);
            // Reading the id twice must give the same value.
            Assert.Equal(aboutWindowViewModel.ComputerId, aboutWindowViewModel.ComputerId);
        }
    }
}
