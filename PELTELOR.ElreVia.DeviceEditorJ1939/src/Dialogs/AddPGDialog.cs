// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the dialog choosing parameter groups of the J1939 database).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>Lists the groups of the database (number, name, type, length); the checked ones are the chosen.</summary>
    internal class AddPGDialog : Form
    {
        private readonly ListView _list = new ListView();
        private readonly List<ParameterGroup> _groups;

        public AddPGDialog(string stDatabasePath, bool bLocalDevice, bool bTxSignals)
        {
            Text = Strings.AddPGDialogTitle;
            _groups = LoadDatabase(stDatabasePath);
            _list.View = View.Details;
            _list.CheckBoxes = true;
            _list.FullRowSelect = true;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add(Strings.PGN, 80);
            _list.Columns.Add(Strings.Name, 220);
            _list.Columns.Add(Strings.PGTypeColumn, 100);
            _list.Columns.Add(Strings.LengthBytes, 80);
            foreach (ParameterGroup pg in _groups)
                _list.Items.Add(new ListViewItem(new[] { pg.uiPGN.ToString(), pg.sName, pg.Type == ParameterGroup.PGType.BROADCAST ? Strings.Broadcast : Strings.Peer2Peer, pg.usLength.ToString() }) { Tag = pg });
            DialogButtons.Add(this, _list);
        }

        /// <summary>The checked groups, in the order of the database.</summary>
        public IEnumerable<ParameterGroup> GetSelectedPGs()
        {
            return _list.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => (ParameterGroup)item.Tag).ToList();
        }

        internal static List<ParameterGroup> LoadDatabase(string stPath)
        {
            try
            {
                return J1939Database.Load(stPath);
            }
            catch (Exception ex) when (ex is System.Xml.XmlException || ex is System.IO.IOException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                MessageBox.Show(string.Format(Strings.DatabaseNotRead, stPath, ex.Message));
                return new List<ParameterGroup>();
            }
        }
    }
}
