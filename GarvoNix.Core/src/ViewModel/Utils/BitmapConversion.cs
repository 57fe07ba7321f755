using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace GarvoNix.Core.ViewModel.Utils
{
    /// <summary>
    /// Turns an image read from a file into the image WPF shows.
    /// </summary>
    public static class BitmapConversion
    {
        public static BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            if (bitmap == null) return null;

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return BitmapConvertUtils.ImageFromStream(stream);
            }
        }
    }
}
