/*
 * View model for the About window that exposes the app version and a machine id, with actions to
 * open the web page and copy the id.
 */
using System.Windows;
using PDFCombiner.Common;
using PDFCombiner.MVVM;
using PDFCombiner.Resources;

namespace PDFCombiner.ViewModels
{
    public class AboutWindowViewModel : ViewModelBase
    {
        public string Version => Common.Version.Current.ToString();

        public string ComputerId => MachineIdGenerator.Generate();

        public void OpenWebsite()
        {
            // Any failure to open the page is swallowed.
            try
            {
                ProcessStarter.Start(Resources.Resources.AboutWindowViewModel_OpenWebsite_ApplicationWebPage);
            }
            catch
            {
            }
        }

        public void CopyMachineId()
        {
            Clipboard.SetDataObject(MachineIdGenerator.Generate());
        }
    }
}
