// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the editor of a J1939 device's connector).
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The pages of the transmitted and of the received signals of a J1939 device (ECU); the generic parameter editor is
    /// not shown beside them (the groups' parameters are edited through the pages only).
    /// </summary>
    public class J1939DeviceConnectorEditor : IConnectorEditor
    {
        private readonly SignalEditorPage _txPage = new SignalEditorPage(true);
        private readonly SignalEditorPage _rxPage = new SignalEditorPage(false);
        private IConnectorEditorFrame _frame;

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _frame; }
            set
            {
                _txPage.SetEditor(null);
                _rxPage.SetEditor(null);
                _frame = value;
                if (_frame != null)
                {
                    _txPage.SetEditor(this);
                    _rxPage.SetEditor(this);
                }
            }
        }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        public IEditorPage[] Pages
        {
            get { return new IEditorPage[] { _txPage, _rxPage }; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
            _txPage.Reload();
            _rxPage.Reload();
        }

        /// <summary>Saves both pages; the names of the variables their channels create are kept unique over the connector.</summary>
        public void Save(bool bCommit)
        {
            if (!bCommit || _frame == null)
                return;
            var variableCreator = new UniqueVariableCreator(_frame.GetConnector(ConnectorId, false));
            _txPage.Save(bCommit, variableCreator);
            _rxPage.Save(bCommit, variableCreator);
        }
    }
}
