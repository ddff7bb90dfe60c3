/*
 * Describes one PDF in the list, with change notifications. It gives the file's path parts, page
 * count, size and password bytes, plus an editable page range, rotation and selection.
 */
using System.ComponentModel;

namespace PDFCombiner.Models
{
	public interface IPdfFile : INotifyPropertyChanged
	{
		string FilePath { get; }
		string FileName { get; }
		string FileDirectory { get; }

		int NumberOfPages { get; }

		double FileSize { get; }

		byte[] Password { get; }

		int PageFrom { get; set; }
		int PageTo { get; set; }

		Rotation Rotation { get; set; }

		bool IsSelected { get; set; }
	}

	/// <summary>
	/// Each value is its clockwise angle in degrees, so counter-clockwise 90 is stored as 270.
	/// </summary>
	public enum Rotation
	{
		None = 0,
		Clockwise90Degrees = 90,
		Clockwise180Degrees = 180,
		CounterClockwise90Degrees = 270
	}
}
