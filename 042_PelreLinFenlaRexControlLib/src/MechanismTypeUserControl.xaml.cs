/*
 * Code-behind that only builds this control from its XAML markup, with no handlers, fields or
 * properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// SMMechanismTypeUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class MechanismTypeUserControl
    {
        public MechanismTypeUserControl()
        {
            InitializeComponent();
        }
    }
}
