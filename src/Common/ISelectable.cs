/*
 * Lets an object report and change whether it is currently selected.
 */
namespace PDFCombiner.Common
{
	public interface ISelectable
	{
		bool IsSelected { get; set; }
	}
}
