/*
 * Progress panel whose constructor, only when hosted by the designer, adds a ViewModelLocator
 * resource keyed Locator ahead of InitializeComponent so its XAML can find that key.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace PDFCombiner.Views
{
    /// <summary>
    /// Interaction logic for ProgressReporterView.xaml
    /// </summary>
    public partial class ProgressReporterView : UserControl
    {
        public ProgressReporterView()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Resources.Add("Locator", new Locators.ViewModelLocator());
            }
            InitializeComponent();
        }
    }
}
