// Written for this project: the code-behind of the axis type and limits control (not shipped; see its .xaml).
namespace PelreLin.FenlaRex.ControlLib
{
    public partial class AxisTypeAndLimitsUserControl
    {
        public AxisTypeAndLimitsUserControl()
        {
            InitializeComponent();
        }
    }
}
