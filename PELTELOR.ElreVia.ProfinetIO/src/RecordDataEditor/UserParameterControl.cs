// Written for this build: the PROFINET IO plug-in's editor of a device's user parameters (the settings of its description that the
// page's other fields do not show) on its parameters page: a table of name and value.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class UserParameterControl : UserControl
    {
        readonly DataGridView _grid = new DataGridView();

        public UserParameterControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.Columns.Add("Name", "Parameter");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns[0].ReadOnly = true;
            _grid.CellValueChanged += (sender, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 1 && e.RowIndex < Controller.Parameters.Count)
                    Controller.Parameters[e.RowIndex].Value = (_grid.Rows[e.RowIndex].Cells[1].Value ?? string.Empty).ToString();
            };
            Controls.Add(_grid);
            Controller = new UserParameterController(this);
        }

        internal UserParameterController Controller { get; private set; }

        internal void register(IConnectorEditor editor)
        {
            Controller.Register(editor);
        }

        /// <summary>Shows the parameters (editable unless online).</summary>
        internal void Show(List<UserParameter> parameters, bool readOnly)
        {
            _grid.Rows.Clear();
            foreach (UserParameter parameter in parameters)
                _grid.Rows.Add(parameter.Name, parameter.Value);
            _grid.Columns[1].ReadOnly = readOnly;
        }
    }

    /// <summary>One user parameter: its id, name and value.</summary>
    internal class UserParameter
    {
        public long Id;
        public string Name;
        public string Value;
    }

    /// <summary>Loads the user parameters from the edited connector and writes them back.</summary>
    internal class UserParameterController
    {
        /// <summary>The parameters the plug-in's pages and configuration read themselves (not user parameters).</summary>
        static readonly long[] s_own = { 17, 18, 64, 65, 66, 67, 68, 128, 129, 130, 131, 256, 257, 258, 384, 385, 386, 387, 512 };

        readonly UserParameterControl _view;
        IConnectorEditor _editor;
        bool _isOnline;

        internal UserParameterController(UserParameterControl view)
        {
            _view = view;
        }

        internal List<UserParameter> Parameters { get; private set; } = new List<UserParameter>();

        internal bool IsOnline
        {
            get { return _isOnline; }
            set { _isOnline = value; _view.Show(Parameters, value); }
        }

        internal void Register(IConnectorEditor editor)
        {
            _editor = editor;
        }

        internal void Unregister(IConnectorEditor editor)
        {
            if (_editor == editor)
                _editor = null;
        }

        IConnector Connector(bool bToModify)
        {
            return _editor == null || _editor.ConnectorEditorFrame == null ? null : _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, bToModify);
        }

        /// <summary>The parameters of the connector that are no channels, no structures and none of the plug-in's own.</summary>
        static bool IsUserParameter(IParameter parameter)
        {
            return parameter.ChannelType == ChannelType.None && !parameter.HasSubElements && !s_own.Contains(parameter.Id);
        }

        internal void Reload()
        {
            IConnector con = Connector(false);
            Parameters = con == null ? new List<UserParameter>()
                : con.HostParameterSet.Cast<IParameter>().Where(IsUserParameter)
                    .Select(p => new UserParameter { Id = p.Id, Name = p.VisibleName, Value = p.Value }).ToList();
            _view.Show(Parameters, _isOnline);
        }

        internal void Save(bool bCommit)
        {
            IConnector con = Connector(true);
            if (con == null)
                return;
            foreach (UserParameter parameter in Parameters)
            {
                if (con.HostParameterSet.Contains(parameter.Id))
                    con.HostParameterSet.GetParameter(parameter.Id).Value = parameter.Value;
            }
        }
    }
}
