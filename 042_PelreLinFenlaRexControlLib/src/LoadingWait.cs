/*
 * Defines a waiting indicator whose look comes from a default theme style, with IsActive
 * defaulting to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    public class LoadingWait : UserControl
    {
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(LoadingWait), new UIPropertyMetadata(true));


        static LoadingWait()
        {
            // Points the default style key at LoadingWait so that the theme style keyed to this
            // type is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingWait), new FrameworkPropertyMetadata(typeof(LoadingWait)));
        }

    }
}
