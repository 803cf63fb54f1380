// Written for this project: the code-behind of the homing mode description control (not shipped; see its .xaml).
namespace PelreLin.FenlaRex.ControlLib
{
    public partial class HomingModeDescription
    {
        public HomingModeDescription()
        {
            InitializeComponent();
        }
    }
}
