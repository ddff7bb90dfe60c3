/*
 * Main window listing the PDF files. Its code-behind forwards grid sorting, link clicks and the
 * remove, up and down buttons to the PdfFileViewModel in layoutGrid's DataContext, then refreshes
 * the grid. It also opens the About dialog, and for a full licence it puts the licence end date
 * into the title.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PDFCombiner.Views;
using System;
using System.Windows.Input;
using PDFCombiner.Common;
using System.Windows.Documents;
using PDFCombiner.Models;
using PDFCombiner.ViewModels;
using PDFCombiner.Resources;

namespace PDFCombiner.Views
{
    public partial class PdfListView : Window
    {
        public PdfListView()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Resources.Add("Locator", new Locators.ViewModelLocator());
            }
            InitializeComponent();

            // Reads version data loaded in Program.Main before the app runs.
            if (VersionManager.Instance.UpdateInformation.IsFull)
            {
                var date = VersionManager.Instance.UpdateInformation.FullLicenceUntil;
                Title = string.Format(PDFCombiner.Resources.Resources.ApplicationNameForSupporter, date);
            }
        }

        private void OnDataGridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var datagrid = sender as DataGrid;
            // Clears the selection when the element directly under the mouse is not a child of a
            // grid cell, such as empty space below the rows.
            if (!(((FrameworkElement)e.MouseDevice.DirectlyOver).Parent is DataGridCell) && datagrid != null)
            {
                datagrid.SelectedItems.Clear();
                datagrid.SelectedCells.Clear();
            }
        }

        private void OnSorting(object sender, DataGridSortingEventArgs e)
        {
            ((PdfFileViewModel)layoutGrid.DataContext).Sort(e.Column.Header.ToString());
            // Marking the event handled stops the grid's built-in sort, which leaves ordering to
            // the view model.
            e.Handled = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's DataContext is the row's item.
            var pdfFile = (IPdfFile)((Hyperlink)(e.OriginalSource)).DataContext;

            ((PdfFileViewModel)layoutGrid.DataContext).OpenPdfFile(pdfFile);
        }

        private void Btn_Remove_OnClick(object sender, RoutedEventArgs e)
        {
            ((PdfFileViewModel) layoutGrid.DataContext).RemoveFiles();
            // Refresh regenerates the grid's rows so removals and moves show up.
            dg_pdfFiles.Items.Refresh();
        }

        private void Btn_Down_OnClick(object sender, RoutedEventArgs e)
        {
            ((PdfFileViewModel)layoutGrid.DataContext).MoveDown();
            dg_pdfFiles.Items.Refresh();
        }

        private void Btn_Up_OnClick(object sender, RoutedEventArgs e)
        {
            ((PdfFileViewModel)layoutGrid.DataContext).MoveUp();
            dg_pdfFiles.Items.Refresh();
        }

        private void Btn_About_OnClick(object sender, RoutedEventArgs e)
        {
            new AboutWindowView { Owner = this }.ShowDialog();
        }
    }
}
