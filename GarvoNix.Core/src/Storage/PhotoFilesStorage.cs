/*
 * Reads, writes and deletes photo files in a Photos folder next to the entry assembly, or next to
 * the executing assembly when there is no entry assembly; the constructor creates the folder if it
 * is absent.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace GarvoNix.Core.Storage
{
	public class PhotoFilesStorage
	{
		/// <summary>
		/// This is static, so every instance shares the folder, and each new instance sets the same
		/// path again.
		/// </summary>
		private static string PhotoFilePath { get; set; }

		public PhotoFilesStorage()
		{
			PhotoFilePath = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location) + "\\Photos";
			if (!Directory.Exists(PhotoFilePath))
			{
				Directory.CreateDirectory(PhotoFilePath);
			}
		}

		public PhotoFile Load(string fileName)
		{
			var photo = new PhotoFile();
			var fullFilePath = Path.Combine(PhotoFilePath, fileName);
			photo.FilePath = fullFilePath;
			photo.FileName = fileName;
			photo.Body = File.ReadAllBytes(fullFilePath);
			return photo;

		}

		public bool Save(PhotoFile file)
		{
			var fullFilePath = Path.Combine(PhotoFilePath, file.FileName);
			File.WriteAllBytes(fullFilePath, file.Body);

			// This is true whenever the method returns; a failed write surfaces as an exception
			// from File.WriteAllBytes instead.
			return true;
		}

		public bool DeleteFiles(List<string> fileNames)
		{
			foreach (var fileName in fileNames)
			{
				var fullFilePath = Path.Combine(PhotoFilePath, fileName);
				// File.Delete does not throw when the file is absent, so names that are already
				// gone are passed over.
				File.Delete(fullFilePath);
			}

			return true;
		}
	}
}
