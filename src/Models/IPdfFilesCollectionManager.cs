/*
 * Defines an enumerable, change-notifying list of PDF files that tracks which files are selected.
 * It can move or remove the selected files, sort the list by a key in either direction, and check
 * whether a file name is already listed.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PDFCombiner.Models
{
	public interface IPdfFilesCollectionManager : INotifyPropertyChanged, IEnumerable<IPdfFile>
	{
		IList<IPdfFile> SelectedPdfFiles { get; }

		int Count { get; }

		void Add(IPdfFile pdfFile);
		void MoveSelected(Direction direction);
		void OrderBy(System.Func<IPdfFile, object> sortFunction, bool ascending);
		void RemoveSelected();

		bool IsFileOnList(string fileName);
	}

	public enum Direction
	{
		Up, Down
	}
}
