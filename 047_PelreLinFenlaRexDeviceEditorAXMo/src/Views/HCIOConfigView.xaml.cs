namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views
{
    using PelreLin.FenlaRex.DeviceEditor.AXModules.HC.ViewModel;
    using ModuleResources = PelreLin.FenlaRex.DeviceEditor.AXModules.Resources;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// HC IO Edit UserControl
    /// </summary>
    [TypeGuid("{031793D0-8BE1-4119-86A1-715DBADD0ADC}")]
    public partial class HCIOConfigView : DiaViewBase
    {
        public HCIOConfigView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="loader"></param>
        /// <param name="connectorEditorFrame"></param>
        public override  void Initialize(IPinDescriptionLoader loader, IConnectorEditorFrame2 connectorEditorFrame)
        {
            // ViewModel must be assigned before InitValue, which dereferences it.
            this.ViewModel = new HCIOConfigVM(loader, connectorEditorFrame);
            this.DataContext = this.ViewModel;
            this.InitValue();
        }

        /// <summary>
        /// Get the device public information from the VM layer and refresh the display
        /// </summary>
        protected override void InitValue()
        {
            base.ViewModel.Reload();
            // For example, the second label reads CHANNEL_NAME followed by " 1".
            this.Channel0.Content = ModuleResources.CHANNEL_NAME + " 0";
            this.Channel1.Content = ModuleResources.CHANNEL_NAME + " 1";
        }

        /// <summary>
        /// Set Device Config Status -> EABLE OR NOT
        /// </summary>
        public override void SetOnlineStatus(bool online)
        {
            // Disabling the panel also disables both pin images, so no dialog opens while online.
            // The pin layout canvas stays enabled.
            this.ConfigurationStackPanel.IsEnabled = !online;
        }
    }
}
