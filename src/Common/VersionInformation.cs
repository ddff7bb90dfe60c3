/*
 * Holds the result of an update check: the latest version and its URL, the check date, and the
 * date until which the full licence holds.
 */
using System;

namespace PDFCombiner.Common
{
    public struct VersionInformation
    {
        /// <summary>
        /// Copies all four values; the LatestVersion object is shared rather than cloned.
        /// </summary>
        public VersionInformation(VersionInformation versionInformation)
        {
            LastUpdateCheckDate = versionInformation.LastUpdateCheckDate;
            LatestVersion = versionInformation.LatestVersion;
            LatestVersionUrl = versionInformation.LatestVersionUrl;
            FullLicenceUntil = versionInformation.FullLicenceUntil;
        }

        public DateTime LastUpdateCheckDate { get; set; }
        public Version LatestVersion { get; set; }
        public string LatestVersionUrl { get; set; }
        public DateTime FullLicenceUntil { get; set; }

        public bool IsFull
        {
            // The comparison is inclusive and uses local time; an unset FullLicenceUntil, which is
            // DateTime.MinValue, gives false.
            get { return DateTime.Now <= FullLicenceUntil; }
        }

        public bool IsDefault
        {
            get
            {
                // True only when both dates are MinValue and the version and URL are null. This is
                // the value UpdateVersionInformation returns when the request fails.
                var defaultVersionInformation = new VersionInformation();
                return LastUpdateCheckDate == defaultVersionInformation.LastUpdateCheckDate
                       && ReferenceEquals(LatestVersion, defaultVersionInformation.LatestVersion)
                       && FullLicenceUntil == defaultVersionInformation.FullLicenceUntil
                       && LatestVersionUrl == defaultVersionInformation.LatestVersionUrl;
            }
        }

        public override string ToString()
        {
            // Requires LatestVersion to be set, because it is dereferenced directly.
            return $"{LastUpdateCheckDate} - {LatestVersion.Major}.{LatestVersion.Minor}";
        }
    }
}
