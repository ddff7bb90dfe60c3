/*
 * Opens the donation page with the machine id formatted into its address.
 */
using PDFCombiner.Common;
using PDFCombiner.MVVM;
using PDFCombiner.Resources;

namespace PDFCombiner.ViewModels
{
    public class PayPalDonateViewModel : ViewModelBase
    {
        public void MakeDonation()
        {
            try
            {
                // Set before the launch, so it stays set even when the launch fails.
                VersionManager.Instance.DonateInProgress = true;
                ProcessStarter.Start(string.Format(PDFCombiner.Resources.Resources.PayPalDonateViewModel_MakeDonation_UrlForDonation, MachineIdGenerator.Generate()));
            }
            catch
            {
            }
        }
    }
}
