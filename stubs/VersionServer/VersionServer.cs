// Stand-in for the program's version server, which can't be had: a console program that listens
// on http://localhost:5738/, the address the program's Resources name.
//   /version  answers the JSON of VersionInformation: today's check date and the latest version and
//             its download URL from the start arguments. It stands in for the licence part of that
//             answer too and always refuses: FullLicenceUntil is never set.
//   /log      takes each posted error report, prints it and appends it to ErrorReports.log beside
//             this program.
//   /donate   and any other address answer a short plain page; no payment is taken.
// Start: VersionServer.exe LATEST_VERSION LATEST_VERSION_URL (mono VersionServer.exe … on Linux).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Stubs
{
    public class VersionServer : IDisposable
    {
        public const string Address = "http://localhost:5738/";

        private readonly HttpListener listener = new HttpListener();
        private readonly int latestMajor;
        private readonly int latestMinor;
        private readonly string latestVersionUrl;

        /// <summary>
        /// Starts listening; latestVersion is "major.minor".
        /// </summary>
        public VersionServer(string latestVersion, string latestVersionUrl)
        {
            var version = System.Version.Parse(latestVersion);
            latestMajor = version.Major;
            latestMinor = version.Minor;
            this.latestVersionUrl = latestVersionUrl;
            listener.Prefixes.Add(Address);
            listener.Start();
            Task.Run(Listen);
        }

        public static string ReportFile => Path.Combine(Path.GetDirectoryName(typeof(VersionServer).Assembly.Location), "ErrorReports.log");

        public static void Main(string[] args)
        {
            using (new VersionServer(args[0], args[1]))
            {
                Console.WriteLine($"Listening on {Address}; Enter stops.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                using (var response = context.Response)
                {
                    var body = Encoding.UTF8.GetBytes(Answer(context.Request));
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            switch (request.Url.AbsolutePath)
            {
                case "/version":
                    return JsonConvert.SerializeObject(new
                    {
                        LastUpdateCheckDate = DateTime.Today,
                        LatestVersion = new { Major = latestMajor, Minor = latestMinor },
                        LatestVersionUrl = latestVersionUrl
                    });
                case "/log":
                    string report;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        report = reader.ReadToEnd();
                    }

                    Console.WriteLine(report);
                    File.AppendAllText(ReportFile, report + Environment.NewLine);
                    return string.Empty;
                case "/donate":
                    return "<html><body>Donations are not taken here.</body></html>";
                default:
                    return "<html><body>PDF Combiner</body></html>";
            }
        }
    }
}
