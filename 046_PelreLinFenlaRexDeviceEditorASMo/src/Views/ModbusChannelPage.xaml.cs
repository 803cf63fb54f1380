/*
 * Modal window for editing a Modbus channel; the OK button reports acceptance to the caller by
 * setting DialogResult.
 */
using PelreLin.FenlaRex.ControlLib;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Views
{
    /// <summary>
    /// ModbusChannelPage.xaml 的互動邏輯
    /// </summary>
    public partial class ModbusChannelPage : ModalWpfWindow
    {
        #region Constructors
        public ModbusChannelPage()
        {            
            InitializeComponent();            
        }
        #endregion

        #region Event Handlers
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Only OK sets true, so the caller can tell it apart from closing any other way.
            DialogResult = true;
        }
        #endregion
    }
}
