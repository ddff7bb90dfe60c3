using PDFCombiner.ViewModels;

namespace PDFCombiner.Locators
{
    /// <summary>
    /// App.xaml's "Locator": each view binds its DataContext to one of these view models.
    /// </summary>
    public class ViewModelLocator
    {
        public PdfFileViewModel PdfFileViewModel { get; } = new PdfFileViewModel();

        public AboutWindowViewModel AboutWindowViewModel { get; } = new AboutWindowViewModel();

        public PayPalDonateViewModel PayPalDonateViewModel { get; } = new PayPalDonateViewModel();
    }
}
