// Stand-in of the host (IDE core) type ImageConverterHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Pictures as text, for the serialized representation of tree table cells.</summary>
    public static class ImageConverterHelper
    {
        /// <summary>The picture as PNG, Base64 encoded; empty for null.</summary>
        public static string ImageToBase64Sting(Image image)
        {
            if (image == null)
                return string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
