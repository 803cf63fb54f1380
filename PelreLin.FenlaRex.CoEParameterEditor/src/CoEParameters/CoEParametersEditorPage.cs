// Written for this build: the part's editor page (not shipped): the object dictionary of the slave (loaded from its
// description and its stored values), the view model of the CoE parameter editor over it, and the WPF view of the view
// model in an element host. Where WPF does not load (Mono), the page keeps its view model without a view.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceEditor;
    using PelreLin.FenlaRex.CoEParameterEditor.CoEODManager;
    using PelreLin.FenlaRex.CoEParameterEditor.Resources;

    internal class CoEParametersEditorPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        internal const string PAGE_IDENTIFIER = "CoEParameters";

        readonly CoEParametersViewModel _viewModel;
        Control _host;

        internal CoEParametersEditorPage(IConnectorEditorFrame frame, int connectorId)
        {
            var odManager = new ODManager();
            odManager.Load(frame.GetAssociatedDeviceObject(false), connectorId);
            _viewModel = new CoEParametersViewModel(odManager, frame as IConnectorEditorFrame2 ?? new Frame2(frame), connectorId);
            _viewModel.RegisterMessage();
            try
            {
                ShowView();
            }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException || ex is InvalidOperationException)
            {
                _host = null;
            }
        }

        /// <summary>The view model of the page.</summary>
        internal CoEParametersViewModel ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// The WPF view of the view model in the page (a method of its own, and the host kept as a WinForms control: the
        /// view's and the element host's types load only when this runs).
        /// </summary>
        void ShowView()
        {
            var host = new CoECustomizedElementHost { Dock = DockStyle.Fill };
            host.Child = new CoEParametersView { DataContext = _viewModel };
            Controls.Add(host);
            _host = host;
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Resource.OPTION_EDITOR_NAME; }
        }

        public string PageIdentifier
        {
            get { return PAGE_IDENTIFIER; }
        }

        internal void Save()
        {
            _viewModel.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewModel.Dispose();
                _host?.Dispose();
                _host = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>A frame of the host that is no IConnectorEditorFrame2, in that face (it adds no member).</summary>
        sealed class Frame2 : IConnectorEditorFrame2
        {
            readonly IConnectorEditorFrame _frame;

            internal Frame2(IConnectorEditorFrame frame)
            {
                _frame = frame;
            }

            public event PELTELOR.ElreVia.DeviceObject.ParameterChangedEventHandler ParameterChanged
            {
                add { _frame.ParameterChanged += value; }
                remove { _frame.ParameterChanged -= value; }
            }

            public PELTELOR.ElreVia.DeviceObject.IConnector GetConnector(int nConnectorId, bool bToModify)
            {
                return _frame.GetConnector(nConnectorId, bToModify);
            }

            public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetAssociatedDeviceObject(bool bToModify)
            {
                return _frame.GetAssociatedDeviceObject(bToModify);
            }

            public IBaseDeviceEditor Editor
            {
                get { return _frame.Editor; }
            }

            public event EventHandler OnlineStateChanged
            {
                add { _frame.OnlineStateChanged += value; }
                remove { _frame.OnlineStateChanged -= value; }
            }
        }
    }
}
