/*
 * Photo bytes with name and path; the base64 converter sets only Body and FileName.
 */
namespace GarvoNix.Core.Storage
{
	public class PhotoFile
	{
		public string FilePath { get; set; }
		public string FileName { get; set; }
		public byte[] Body { get; set; }
	}
}
