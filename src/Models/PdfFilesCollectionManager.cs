/*
 * Observable list of PDF files with selection-aware operations: moving selected items up or down,
 * sorting, and removing the selection. Each item added through Add gets a PropertyChanged handler,
 * so an IsSelected change raises a change notification for SelectedPdfFiles. Reordering builds a
 * new sequence, and Reload clears the collection and re-adds the items. Bindings therefore see one
 * reset followed by one add per item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PDFCombiner.Models
{
    public class PdfFilesCollectionManager : System.Collections.ObjectModel.ObservableCollection<IPdfFile>, IPdfFilesCollectionManager
    {
        /// <summary>
        /// Builds a new list in collection order on every access.
        /// </summary>
        public IList<IPdfFile> SelectedPdfFiles => this.Where(x => x.IsSelected).ToList();

        public void MoveSelected(Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    Reload(CreateNewListWithSelectedItemsMovedUp(this.ToList()));
                    return;
                case Direction.Down:
                    // Moving down reuses the move-up logic on the reversed list and then reverses
                    // the result. For example, [A, B*, C] becomes [C, B*, A], then [B*, C, A], and
                    // finally [A, C, B*].
                    Reload(CreateNewListWithSelectedItemsMovedUp(this.ToList().AsEnumerable().Reverse().ToList()).Reverse());
                    return;
            }
        }

        /// <summary>
        /// The new keyword hides the base Add, so only calls made through this type subscribe the
        /// handler. Items added through an ObservableCollection or IList reference are not tracked.
        /// </summary>
        public new void Add(IPdfFile pdfFile)
        {
            base.Add(pdfFile);
            pdfFile.PropertyChanged += ReactOnPdfFileIsSelectedChange;
        }

        public void OrderBy(Func<IPdfFile, object> sortFunction, bool ascending)
        {
            // Enumerable.OrderBy is stable, so items with equal keys keep their relative order.
            Reload(ascending ? this.OrderBy(sortFunction).ToList() : this.OrderByDescending(sortFunction).ToList());
        }

        public void RemoveSelected()
        {
            var selectedFilesCache = SelectedPdfFiles;
            if (selectedFilesCache.Count > 0)
            {
                for (var index = selectedFilesCache.Count - 1; index >= 0; index--)
                {
                    Remove(selectedFilesCache[index]);
                    selectedFilesCache[index].PropertyChanged -= ReactOnPdfFileIsSelectedChange;
                }
            }
        }

        public bool IsFileOnList(string fileName)
        {
            // Compares paths case-insensitively and visits every item even after a match.
            return this.Aggregate(false, (current, pdfFile) => current | pdfFile.FilePath.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
        }

        private void Reload(IEnumerable<IPdfFile> pdfFiles)
        {
            // Add subscribes again, so the handlers of the cleared items are removed first.
            foreach (var pdfFile in this)
            {
                pdfFile.PropertyChanged -= ReactOnPdfFileIsSelectedChange;
            }
            Clear();
            foreach (var pdfFile in pdfFiles)
            {
                Add(pdfFile);
            }
        }

        private IEnumerable<IPdfFile> CreateNewListWithSelectedItemsMovedUp(IList<IPdfFile> listToReorder)
        {
            // Each selected item that directly follows an unselected one swaps with it, while a
            // selected item at the top stays. For example, [A, B*, C*] gives [B*, A, ...], and the
            // recursion on [A, C*] gives [C*, A], for a result of [B*, C*, A].
            if (listToReorder.Count <= 1)
            {
                return new List<IPdfFile>(listToReorder);
            }

            // The first item is kept in place when it is selected, since it cannot move higher, or
            // when neither of the first two items is selected.
            if (listToReorder[0].IsSelected || (!listToReorder[0].IsSelected && !listToReorder[1].IsSelected))
            {
                var resultList = new List<IPdfFile>() { listToReorder[0] };
                resultList.AddRange(CreateNewListWithSelectedItemsMovedUp(listToReorder.Skip(1).ToList()));
                return resultList;
            }

            var reorderedPdfFiles = new List<IPdfFile>() { listToReorder[1] };
            // The displaced unselected item leads the rest of the list, so the recursion lets it
            // sink past a whole block of selected items.
            var rest = new List<IPdfFile>() { listToReorder[0] };
            if (listToReorder.Count > 2)
            {
                rest.AddRange(listToReorder.Skip(2).ToList());
            }
            reorderedPdfFiles.AddRange(CreateNewListWithSelectedItemsMovedUp(rest));
            return reorderedPdfFiles;
        }

        private void ReactOnPdfFileIsSelectedChange(object sender, PropertyChangedEventArgs e)
        {
            // Changes to properties other than IsSelected are ignored.
            if (e.PropertyName == nameof(IPdfFile.IsSelected))
            {
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedPdfFiles)));
            }
        }
    }

}
