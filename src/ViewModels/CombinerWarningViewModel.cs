/*
 * Holds the title, the two messages and the per-file errors shown by the combiner warning window,
 * and can copy every error's details to the clipboard.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using PDFCombiner.Common;
using PDFCombiner.MVVM;

namespace PDFCombiner.ViewModels
{
    public class CombinerWarningViewModel : ViewModelBase
    {
        public CombinerWarningViewModel(string title, string messageUp, string messageDown, IEnumerable<IncorrectPdfFileException> listOfErrors)
        {
            MessageUp = messageUp;
            MessageDown = messageDown;
            Title = title;
            // Copied into a new list so the source is enumerated once; a null argument throws.
            ListOfErrors = new List<IncorrectPdfFileException>(listOfErrors);
        }

        public string MessageUp { get; }

        public string MessageDown { get; }

        public string Title { get; }

        public IList<IncorrectPdfFileException> ListOfErrors { get; }

        public void CopyMoreInformationToClipboard()
        {
            var builder = new StringBuilder();
            // Each error's text is followed by a blank line; with no errors the clipboard gets an
            // empty string.
            foreach (var error in ListOfErrors)
            {
                builder.AppendLine(error.ToString());
                builder.AppendLine();
            }

            Clipboard.SetDataObject(builder.ToString());
        }
    }
}
