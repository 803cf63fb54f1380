// Stand-in of the control suite's theme manager (DevExpress.Xpf.Core): the theme is only remembered per element; nothing is drawn.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new PropertyMetadata(null));

        public static void SetTheme(DependencyObject element, Theme theme)
        {
            element.SetValue(ThemeNameProperty, theme?.Name);
        }
    }
}
