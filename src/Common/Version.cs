/*
 * Holds a major.minor version, taken from the executing assembly for Current, and decides whether
 * a newer version exists.
 */
using System.Reflection;

namespace PDFCombiner.Common
{
    public class Version
    {
        public static Version Current => new Version()
        {
            Major = Assembly.GetExecutingAssembly().GetName().Version.Major,
            Minor = Assembly.GetExecutingAssembly().GetName().Version.Minor
        };

        public int Major { get; set; }

        public int Minor { get; set; }

        /// <summary>
        /// Compares the running assembly rather than this instance. Current 2.5 against 3.0 or 2.6
        /// gives true, while 2.5 against 2.5 gives false; build and revision numbers are ignored.
        /// </summary>
        public bool UpdateNeeded(Version latestVersion)
        {
            var currentVersion = Current;
            return (currentVersion.Major < latestVersion.Major) || (currentVersion.Major == latestVersion.Major && currentVersion.Minor < latestVersion.Minor);
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}";
        }
    }
}
