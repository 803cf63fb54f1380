/*
 * Code-behind for a partial class whose name differs from its file name; it only loads its XAML
 * markup.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// SMLMechanismSettingUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class MechanismSettingScalingIncsReadOnlyUserControl
    {
        public MechanismSettingScalingIncsReadOnlyUserControl()
        {
            InitializeComponent();
        }
    }
}
