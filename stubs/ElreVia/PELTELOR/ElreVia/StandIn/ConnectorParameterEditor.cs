// Stand-in of the host (IDE core) type ConnectorParameterEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's generic parameter editor of a connector, its one page: a table of the connector's host parameters (a
    /// structured parameter as its elements, "Parameter.Element"), with their values, default values and ids, the
    /// parameters the filter hides left out. A value is edited where the parameter may be written offline; saving writes
    /// the changed values into the connector of the device to modify.
    /// </summary>
    public class ConnectorParameterEditor : UserControl, IConnectorEditor, IEditorPage
    {
        const string NAME = "Parameter", VALUE = "Value", DEFAULT = "DefaultValue", ID = "Id";

        /// <summary>Which element a row shows and the value it had when it was read.</summary>
        sealed class Row
        {
            internal long Id;
            internal string[] Path;
            internal string Value;
        }

        readonly HideParameterDelegate _filter;
        readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        public ConnectorParameterEditor(HideParameterDelegate paramFilter)
        {
            _filter = paramFilter;
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = NAME, HeaderText = "Parameter", ReadOnly = true, FillWeight = 200 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = VALUE, HeaderText = "Value", FillWeight = 150 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = DEFAULT, HeaderText = "Default value", ReadOnly = true });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = ID, HeaderText = "Id", ReadOnly = true, FillWeight = 50 });
            Controls.Add(_grid);
        }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        /// <summary>This is the generic editor itself.</summary>
        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => new IEditorPage[] { this };

        public HideParameterDelegate GetParameterFilter() => _filter;

        Control IEditorPage.Control => this;

        public Icon Icon => null;

        public string PageName => "Parameters";

        /// <summary>Shows the parameters of the connector as the device is stored.</summary>
        public void Reload()
        {
            _grid.Rows.Clear();
            IParameterSet parameters = ConnectorEditorFrame?.GetConnector(ConnectorId, false)?.HostParameterSet;
            if (parameters == null)
                return;
            foreach (IParameter parameter in parameters)
                AddRows(parameter.Id, parameter, new string[0], parameter.VisibleName, parameter.GetAccessRight(false));
        }

        void AddRows(long lId, IDataElement element, string[] path, string stName, AccessRight access)
        {
            if (_filter != null && _filter(lId, path))
                return;
            if (element.HasSubElements && element.SubElements != null)
            {
                for (int i = 0; i < element.SubElements.Count; i++)
                {
                    IDataElement sub = element.SubElements[i];
                    string stIdentifier = (sub as IDataElement2)?.Identifier ?? sub.VisibleName;
                    AddRows(lId, sub, path.Concat(new[] { stIdentifier }).ToArray(), stName + "." + (sub.VisibleName ?? stIdentifier), access);
                }
                return;
            }
            int nRow = _grid.Rows.Add(stName, element.Value, element.DefaultValue, lId);
            _grid.Rows[nRow].Tag = new Row { Id = lId, Path = path, Value = element.Value };
            _grid.Rows[nRow].Cells[VALUE].ReadOnly = access != AccessRight.Write && access != AccessRight.ReadWrite;
        }

        /// <summary>Writes the values changed in the table into the connector of the device to modify.</summary>
        public void Save(bool bCommit)
        {
            _grid.EndEdit();
            List<DataGridViewRow> changed = _grid.Rows.Cast<DataGridViewRow>()
                .Where(r => !string.Equals(Convert.ToString(r.Cells[VALUE].Value), ((Row)r.Tag).Value ?? string.Empty, StringComparison.Ordinal)).ToList();
            if (changed.Count == 0 || ConnectorEditorFrame == null)
                return;
            IParameterSet parameters = ConnectorEditorFrame.GetConnector(ConnectorId, true)?.HostParameterSet;
            if (parameters == null)
                return;
            foreach (DataGridViewRow row in changed)
            {
                var shown = (Row)row.Tag;
                IDataElement element = parameters.GetParameter(shown.Id);
                foreach (string stIdentifier in shown.Path)
                    element = element?[stIdentifier];
                if (element == null)
                    continue;
                element.Value = Convert.ToString(row.Cells[VALUE].Value);
                shown.Value = element.Value;
            }
        }
    }
}
