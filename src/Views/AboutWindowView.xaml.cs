/*
 * About window that, only in the designer, registers a ViewModelLocator as the Locator resource
 * before its XAML loads.
 */
using System.ComponentModel;
using System.Windows;

namespace PDFCombiner.Views
{
    public partial class AboutWindowView : Window
    {
        public AboutWindowView()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Resources.Add("Locator", new Locators.ViewModelLocator());           
            }
            InitializeComponent();
        }

    }
}
