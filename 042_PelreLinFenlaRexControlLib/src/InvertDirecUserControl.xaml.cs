/*
 * Code-behind with no logic or state; its constructor only loads the control's XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    public partial class InvertDirecUserControl
    {
        public InvertDirecUserControl()
        {
            this.InitializeComponent();
        }
    }
}
