/*
 * Immutable message carrying a progress value set at construction.
 */
namespace GarvoNix.Core.ViewModel.Messages
{
	public class ProgressMessage
	{
		public int Progress { get; }

		public ProgressMessage(int progress)
		{
			Progress = progress;
		}
	}
}
