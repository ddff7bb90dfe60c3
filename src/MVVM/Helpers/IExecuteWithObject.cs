/*
 * Runs an action linked to a target object with a parameter, or marks it for deletion.
 */
namespace PDFCombiner.MVVM.Helpers
{
	public interface IExecuteWithObject
	{
		object Target { get; }

		void ExecuteWithObject(object parameter);
		void MarkForDeletion();
	}
}
