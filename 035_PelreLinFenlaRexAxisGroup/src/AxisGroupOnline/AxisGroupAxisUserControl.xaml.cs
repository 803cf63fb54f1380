using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeclarationEditor;
using _3S.ElreVia.Log;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// AxisGroupAxisUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AxisGroupAxisUserControl : UserControl
    {
        /// <summary>
        /// This only loads the XAML layout; nothing here fills the position or state boxes.
        /// </summary>
        public AxisGroupAxisUserControl()
        {
            InitializeComponent();
        }
    }
}
