/*
 * Converts a resource name (values[0]) and a CultureInfo (values[1]) into a WPF BitmapSource. It
 * looks up the localized System.Drawing.Bitmap in the generated resource manager and copies it
 * through a GDI HBITMAP handle, which is released afterwards; ConvertBack is not supported.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

using PelreLin.FenlaRex.AxisGroup.Resources;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.Converters
{
    /// <summary>
    /// Convert image resource name and culture to bitmap source.
    /// </summary>
    public class AxisGroupImagePathConverter : IMultiValueConverter
    {
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates; WPF interop does not
        /// release that handle itself.
        /// </summary>
        [DllImport("gdi32", EntryPoint = "DeleteObject")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Convert.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                throw new MissingMemberException();
            }

            // When either binding input is missing or unset, the converter returns null so the
            // target shows no image instead of throwing.
            if (values[0] == null || values[1] == null || values[0].Equals(DependencyProperty.UnsetValue) || values[1].Equals(DependencyProperty.UnsetValue))
            {
                return null;
            }

            var ci = (CultureInfo)values[1];
            var bitmap = Resource.ResourceManager.GetObject(values[0].ToString(), ci) as Bitmap;
            BitmapSource bitmapSource = null;
            var handle = bitmap.GetHbitmap();
            try
            {
                // CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be deleted
                // once this call returns.
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Runs in finally so the GDI handle is released even if the BitmapSource creation
                // throws.
                DeleteObject(handle);
            }

            return bitmapSource;
        }

        /// <summary>
        /// ConvertBack.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
