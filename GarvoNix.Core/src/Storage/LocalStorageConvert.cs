/*
 * Turns a test's stored base64 photo strings into byte-array photo objects and derives their file
 * names, and reads saved photo paths back from a serialized test result. Names are built by the
 * shared helper as the test Uid, a dash and a zero-based position, so both name-producing methods
 * give the same names for the same input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Spruce.BusinessLayer;
using Spruce.DataLayer.Model;

namespace GarvoNix.Core.Storage
{
	public static class LocalStorageConvert
	{
		public static List<PhotoFile> PhotoFileFromBase64(TestDetails testDetails)
		{
			// A null photo list gives null here, while PhotoFileNamesFromBase64 returns an empty
			// list for the same input.
			if (testDetails.PhotosBase64 == null) return null;
			var res = new List<PhotoFile>();
			var index = 0;
			foreach (var photoText in testDetails.PhotosBase64)
			{
				var photoFile = new PhotoFile
				{
					Body = Convert.FromBase64String(photoText).ToArray(),
					FileName = GetFileName(testDetails, index++),
				};
				res.Add(photoFile);
			}

			return res;
		}

		public static List<string> PhotoFileNamesFromBase64(TestDetails testDetails)
		{
			var res = new List<string>();
			if (testDetails.PhotosBase64 == null)
			{
				return res;
			}

			var index = 0;
			foreach (var photoText in testDetails.PhotosBase64)
			{
				res.Add(GetFileName(testDetails, index++));
			}

			return res;
		}

		public static List<string> Base64FileNamesFromTestResultEntity(TestResultEntity entity)
		{
			var obbevexDetails = JsonConvert.DeserializeObject<BelnoDorTestDetails>(entity.TestDetailsJsonSerialized);
			return obbevexDetails.PhotosFilePaths;
		}

		private static string GetFileName(TestDetails testDetails, int index)
		{
			return testDetails.Uid + "-" + index;
		}
	}
}
