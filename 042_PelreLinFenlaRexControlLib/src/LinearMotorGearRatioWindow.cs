// Written for this project: the gear ratio window of a linear motor axis (not shipped; 065's axis page opens it with a
// LinearMotorGearRatioVM), in its plainest form: the gear ratio window's layout. It compiles here; WPF does not run.
namespace PelreLin.FenlaRex.ControlLib
{
    public class LinearMotorGearRatioWindow : ModalWpfWindow
    {
        public LinearMotorGearRatioWindow()
        {
            Title = PelreLin.FenlaRex.ControlLib.Resources.SERVO_GEAR_RATIO_SETTING_TITLE;
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            Content = new GearBoxUserControl();
        }
    }
}
