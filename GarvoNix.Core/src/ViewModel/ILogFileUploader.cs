/*
 * Contract for uploading log files, reporting success as a boolean.
 */
using System.Threading.Tasks;

namespace GarvoNix.Core.ViewModel
{
    public interface ILogFileUploader
    {
        Task<bool> Upload();
    }
}
