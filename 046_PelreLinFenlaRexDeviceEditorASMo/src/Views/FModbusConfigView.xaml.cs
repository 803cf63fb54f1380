/*
 * Code-behind for the Modbus configuration page, which creates an FModbusConfigVM as DataContext,
 * forwards the IConfigPage calls to it, and keeps its button state in step with the channel list's
 * selection. Both the selection change and mouse-up handlers pass the current selected items to
 * SetButtonStatus, so button availability always reflects what is selected after each interaction.
 */
using PelreLin.FenlaRex.DeviceEditor.ASModules.ViewModels;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Views
{
    /// <summary>
    /// FModbusConfigView.xaml 的互動邏輯
    /// </summary>
    public partial class FModbusConfigView : UserControl, IConfigPage
    {
        #region Constructors
        public FModbusConfigView()
        {
            InitializeComponent();
        }
        #endregion

        #region Method
        public void Initialize(IConnectorContext connectorContext)
        {
            this.DataContext = new FModbusConfigVM(connectorContext);

            (this.DataContext as FModbusConfigVM).Initialize();
        }

        public void Reload()
        {
            (this.DataContext as FModbusConfigVM)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            (this.DataContext as FModbusConfigVM)?.SetOnlineStatus(isOnline);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Fires on every selection change, including selections cleared by the mouse-up handler.
        /// </summary>
        private void ChannelListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            (this.DataContext as FModbusConfigVM)?.SetButtonStatus((sender as ListView).SelectedItems);
        }

        private void ChannelListView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The hit test uses coordinates relative to this control; a null result means nothing
            // was hit and buttons are left unchanged.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
            if (hitTestResult == null) return;
            // If the nearest enclosing Control of the clicked visual is not a list item, the click
            // landed on empty space, so the selection is cleared.
            if(hitTestResult.VisualHit.GetParentOfType<Control>().GetType() != typeof(ListViewItem))
            {                
                ChannelListView.UnselectAll();
            }                                    
            (this.DataContext as FModbusConfigVM)?.SetButtonStatus((sender as ListView).SelectedItems);
        }

        #endregion
    }
}
