// Written for this build: the AS-Interface plug-in's own update handler (not shipped): loads a page's model from the editor's connector and saves it back.
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    /// <summary>
    /// Joins a page's model to the connector its editor edits: Reload loads the model from the connector, Save writes it
    /// into the connector of the device to modify; a change of the device's parameters loads the model anew when the
    /// model asks for it.
    /// </summary>
    internal class UpdateHandler : IDisposable
    {
        readonly IConnectorEditor _editor;
        readonly IParameterDataModel _model;
        IConnectorEditorFrame _frame;

        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _model = model;
            _frame = editor.ConnectorEditorFrame;
            if (_frame != null)
                _frame.ParameterChanged += OnParameterChanged;
        }

        /// <summary>The connector the editor edits, of the device to read or to modify (null without a frame).</summary>
        public IConnector GetConnector(bool bToModify)
        {
            IConnectorEditorFrame frame = _editor.ConnectorEditorFrame;
            return frame == null ? null : frame.GetConnector(_editor.ConnectorId, bToModify);
        }

        public void Reload()
        {
            IConnector con = GetConnector(false);
            if (con != null)
                _model.LoadData(con);
        }

        public void Save(bool bCommit)
        {
            IConnector con = GetConnector(true);
            if (con != null)
                _model.SaveData(con);
        }

        void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_model.CheckReload(sender, e))
                Reload();
        }

        public void Dispose()
        {
            if (_frame != null)
                _frame.ParameterChanged -= OnParameterChanged;
            _frame = null;
        }
    }
}
