/*
 * Carries one progress report of a download: a percentage and a message, both fixed at
 * construction.
 */
namespace Spruce.BusinessLayer
{
    public class DownloadDataProgress
    {
        public DownloadDataProgress(int progressPercentage, string message)
        {
            ProgressPercentage = progressPercentage;
            Message = message;
        }

        public int ProgressPercentage { get; }

        public string Message { get; }
    }
}
