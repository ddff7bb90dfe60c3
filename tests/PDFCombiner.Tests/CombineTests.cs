/*
 * Checks that combining copies each listed file's chosen page range, in list order and with its
 * chosen rotation, into one output file. Each test page is made with the width given to
 * pdfs.Create, so a page's width tells which source page it came from. Files that cannot be
 * combined are returned as errors, and the rest are still written.
 */
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PDFCombiner.Locators;
using PDFCombiner.Models;
using Xunit;

namespace PDFCombiner.Tests
{
    public class CombineTests
    {
        private readonly TestPdfs pdfs = new TestPdfs();

        /// <summary>
        /// Opens the output in Import mode and copies its pages into an array before the document
        /// is disposed, so the tests can read widths and rotations.
        /// </summary>
        private static PdfPage[] Pages(string path)
        {
            using (var document = PdfReader.Open(path, PdfDocumentOpenMode.Import))
            {
                return document.Pages.Cast<PdfPage>().ToArray();
            }
        }

        [Fact]
        public void CombinesEachFilesRangeInListOrderWithItsRotation()
        {
            var viewModel = new ViewModelLocator().PdfFileViewModel;
            viewModel.AddFiles(new[]
            {
                pdfs.Create("protected.pdf", new[] { 101, 102 }, "secret"),
                pdfs.Create("ranged.pdf", new[] { 201, 202, 203, 204 }),
                pdfs.Create("rotated.pdf", new[] { 301 }, rotate: 180)
            }, fileName => "secret");
            // The second file has four pages; the range 2 to 3 keeps only the pages of width 202
            // and 203.
            var ranged = viewModel.PdfFiles.ElementAt(1);
            ranged.PageFrom = 2;
            ranged.PageTo = 3;
            // The third page already has Rotate 180, so adding 90 degrees gives the 270 asserted
            // below.
            viewModel.PdfFiles.ElementAt(2).Rotation = Rotation.Clockwise90Degrees;
            var output = Path.Combine(pdfs.Folder, "combined.pdf");

            Assert.Empty(viewModel.Combine(output));

            var pages = Pages(output);
            Assert.Equal(new[] { 101, 102, 202, 203, 301 }, pages.Select(page => (int)page.MediaBox.Width));
            Assert.Equal(new[] { 0, 0, 0, 0, 270 }, pages.Select(page => page.Rotate));
            Assert.Equal(100, viewModel.Progress);
        }

        [Fact]
        public void FileWithARangeOutsideItsPagesIsReportedAndTheOthersCombined()
        {
            var viewModel = new ViewModelLocator().PdfFileViewModel;
            var outside = pdfs.Create("outside.pdf", new[] { 101, 102 });
            viewModel.AddFiles(new[] { outside, pdfs.Create("fine.pdf", new[] { 201 }) }, fileName => null);
            // The first file has only two pages, so a range ending at page 3 falls outside it.
            viewModel.PdfFiles.First().PageTo = 3;
            var output = Path.Combine(pdfs.Folder, "combined.pdf");

            var error = Assert.Single(viewModel.Combine(output));

            Assert.Equal(outside, error.PdfFilePath);
            // Only the page of width 201 is written, so the failing file adds nothing to the
            // output.
            Assert.Equal(new[] { 201 }, Pages(output).Select(page => (int)page.MediaBox.Width));
        }
    }
}
