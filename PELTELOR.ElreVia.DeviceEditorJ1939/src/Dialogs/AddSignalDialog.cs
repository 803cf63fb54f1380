// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the dialog choosing signals of the J1939 database).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>Lists the signals of the database's groups (number, name, group, length); the checked ones are the chosen.</summary>
    internal class AddSignalDialog : Form
    {
        private readonly ListView _list = new ListView();

        public AddSignalDialog(string stDatabasePath, bool bTxSignals)
        {
            Text = Strings.AddSignalDialogTitle;
            _list.View = View.Details;
            _list.CheckBoxes = true;
            _list.FullRowSelect = true;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add(Strings.SPN, 80);
            _list.Columns.Add(Strings.Name, 220);
            _list.Columns.Add(Strings.PGN, 80);
            _list.Columns.Add(Strings.LengthBits, 80);
            foreach (ParameterGroup pg in AddPGDialog.LoadDatabase(stDatabasePath))
                foreach (Signal signal in pg.SignalList)
                    _list.Items.Add(new ListViewItem(new[] { signal.uiSPN.ToString(), signal.sName, pg.uiPGN.ToString(), signal.usBitSize.ToString() }) { Tag = signal });
            DialogButtons.Add(this, _list);
        }

        /// <summary>New editable signals made from the checked ones.</summary>
        public List<ConfigSignal> GetSelectedSignals()
        {
            return _list.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => new ConfigSignal((Signal)item.Tag)).ToList();
        }
    }
}
