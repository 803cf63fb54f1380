/*
 * Turns a URI string into a BitmapImage for WPF bindings. It falls back to a bundled
 * picture-not-found image when the value is null or empty, or when building the URI or image
 * throws. ProvideValue returns a new instance, so XAML can use the converter inline as a markup
 * extension without declaring a resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace PelreLin.FenlaRex.Commission
{
    public class StringToBitmapImageConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string uriString = value?.ToString();
            if (string.IsNullOrEmpty(uriString))
            {
                return new BitmapImage(new Uri("/RALLAVIK.Commission.plugin;component/Assets/PictureNotFound.png", UriKind.RelativeOrAbsolute));
            }

            try
            {
                return new BitmapImage(new Uri(uriString, UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                return new BitmapImage(new Uri("/RALLAVIK.Commission.plugin;component/Assets/PictureNotFound.png", UriKind.RelativeOrAbsolute));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new StringToBitmapImageConverter();
        }
    }
}
