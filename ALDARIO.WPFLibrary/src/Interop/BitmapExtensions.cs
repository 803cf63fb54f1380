// Missing vendor code (ALDARIO.WPFLibrary), written for part 107: WinForms pictures as WPF images.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace ALDARIO.WPFLibrary.Interop.ExtensionMethods
{
    public static class BitmapExtensions
    {
        /// <summary>The picture as a frozen WPF image (through a PNG copy, so transparency is kept).</summary>
        public static BitmapSource ToBitmapSource(this Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
