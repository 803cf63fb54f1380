// Written for this build: the PROFINET IO plug-in's join of a page model to the connector its editor edits.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    /// <summary>
    /// Reload loads the model from the editor's connector, Save writes it into the connector of the device to modify; a
    /// change of the device's parameters loads the model anew when the model asks for it.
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

        /// <summary>The edited connector, of the device to read or (<paramref name="bToModify"/>) to modify; null without a frame.</summary>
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
