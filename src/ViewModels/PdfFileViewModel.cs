using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using PdfSharp.Pdf;
using PDFCombiner.Common;
using PDFCombiner.Dialogs;
using PDFCombiner.Models;
using PDFCombiner.MVVM;
using PDFCombiner.MVVM.Command;
using PDFCombiner.Views;

namespace PDFCombiner.ViewModels
{
    /// <summary>
    /// The main window's list of files: adding, ordering, removing, sorting, opening and combining
    /// them. The dialogs stay in the command handlers; the work they start runs without a screen.
    /// </summary>
    public class PdfFileViewModel : ViewModelBase
    {
        /// <summary>
        /// What the column with each header shows, and so sorts by.
        /// </summary>
        private static readonly Dictionary<string, Func<IPdfFile, object>> SortKeys = new Dictionary<string, Func<IPdfFile, object>>
        {
            { "File", pdfFile => pdfFile.FilePath },
            { "Pages", pdfFile => pdfFile.NumberOfPages },
            { "Size (KB)", pdfFile => pdfFile.FileSize },
            { "From", pdfFile => pdfFile.PageFrom },
            { "To", pdfFile => pdfFile.PageTo },
            { "Rotation", pdfFile => pdfFile.Rotation }
        };

        private string sortHeader;
        private bool sortAscending;
        private int progress;
        private string progressMessage;

        public PdfFileViewModel()
        {
            AddCommand = new RelayCommand(ChooseFilesToAdd);
            CombineCommand = new RelayCommand(ChooseOutputAndCombine);
        }

        public IPdfFilesCollectionManager PdfFiles { get; } = new PdfFilesCollectionManager();

        public RelayCommand AddCommand { get; }

        public RelayCommand CombineCommand { get; }

        public bool OpenCreatedDocument { get; set; }

        /// <summary>
        /// The percentage of the files combined so far.
        /// </summary>
        public int Progress
        {
            get => progress;
            private set => Set(ref progress, value);
        }

        public string ProgressMessage
        {
            get => progressMessage;
            private set => Set(ref progressMessage, value);
        }

        public void MoveUp()
        {
            PdfFiles.MoveSelected(Direction.Up);
        }

        public void MoveDown()
        {
            PdfFiles.MoveSelected(Direction.Down);
        }

        public void RemoveFiles()
        {
            PdfFiles.RemoveSelected();
        }

        /// <summary>
        /// Sorts ascending by the column with this header; the same header again reverses the order.
        /// </summary>
        public void Sort(string header)
        {
            sortAscending = header != sortHeader || !sortAscending;
            sortHeader = header;
            PdfFiles.OrderBy(SortKeys[header], sortAscending);
        }

        public void OpenPdfFile(IPdfFile pdfFile)
        {
            ProcessStarter.Start(pdfFile.FilePath);
        }

        /// <summary>
        /// Adds the files in the given order. A file already on the list, or whose password is not
        /// given, is skipped; the files that cannot be read are returned.
        /// </summary>
        public IList<IncorrectPdfFileException> AddFiles(IEnumerable<string> fileNames, Func<string, string> askForPassword)
        {
            var errors = new List<IncorrectPdfFileException>();
            foreach (var fileName in fileNames)
            {
                try
                {
                    if (!PdfFiles.IsFileOnList(fileName))
                    {
                        PdfFiles.Add(new PdfFile(fileName, askForPassword));
                    }
                }
                catch (IncorrectPdfFileException ex)
                {
                    errors.Add(ex);
                }
                catch (OperationCanceledException)
                {
                }
            }

            return errors;
        }

        /// <summary>
        /// Combines the pages PageFrom to PageTo of each listed file, in list order and turned by its
        /// Rotation, into outputPath, with Progress after each file. The files that fail are returned
        /// and the others are still combined.
        /// </summary>
        public IList<IncorrectPdfFileException> Combine(string outputPath)
        {
            var pdfFiles = PdfFiles.ToList();
            var errors = new List<IncorrectPdfFileException>();
            using (var output = new PdfDocument())
            {
                for (var index = 0; index < pdfFiles.Count; index++)
                {
                    var pdfFile = pdfFiles[index];
                    try
                    {
                        if (pdfFile.PageFrom < 1 || pdfFile.PageFrom > pdfFile.PageTo || pdfFile.PageTo > pdfFile.NumberOfPages)
                        {
                            throw new ArgumentOutOfRangeException(null, string.Format(Resources.Resources.PdfFileViewModel_Combine_PageRange, pdfFile.PageFrom, pdfFile.PageTo, pdfFile.NumberOfPages));
                        }

                        using (var input = PdfFile.Open(pdfFile))
                        {
                            for (var pageNumber = pdfFile.PageFrom; pageNumber <= pdfFile.PageTo; pageNumber++)
                            {
                                var page = output.AddPage(input.Pages[pageNumber - 1]);
                                page.Rotate = (page.Rotate + (int)pdfFile.Rotation) % 360;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new IncorrectPdfFileException(ex.Message, pdfFile.FilePath, ex));
                    }

                    Progress = (index + 1) * 100 / pdfFiles.Count;
                    ProgressMessage = string.Format(Resources.Resources.PdfFileViewModel_Combine_Progress, index + 1, pdfFiles.Count);
                }

                // PDFsharp saves no document without pages.
                if (output.PageCount > 0)
                {
                    output.Save(outputPath);
                }
            }

            return errors;
        }

        private void ChooseFilesToAdd()
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = Resources.Resources.PdfFileViewModel_FileDialog_Filter };
            if (dialog.ShowDialog(Application.Current.MainWindow) == true)
            {
                ShowErrors(Resources.Resources.PdfFileViewModel_AddFiles_MessageUp, AddFiles(dialog.FileNames, AskForPassword));
            }
        }

        private static string AskForPassword(string fileName)
        {
            var dialog = new EnterPasswordToPdfFileView(fileName) { Owner = Application.Current.MainWindow };
            return dialog.ShowDialog() == true ? dialog.Password : null;
        }

        /// <summary>
        /// Combines off the UI thread; the bindings carry Progress to the window meanwhile.
        /// </summary>
        private async void ChooseOutputAndCombine()
        {
            var dialog = new SaveFileDialog { Filter = Resources.Resources.PdfFileViewModel_FileDialog_Filter };
            if (dialog.ShowDialog(Application.Current.MainWindow) == true)
            {
                var outputPath = dialog.FileName;
                var errors = await Task.Run(() => Combine(outputPath));
                ShowErrors(Resources.Resources.PdfFileViewModel_Combine_MessageUp, errors);
                if (OpenCreatedDocument && File.Exists(outputPath))
                {
                    ProcessStarter.Start(outputPath);
                }
            }
        }

        private static void ShowErrors(string messageUp, IList<IncorrectPdfFileException> errors)
        {
            if (errors.Count > 0)
            {
                var viewModel = new CombinerWarningViewModel(Resources.Resources.PdfFileViewModel_ShowErrors_Title, messageUp, Resources.Resources.PdfFileViewModel_ShowErrors_MessageDown, errors);
                new CombinerWarningWindow(viewModel) { Owner = Application.Current.MainWindow }.ShowDialog();
            }
        }
    }
}
