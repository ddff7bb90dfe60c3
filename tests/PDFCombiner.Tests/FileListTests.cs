/*
 * Drives the file list of the view model through adding, selecting, moving, removing and sorting,
 * and checks the order of names after each step. xUnit builds a new instance of the class for
 * every test, so each test gets its own field values and its own test PDFs. Selection is set by
 * position through IsSelected, and MoveUp, MoveDown and RemoveFiles act on whatever is selected at
 * that moment. Opening a protected file and reporting unreadable ones is checked both through the
 * list and directly on PdfFile.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PDFCombiner.Common;
using PDFCombiner.Locators;
using PDFCombiner.Models;
using PDFCombiner.ViewModels;
using Xunit;

namespace PDFCombiner.Tests
{
    public class FileListTests
    {
        private readonly PdfFileViewModel viewModel = new ViewModelLocator().PdfFileViewModel;
        private readonly TestPdfs pdfs = new TestPdfs();

        /// <summary>
        /// Makes every page 100 wide, gives a null password for every file, and fails at once if
        /// any file is not added.
        /// </summary>
        private void Add(params (string Name, int Pages)[] files)
        {
            var errors = viewModel.AddFiles(files.Select(file => pdfs.Create(file.Name, Enumerable.Repeat(100, file.Pages).ToArray())), fileName => null);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Positions are those of the current order, so calling this after a move selects different
        /// files.
        /// </summary>
        private void Select(params int[] indexes)
        {
            foreach (var index in indexes)
            {
                viewModel.PdfFiles.ElementAt(index).IsSelected = true;
            }
        }

        private List<string> Names() => viewModel.PdfFiles.Select(pdfFile => pdfFile.FileName).ToList();

        [Fact]
        public void UpAndDownMoveEachSelectedFileOnePlace()
        {
            Add(("a.pdf", 1), ("b.pdf", 1), ("c.pdf", 1), ("d.pdf", 1));
            Select(1, 3);

            // Each selected file swaps with the one above it: from a, b, c, d with b and d
            // selected, this gives b, a, d, c.
            viewModel.MoveUp();
            Assert.Equal(new[] { "b.pdf", "a.pdf", "d.pdf", "c.pdf" }, Names());

            viewModel.MoveDown();
            // The first MoveDown gives a, b, c, d. The second moves b below c, while d is already
            // last and stays there, which gives a, c, b, d.
            viewModel.MoveDown();
            Assert.Equal(new[] { "a.pdf", "c.pdf", "b.pdf", "d.pdf" }, Names());
        }

        [Fact]
        public void UpAndDownOnAnEmptyListChangeNothing()
        {
            viewModel.MoveUp();
            viewModel.MoveDown();

            Assert.Empty(viewModel.PdfFiles);
        }

        [Fact]
        public void RemoveTakesOnlyTheSelectedFiles()
        {
            Add(("a.pdf", 1), ("b.pdf", 1), ("c.pdf", 1));
            Select(0, 2);

            viewModel.RemoveFiles();

            Assert.Equal(new[] { "b.pdf" }, Names());
        }

        [Fact]
        public void SortByAHeaderAscendsAndTheSameHeaderAgainReverses()
        {
            Add(("c.pdf", 2), ("a.pdf", 3), ("b.pdf", 1));

            viewModel.Sort("File");
            Assert.Equal(new[] { "a.pdf", "b.pdf", "c.pdf" }, Names());
            viewModel.Sort("File");
            Assert.Equal(new[] { "c.pdf", "b.pdf", "a.pdf" }, Names());
            // A different header starts ascending again, so the page counts 1, 2 and 3 give b, c,
            // a.
            viewModel.Sort("Pages");
            Assert.Equal(new[] { "b.pdf", "c.pdf", "a.pdf" }, Names());
        }

        [Fact]
        public void AddListsReadableFilesOnceInOrderAndReportsTheOthers()
        {
            var first = pdfs.Create("first.pdf", new[] { 100 });
            var second = pdfs.Create("second.pdf", new[] { 100, 100 });
            var notPdf = Path.Combine(pdfs.Folder, "notes.pdf");
            File.WriteAllText(notPdf, "not a PDF");

            // The first path is given twice but listed once. The text file is skipped and
            // reported, and the others keep their given order.
            var errors = viewModel.AddFiles(new[] { first, notPdf, second, first }, fileName => null);

            Assert.Equal(new[] { first, second }, viewModel.PdfFiles.Select(pdfFile => pdfFile.FilePath));
            Assert.Equal(notPdf, Assert.Single(errors).PdfFilePath);
        }

        [Fact]
        public void PdfFileOpensWithTheRightPasswordOnlyAndStartsWithAllItsPages()
        {
            var path = pdfs.Create("protected.pdf", new[] { 100, 100, 100 }, "secret");

            var pdfFile = new PdfFile(path, fileName => "secret");
            // A newly opened file's range covers all its pages, from 1 to NumberOfPages, with no
            // rotation.
            Assert.Equal((3, 1, 3, Rotation.None), (pdfFile.NumberOfPages, pdfFile.PageFrom, pdfFile.PageTo, pdfFile.Rotation));

            // The exception carries the path of the file that could not be opened.
            var error = Assert.Throws<IncorrectPdfFileException>(() => new PdfFile(path, fileName => "wrong"));
            Assert.Equal(path, error.PdfFilePath);
        }
    }
}
