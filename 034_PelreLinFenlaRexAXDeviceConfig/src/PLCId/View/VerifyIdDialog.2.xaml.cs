/*
 * Code-behind for the ID verification window; its title comes from a resource string set before
 * InitializeComponent, so a Title in the XAML would replace it.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// Interaction logic for VerifyIdDialog.xaml
    /// </summary>
    public partial class VerifyIdDialog : Window
    {
        public VerifyIdDialog()
        {
            Title = Resource.VERIFY_ID_DIALOG_TITLE;
            InitializeComponent();
        }
    }
}
