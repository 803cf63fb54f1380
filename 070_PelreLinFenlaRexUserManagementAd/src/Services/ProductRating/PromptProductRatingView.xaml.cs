/*
 * A prompt window whose button click sets DialogResult to true; when shown with ShowDialog, this
 * closes it and makes ShowDialog return true.
 */
using PelreLin.FenlaRex.ControlLib;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating
{
    /// <summary>
    /// Interaction logic for PromptProductRatingView.xaml
    /// </summary>
    public partial class PromptProductRatingView : Window
    {
        public PromptProductRatingView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
