using System;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PDFCombiner.Common;
using PDFCombiner.MVVM;

namespace PDFCombiner.Models
{
    /// <summary>
    /// A PDF file on the list, read through PDFsharp. Its page range starts as the whole file.
    /// </summary>
    public class PdfFile : ViewModelBase, IPdfFile
    {
        private int pageFrom;
        private int pageTo;
        private Rotation rotation;
        private bool isSelected;

        /// <summary>
        /// askForPassword is called with the path only when the file has a user password; its answer
        /// is kept as Password, and null cancels with OperationCanceledException. A file that cannot
        /// be read, or a wrong password, gives an IncorrectPdfFileException with its path.
        /// </summary>
        public PdfFile(string filePath, Func<string, string> askForPassword)
        {
            FilePath = filePath;
            try
            {
                // A file with a user password opens as null here, and again with the password asked for.
                var document = PdfReader.Open(filePath, PdfDocumentOpenMode.Import, args => args.Abort = true);
                if (document == null)
                {
                    Password = (askForPassword(filePath) ?? throw new OperationCanceledException()).ToBytes();
                    document = Open(this);
                }

                using (document)
                {
                    NumberOfPages = document.PageCount;
                }
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                throw new IncorrectPdfFileException(ex.Message, filePath, ex);
            }

            var fileInfo = new FileInfo(filePath);
            FileName = fileInfo.Name;
            FileDirectory = fileInfo.DirectoryName;
            // In kilobytes.
            FileSize = fileInfo.Length / 1024.0;
            pageFrom = 1;
            pageTo = NumberOfPages;
        }

        public string FilePath { get; }

        public string FileName { get; }

        public string FileDirectory { get; }

        public int NumberOfPages { get; }

        public double FileSize { get; }

        public byte[] Password { get; private set; }

        public int PageFrom
        {
            get => pageFrom;
            set => Set(ref pageFrom, value);
        }

        public int PageTo
        {
            get => pageTo;
            set => Set(ref pageTo, value);
        }

        public Rotation Rotation
        {
            get => rotation;
            set => Set(ref rotation, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }

        /// <summary>
        /// Opens any listed file for importing its pages, with its Password when it asks for one.
        /// </summary>
        public static PdfDocument Open(IPdfFile pdfFile)
        {
            var password = pdfFile.Password == null ? null : Encoding.UTF8.GetString(pdfFile.Password);
            return PdfReader.Open(pdfFile.FilePath, password, PdfDocumentOpenMode.Import);
        }
    }
}
