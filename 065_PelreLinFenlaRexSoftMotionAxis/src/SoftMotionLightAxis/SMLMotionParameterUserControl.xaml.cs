/*
 * Code-behind for a user control that holds no logic beyond loading its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary> Interaction logic for SMLMotionParameterUserControl.xaml.</summary>
    public partial class SMLMotionParameterUserControl : UserControl
    {
        public SMLMotionParameterUserControl()
        {
            InitializeComponent();
        }
    }
}
