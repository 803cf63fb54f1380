/*
 * Code-behind for the EncoderAxisBasicParamUserControl view: construction only loads its XAML
 * markup through InitializeComponent, with no other logic.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for EncoderAxisBasicParamUserControl.xaml
    /// </summary>
    public partial class EncoderAxisBasicParamUserControl : UserControl
    {
        public EncoderAxisBasicParamUserControl()
        {
            InitializeComponent();
        }
    }
}
