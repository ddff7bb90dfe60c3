/*
 * Donation panel that adds a ViewModelLocator under the Locator key before InitializeComponent,
 * only in design mode, so XAML lookups of that key resolve in the designer.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace PDFCombiner.Views
{
    /// <summary>
    /// Interaction logic for PayPalDonateView.xaml
    /// </summary>
    public partial class PayPalDonateView : UserControl
    {
        public PayPalDonateView()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Resources.Add("Locator", new Locators.ViewModelLocator());
            }
            InitializeComponent();
        }
    }
}
