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
    }

    public interface IRuntimeInfo
    {
        string AppVersion { get; }

        string OsVersion { get; }
    }
}
