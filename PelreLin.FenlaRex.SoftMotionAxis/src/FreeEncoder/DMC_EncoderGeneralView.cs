// Written for this build: the general view of a free encoder (its .xaml and code-behind were not shipped), in its plainest
// form, built in code: the transmission mechanism and encoder type sections bound to the page's DMC_EncoderGeneralVM.
// It compiles here; WPF does not run.
using System;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.View
{
    public class DMC_EncoderGeneralView : UserControl, IDisposable
    {
        private readonly StackPanel _panel = new StackPanel();
        private IConnectorContext _connectorContext;
        private bool _disposed;

        public DMC_EncoderGeneralView()
        {
            _panel.Children.Add(new TransMechUserControl());
            Content = new ScrollViewer { Content = _panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public DMC_EncoderGeneralVM EncoderGeneralVM { get; private set; }

        public void Initialize(IConnectorContext connectorContext)
        {
            _connectorContext = connectorContext;
            EncoderGeneralVM?.Dispose();
            EncoderGeneralVM = new DMC_EncoderGeneralVM(connectorContext);
            DataContext = EncoderGeneralVM;
        }

        /// <summary>Reads the configuration again (a new view model over the same connector).</summary>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            if (_connectorContext != null)
            {
                Initialize(_connectorContext);
            }
        }

        public void SetOnlineStatus(bool online)
        {
            _panel.IsEnabled = !online;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            EncoderGeneralVM?.Dispose();
            _disposed = true;
        }
    }
}
