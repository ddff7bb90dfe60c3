/*
 * Exception that records the path of the offending PDF file next to the usual message and inner
 * exception.
 */
using System;

namespace PDFCombiner.Common
{
    public class IncorrectPdfFileException : Exception
    {
        public IncorrectPdfFileException(string message, string pdfFilePath, Exception innerException = null)
            : base(message, innerException)
        {
            PdfFilePath = pdfFilePath;
        }

        public string PdfFilePath { get; }

        public override string ToString()
        {
            // The path goes on its own line ahead of the base text, which includes the message and
            // stack trace.
            return $"{PdfFilePath}{Environment.NewLine}{base.ToString()}";
        }
    }
}
