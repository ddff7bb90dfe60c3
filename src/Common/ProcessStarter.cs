/*
 * Opens a file with the program the shell associates with it, because UseShellExecute sends the
 * path through the Windows shell.
 */
using System.Diagnostics;

namespace PDFCombiner.Common
{
    public static class ProcessStarter
    {
        public static void Start(string filePath)
        {
            var myProcess = new Process { StartInfo = new ProcessStartInfo(filePath) { UseShellExecute = true } };
            myProcess.Start();
        }
    }
}
