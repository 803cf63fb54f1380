/*
 * A modal window for the slave initialisation channels. Its button sets DialogResult to true,
 * which closes a window shown with ShowDialog and reports acceptance to the caller.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Interaction logic for ModbusSlaveChannelInitPage.xaml
    /// </summary>
    public partial class ModbusSlaveChannelInitPage : ModalWpfWindow
    {
        public ModbusSlaveChannelInitPage()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
