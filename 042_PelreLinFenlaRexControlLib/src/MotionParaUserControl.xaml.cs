/*
 * Code-behind whose constructor only loads the control's XAML markup.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// MotionParaUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class MotionParaUserControl
    {
        public MotionParaUserControl()
        {
            InitializeComponent();
        }
    }
}
