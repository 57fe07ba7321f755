/*
 * Lets the tester pick files through the standard Windows file dialogs.
 */
namespace GarvoNix.WPF
{
    using Microsoft.Win32;

    using Spruce.BusinessLayer.Interfaces;

    public class FileSelector : IFileSelector
    {
        /// <summary>
        /// The path of the image the tester picked, or null when the dialog was cancelled.
        /// </summary>
        public string SelectImage()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif|All files (*.*)|*.*",
                CheckFileExists = true,
                Multiselect = false
            };

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// The path the tester chose to save a file to, or null when the dialog was cancelled.
        /// </summary>
        public string SelectFileToSave(string fileName, string filter)
        {
            var dialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = filter,
                OverwritePrompt = true
            };

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
