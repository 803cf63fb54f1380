/*
 * Code-behind for a configuration page that creates an FCOPMConfigVM as its DataContext and
 * forwards the IConfigPage calls to it. Initialize must run first, because Reload and
 * SetOnlineStatus use a null-conditional cast and silently do nothing when no such view model is
 * set.
 */
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Views
{
    /// <summary>
    /// FCOPMConfigView.xaml 的互動邏輯
    /// </summary>
    public partial class FCOPMConfigView : UserControl, IConfigPage
    {      
        #region Constructors
        public FCOPMConfigView()
        {
            InitializeComponent();
        }
        #endregion

        #region Method
        public void Initialize(IConnectorContext connectorContext)
        {
            // Each call replaces the DataContext with a new view model built on the given context.
            this.DataContext = new FCOPMConfigVM(connectorContext);           

            (this.DataContext as FCOPMConfigVM).Initialize();
        }

        public void Reload()
        {
            (this.DataContext as FCOPMConfigVM)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            (this.DataContext as FCOPMConfigVM)?.SetOnlineStatus(isOnline);
        }
        #endregion
    }
}
