/*
 * Entry point that shows a splash screen, loads version information, checks for a newer version on
 * a background thread and then runs the WPF app with PdfListView as its start window. Before
 * creating App it hooks AssemblyResolve, so assemblies listed in embeddedDlls are loaded from
 * resources inside the executable when normal probing cannot find them. Unhandled exceptions
 * anywhere in the domain go to Communication.LogError.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using PDFCombiner.Common;

namespace PDFCombiner
{
    public class Program : Application
    {

        /// <summary>
        /// Keys are either a bare name or Name-Version. A versioned key matches only a request for
        /// exactly that version, while a bare key matches any version.
        /// </summary>
        private static Dictionary<string, string> embeddedDlls = new Dictionary<string, string>
        {
            { "Microsoft.Expression.Interactions", "PDFCombiner.Resources.Microsoft.Expression.Interactions.dll" },
            { "System.Windows.Interactivity", "PDFCombiner.Resources.System.Windows.Interactivity.dll" },
            { "itext.barcodes-7.1.13.0", "PDFCombiner.Resources.itext.barcodes-7.1.13.dll" },
            { "itext.forms-7.1.13.0", "PDFCombiner.Resources.itext.forms-7.1.13.dll" },
            { "itext.io-7.1.13.0", "PDFCombiner.Resources.itext.io-7.1.13.dll" },
            { "itext.kernel-7.1.13.0", "PDFCombiner.Resources.itext.kernel-7.1.13.dll" },
            { "itext.layout-7.1.13.0", "PDFCombiner.Resources.itext.layout-7.1.13.dll" },
            { "itext.pdfa-7.1.13.0", "PDFCombiner.Resources.itext.pdfa-7.1.13.dll" },
            { "itext.sign-7.1.13.0", "PDFCombiner.Resources.itext.sign-7.1.13.dll" },
            { "itext.styledxmlparser-7.1.13.0", "PDFCombiner.Resources.itext.styledxmlparser-7.1.13.dll" },
            { "itext.svg-7.1.13.0", "PDFCombiner.Resources.itext.svg-7.1.13.dll" },
            { "Common.Logging-3.4.1.0", "PDFCombiner.Resources.Common.Logging-3.4.1.dll" },
            { "Common.Logging.Core-3.4.1.0", "PDFCombiner.Resources.Common.Logging.Core-3.4.1.dll" },
            { "BouncyCastle.Crypto-1.8.5.0", "PDFCombiner.Resources.BouncyCastle.Crypto-1.8.5.dll" },
            { "Newtonsoft.Json-12.0.0.0", "PDFCombiner.Resources.Newtonsoft.Json-12.0.3.dll" },
            { "System.Net.Http-4.3.4.0", "PDFCombiner.Resources.System.Net.Http-4.3.4.dll" }
        };

        public void InitializeComponent()
        {
            StartupUri = new Uri("Views\\PdfListView.xaml", UriKind.Relative);
        }

        [STAThread]
        public static void Main()
        {
            // Hooked first so that failures in the rest of startup, including the update thread,
            // get logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            var splashScreen = new SplashScreen("SplashScreen.png");
            // Closes itself once the application has loaded, and stays topmost until then.
            splashScreen.Show(true, true);

            // Blocks startup for half a second so the splash stays up at least that long.
            Thread.Sleep(500);

            // Loaded synchronously because PdfListView's constructor reads UpdateInformation.
            VersionManager.Instance.LoadVersionInformation();
            var thread = new Thread(() =>
            {
                VersionManager.Instance.UpdateVersionInformation();

                if (VersionManager.Instance.CheckIfNewVersionIsAvailable())
                {
                    var versionInformation = VersionManager.Instance.UpdateInformation;

                    // The first resource string is the box text and the caption shows the new
                    // major and minor version. Yes is the default button, and only Yes opens the
                    // download link.
                    if (MessageBox.Show(PDFCombiner.Resources.Resources.Program_Main_DoYouWantToDownloadNewVersionOfPdfCombiner,
                            string.Format(PDFCombiner.Resources.Resources.Program_Main_NewPDFCombinerVersion,
                                versionInformation.LatestVersion.Major,
                                versionInformation.LatestVersion.Minor), MessageBoxButton.YesNo,
                            MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        ProcessStarter.Start(versionInformation.LatestVersionUrl);
                    }
                }
            });
            // A background thread ends with the app, taking an open update dialog with it.
            thread.IsBackground = true;
            thread.Start();

            // Registered before App is created so that assemblies requested while building and
            // running the app can come from the embedded table.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            //Get the Name of the AssemblyFile
            var assemblyName = new AssemblyName(args.Name);
                
            if (embeddedDlls.ContainsKey(assemblyName.Name) || embeddedDlls.ContainsKey(assemblyName.Name + "-" + assemblyName.Version?.ToString()) )
            {
                var resourceName = embeddedDlls.ContainsKey(assemblyName.Name + "-" + assemblyName.Version?.ToString()) ? embeddedDlls[assemblyName.Name + "-" + assemblyName.Version?.ToString()] : embeddedDlls[assemblyName.Name];
                using var stream = thisAssembly.GetManifestResourceStream(resourceName);

                if (stream == null) return null;
                // The whole resource goes into one buffer and is loaded from bytes, so the loaded
                // assembly has no file location.
                var block = new byte[stream.Length];
                stream.Read(block, 0, block.Length);
                return Assembly.Load(block);
            }

            return null; //Not found, maybe another handler will find it
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception) e.ExceptionObject;
            Communication.LogError(exception.InnerException ?? exception, true);
        }
    }
}
