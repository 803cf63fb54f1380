/*
 * Hosts the encoder axis user control, whose content is defined in its markup.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for EncoderAxisUserControl.xaml
    /// </summary>
    public partial class EncoderAxisUserControl : UserControl
    {
        public EncoderAxisUserControl()
        {
            InitializeComponent();
        }
    }
}
