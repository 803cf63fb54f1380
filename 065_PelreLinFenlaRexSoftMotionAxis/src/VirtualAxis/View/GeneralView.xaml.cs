/*
 * Code-behind of the WPF view for virtual-axis general settings. Initialize creates the view model
 * and makes it the binding source, Reload passes refresh requests on to it, and SetOnlineStatus
 * locks or unlocks the editable sections. Disposing the view disposes the view model once.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.ViewModel;
using System;
using System.Windows.Controls;


namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.View
{
   
    /// <summary>
    /// GeneralView.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralView : UserControl, IDiaView, IDisposable
    {
        #region Field 
        private bool _disposed;

        #endregion

        #region Properties

        public VirtualAxisGeneralVM VirtualAxisGeneralVM { get; set; }

        #endregion
        #region Constructor
        public GeneralView()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods
        public void Initialize(IConnectorContext connectorContext)
        {
            VirtualAxisGeneralVM = new VirtualAxisGeneralVM(connectorContext);
            DataContext = VirtualAxisGeneralVM;
        }

        /// <summary>
        /// The null-conditional makes a reload before Initialize do nothing.
        /// </summary>
        public void Reload(object sender, ParameterChangedEventArgs e) => VirtualAxisGeneralVM?.Reload(sender, e);

        public void SetOnlineStatus(bool online)
        {
            // In WPF a disabled parent disables its children, so the scroll viewer stays enabled
            // in both states and each section below can be switched on its own.
            AxisGeneralScrollViewer.IsEnabled = true;
            // When online, VirtualAxisTypeAndLimitsConfig, VirtualMotionParaConfig,
            // VirtualTransMechConfig and InvertDirecConfig are disabled; when offline they are
            // enabled again.
            if (online)
            {
                VirtualAxisTypeAndLimitsConfig.IsEnabled = false;
                VirtualMotionParaConfig.IsEnabled = false;
                VirtualTransMechConfig.IsEnabled = false;
                InvertDirecConfig.IsEnabled = false;
            }
            else
            {
                VirtualAxisTypeAndLimitsConfig.IsEnabled = true;
                VirtualMotionParaConfig.IsEnabled = true;
                VirtualTransMechConfig.IsEnabled = true;
                InvertDirecConfig.IsEnabled = true;
            }
        }
        #endregion

        #region Protected
        protected virtual void Dispose(Boolean disposing)
        {
            // The _disposed guard makes repeated calls harmless, and the view model is disposed
            // only when disposing is true.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                VirtualAxisGeneralVM?.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
