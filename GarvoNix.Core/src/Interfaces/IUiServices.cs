using System;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// Runs work on the user interface's thread.
    /// </summary>
    public interface IDispatcherHelper
    {
        void CheckBeginInvokeOnUI(Action action);
    }

    /// <summary>
    /// Lets the tester pick files.
    /// </summary>
    public interface IFileSelector
    {
        /// <summary>
        /// The path of the image the tester picked, or null.
        /// </summary>
        string SelectImage();

        /// <summary>
        /// The path the tester chose to save a file to, or null.
        /// </summary>
        /// <param name="fileName">The name offered.</param>
        /// <param name="filter">The file types offered, as "Description|*.ext|...".</param>
        string SelectFileToSave(string fileName, string filter);
    }

    public interface IRuntimeInfo
    {
        string AppVersion { get; }

        string OsVersion { get; }
    }
}
