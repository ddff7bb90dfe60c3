/*
 * Window that shows a CombinerWarningViewModel handed in by its creator, and closes itself from
 * CloseClick.
 */
using System.Windows;
using PDFCombiner.ViewModels;

namespace PDFCombiner.Views
{
    /// <summary>
    /// Interaction logic for CombinerWarningView.xaml
    /// </summary>
    public partial class CombinerWarningWindow : Window
    {
        public CombinerWarningWindow(CombinerWarningViewModel combinerWarningViewModel)
        {
            InitializeComponent();

            // Set after InitializeComponent so the bindings pick up the view model.
            DataContext = combinerWarningViewModel;
        }

        void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
