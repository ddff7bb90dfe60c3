using System;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PDFCombiner.Tests
{
    /// <summary>
    /// Writes PDFs for one test into a folder of its own.
    /// </summary>
    internal class TestPdfs
    {
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PDFCombiner.Tests", Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Each page has the given width in points, so that a test can tell the pages apart.
        /// </summary>
        public string Create(string name, int[] pageWidths, string userPassword = null, int rotate = 0)
        {
            using (var document = new PdfDocument())
            {
                foreach (var width in pageWidths)
                {
                    var page = document.AddPage();
                    page.Width = XUnit.FromPoint(width);
                    page.Rotate = rotate;
                }

                if (userPassword != null)
                {
                    document.SecuritySettings.UserPassword = userPassword;
                }

                var path = Path.Combine(Folder, name);
                document.Save(path);
                return path;
            }
        }
    }
}
