/*
 * Dialog window whose layout comes from XAML, supplying the environment's online help service to
 * its help-window base class.
 */
using System.Windows;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.StartupCommand
{
    public partial class AddCommandDialog : AssociatedHelpWindow
    {
        public AddCommandDialog()
        {
            // Builds the controls declared in the XAML before anything touches them.
            InitializeComponent();
        }

        protected override object OnlineHelpService => APEnvironment.OnlineHelpService;
    }
}
