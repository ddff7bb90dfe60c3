/*
 * Gives an object a single Cleanup method for its owner to call.
 */
namespace PDFCombiner.MVVM
{
	public interface ICleanup
	{
		void Cleanup();
	}
}
