/*
 * Code-behind with no state or handlers; its constructor only loads its XAML markup.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// SMLMotionParaUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class SMLMotionParaUserControl
    {
        public SMLMotionParaUserControl()
        {
            InitializeComponent();
        }
    }
}
