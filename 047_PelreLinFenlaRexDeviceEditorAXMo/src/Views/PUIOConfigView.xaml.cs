/*
 * Code-behind for a view that binds to a PUIOConfigVM built from the pin description loader and
 * connector editor frame. Initialize creates the view model, makes it the data context and calls
 * InitValue, which reloads the view model and then labels both axes. SetOnlineStatus controls
 * whether the configuration panel can be edited.
 */
using System.Windows.Controls;
using PelreLin.FenlaRex.DeviceEditor.AXModules.PU.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Common.Control;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Common.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Dto;
using System.Windows.Automation;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views
{
    /// <summary>
    /// Interaction logic for PUIOConfigView.xaml
    /// </summary>
    [TypeGuid("{7749E09E-4AE5-4B2C-973D-D3A5BCA673AC}")]
    public partial class PUIOConfigView : DiaViewBase
    {
        #region Constructor

        public PUIOConfigView()
        {
            InitializeComponent();
        }

        #endregion

        #region Method

        public override void Initialize(IPinDescriptionLoader loader, IConnectorEditorFrame2 connectorEditorFrame)
        {
            // This assignment must come before InitValue, because InitValue calls Reload on this
            // view model.
            this.ViewModel = new PUIOConfigVM(loader, connectorEditorFrame);
            this.DataContext = this.ViewModel;
            this.InitValue();
        }

        protected override void InitValue()
        {
            this.ViewModel.Reload();

            // Each label is the resource axis name followed by a space and the axis index, 0 or 1.
            this.Axis0.Content = $"{PelreLin.FenlaRex.DeviceEditor.AXModules.Resources.AXIS_NAME} 0";
            this.Axis1.Content = $"{PelreLin.FenlaRex.DeviceEditor.AXModules.Resources.AXIS_NAME} 1";
        }

        public override void SetOnlineStatus(bool online)
        {
            // Editing is locked while online: true disables the panel and false enables it again.
            this.ConfigurationStackPanel.IsEnabled = !online;
        }

        #endregion
    }
}
