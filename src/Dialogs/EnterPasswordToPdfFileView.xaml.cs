/*
 * Dialog that asks for the password of one PDF file and exposes the entered text after the dialog
 * closes.
 */
using System.IO;
using System.Windows;

namespace PDFCombiner.Dialogs
{
    public partial class EnterPasswordToPdfFileView : Window
    {

        public EnterPasswordToPdfFileView(string fileName)
        {
            InitializeComponent();
            // FileInfo.Name drops the directory, so only the file name is shown.
            filenameTextBlock.Content = new FileInfo(fileName).Name;
        }

        public string Password
        {
            get { return passwordTextBox.Password; }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, and ShowDialog then returns true.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
