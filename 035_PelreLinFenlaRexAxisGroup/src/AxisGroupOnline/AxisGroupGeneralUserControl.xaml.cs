/*
 * Code-behind that only loads the XAML layout; the online view model later sets and clears its
 * DataContext.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// AxisGroupGeneralUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AxisGroupGeneralUserControl : UserControl
    {
        public AxisGroupGeneralUserControl()
        {
            InitializeComponent();
        }
    }
}
