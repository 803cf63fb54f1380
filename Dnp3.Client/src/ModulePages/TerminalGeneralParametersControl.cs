// Missing code of part 071 (Dnp3.Client.ModulePages: the control that its terminal page hosts), written for this
// build; not the vendor's own file. Compiled into 071_Dnp3Client.
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Lists the parameters of the terminal device (name and value); edited values are written to the device on
    /// Save.
    /// </summary>
    public class TerminalGeneralParametersControl : UserControl
    {
        private readonly IDeviceEditorFrame _deviceEditorFrame;
        private readonly DataGridView _grid;

        public TerminalGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            _deviceEditorFrame = deviceEditorFrame;
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
            };
            _grid.Columns.Add("Parameter", "Parameter");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns[0].ReadOnly = true;
            Controls.Add(_grid);
        }

        /// <summary>The grid's rows: one per parameter, its id in the row's tag.</summary>
        public DataGridView Grid { get { return _grid; } }

        /// <summary>Fills the grid with the parameters of the device as it is now.</summary>
        public void Reload()
        {
            _grid.Rows.Clear();
            foreach (IParameter parameter in _deviceEditorFrame.GetDeviceObject(false).DeviceParameterSet)
            {
                int row = _grid.Rows.Add(parameter.VisibleName, parameter.Value);
                _grid.Rows[row].Tag = parameter.Id;
            }
        }

        /// <summary>Writes the values that differ from the device's to the device copy being modified.</summary>
        public void Save()
        {
            IParameterSet current = _deviceEditorFrame.GetDeviceObject(false).DeviceParameterSet;
            IParameterSet toModify = null;
            foreach (DataGridViewRow row in _grid.Rows)
            {
                long id = (long)row.Tag;
                string value = row.Cells[1].Value as string ?? string.Empty;
                if (value == current.GetParameter(id).Value)
                    continue;
                if (toModify == null)
                    toModify = _deviceEditorFrame.GetDeviceObject(true).DeviceParameterSet;
                toModify.GetParameter(id).Value = value;
            }
        }

        /// <summary>
        /// The control holds no message positions: the terminal's verifiers (its device binding) are not in this
        /// build.
        /// </summary>
        public bool CanSelectPosition(long position, int length)
        {
            return false;
        }

        public void SelectPosition(long position, int length)
        {
        }
    }
}
