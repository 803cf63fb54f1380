/*
 * Code-behind for a WPF user control whose layout and bindings are all declared in its XAML
 * markup.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// GearBoxUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class GearBoxUserControl
    {
        public GearBoxUserControl()
        {
            InitializeComponent();
        }
    }
}
