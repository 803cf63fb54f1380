/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML; it adds no logic
 * beyond loading that layout.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeclarationEditor;
using PELTELOR.ElreVia.Log;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// AxisGroupAxisUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AxisGroupAxisUserControl : UserControl
    {
        public AxisGroupAxisUserControl()
        {
            InitializeComponent();
        }
    }
}
