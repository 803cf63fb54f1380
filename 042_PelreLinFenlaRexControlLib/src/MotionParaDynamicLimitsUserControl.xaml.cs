/*
 * Code-behind with no behaviour of its own; everything this control shows comes from its XAML.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// MotionParaDynamicLimitsUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class MotionParaDynamicLimitsUserControl
    {
        public MotionParaDynamicLimitsUserControl()
        {
            InitializeComponent();
        }
    }
}
