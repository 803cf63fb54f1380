// Written for this build: the EtherCAT plug-in's "Process Data" page of a slave (its PDOs and their entries). Only what
// this build's callers need: the PDOs the slave connector keeps (with those of the description when it keeps only the
// assigned ones), the entries of the selected PDO, and "Insert..." of an entry into the selected PDO through the object
// dictionary selection dialog (EthercatSDOSelect, PDO mappable objects of the PDO's direction).
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EthercatProcessDataPage : UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
    {
        ListView _lvPDOList;
        ListView _lvEntries;
        ContextMenuStrip _contextMenu;
        ToolStripMenuItem menuItemInsertPDO;
        ArrayList _pdoList = new ArrayList();
        bool _bChanged;

        public EthercatProcessDataPage()
        {
            _lvPDOList = new ListView { Name = "_lvPDOList", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Dock = DockStyle.Top, Height = 150 };
            _lvPDOList.Columns.Add("Index", 80);
            _lvPDOList.Columns.Add("Name", 200);
            _lvPDOList.Columns.Add("Sync Manager", 90);
            _lvPDOList.SelectedIndexChanged += (sender, e) => ShowEntries();
            _lvEntries = new ListView { Name = "_lvEntries", View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
            _lvEntries.Columns.Add("Index", 100);
            _lvEntries.Columns.Add("Name", 200);
            _lvEntries.Columns.Add("Bit length", 70);
            _lvEntries.Columns.Add("Type", 100);
            menuItemInsertPDO = new ToolStripMenuItem("Insert...");
            menuItemInsertPDO.Click += menuItemInsertPDO_Click;
            _contextMenu = new ContextMenuStrip();
            _contextMenu.Items.Add(menuItemInsertPDO);
            _lvEntries.ContextMenuStrip = _contextMenu;
            Name = "EthercatProcessDataPage";
            Controls.Add(_lvEntries);
            Controls.Add(_lvPDOList);
        }

        internal EthercatSlaveConnectorEditor Editor { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public Control Control
        {
            get { return this; }
        }

        public new Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.EtherCATProcessDataPageName; }
        }

        public string PageIdentifier
        {
            get { return "EthercatProcessDataPage"; }
        }

        bool _bIsHidden = true;

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                if (!value)
                    Reload();
            }
        }

        /// <summary>The PDOs of the slave.</summary>
        internal ArrayList PdoList
        {
            get { return _pdoList; }
        }

        /// <summary>Reads the PDOs of the slave connector (with those of the description when the connector keeps only the assigned ones).</summary>
        public void Reload()
        {
            IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, false);
            var pdoList = new ArrayList();
            if (connector != null)
            {
                new LoadSavePDOData(Editor?.XmlHelper).LoadDataFromConfig(pdoList, connector);
                if (!LoadSavePDOData.CheckSaveAllPdoItems(connector) && Editor?.XmlHelper != null)
                    pdoList = Editor.XmlHelper.MergePdoList(Editor.XmlHelper.CreatePdoListFromXML(), pdoList);
            }
            _pdoList = pdoList;
            _lvPDOList.BeginUpdate();
            try
            {
                _lvPDOList.Items.Clear();
                foreach (PDOITEM pdo in _pdoList)
                {
                    var item = new ListViewItem(FormatIndex(pdo.uiIndex)) { Tag = pdo };
                    item.SubItems.Add(pdo.sName);
                    item.SubItems.Add(pdo.iSm >= 0 ? pdo.iSm.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    _lvPDOList.Items.Add(item);
                }
            }
            finally
            {
                _lvPDOList.EndUpdate();
            }
            ShowEntries();
        }

        /// <summary>Keeps the PDOs (when they were changed) in the slave connector.</summary>
        public void Save(bool bCommit)
        {
            if (!bCommit || !_bChanged)
                return;
            _bChanged = false;
            IConnector connector = ConnectorEditorFrame?.GetConnector(ConnectorId, true);
            if (connector != null)
                new LoadSavePDOData(Editor?.XmlHelper).SaveAllPdos(connector, _pdoList);
        }

        static string FormatIndex(uint uiIndex)
        {
            return "16#" + uiIndex.ToString("X4", CultureInfo.InvariantCulture);
        }

        PDOITEM SelectedPdo
        {
            get { return _lvPDOList.SelectedItems.Count > 0 ? _lvPDOList.SelectedItems[0].Tag as PDOITEM : null; }
        }

        void ShowEntries()
        {
            _lvEntries.Items.Clear();
            PDOITEM pdo = SelectedPdo;
            if (pdo == null)
                return;
            foreach (PDOITEMENTRY entry in pdo.Entry)
            {
                var item = new ListViewItem(string.Format(CultureInfo.InvariantCulture, "16#{0:X4}:16#{1:X2}", entry.uiIndex, entry.usSubIndex)) { Tag = entry };
                item.SubItems.Add(entry.sName);
                item.SubItems.Add(entry.uiSize.ToString(CultureInfo.InvariantCulture));
                item.SubItems.Add(entry.sDataType);
                _lvEntries.Items.Add(item);
            }
        }

        /// <summary>
        /// "Insert...": lets the user choose objects of the slave's dictionary that can be mapped into a PDO of the selected
        /// PDO's direction and appends them (or the object entered by hand) to its entries.
        /// </summary>
        void menuItemInsertPDO_Click(object sender, EventArgs e)
        {
            PDOITEM pdo = SelectedPdo;
            if (pdo == null || Editor == null)
                return;
            XMLFileHelper helper = Editor.XmlHelper;
            bool bReceivePdo = pdo.Type == PDOTYPE.RX;
            int nEntriesBefore = pdo.Entry.Count;
            uint uiNextSubIndex = (uint)nEntriesBefore + 1;
            string stPdoName = pdo.sName;
            PDOITEMENTRY entry = new PDOITEMENTRY();
            entry.usSubIndex = (ushort)uiNextSubIndex;
            int nSelected = 0;
            bool bChangedBefore = _bChanged;
            EthercatSDOSelect dlg = new EthercatSDOSelect();
            dlg.LoadXMLFile(helper, true);
            dlg.SetFormData(entry, bReceivePdo);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                nSelected = dlg.GetNumberSelected();
                if (nSelected > 0)
                {
                    PDOITEMENTRY[] entries = new PDOITEMENTRY[nSelected];
                    dlg.GetFormData(entries);
                    foreach (PDOITEMENTRY selected in entries)
                    {
                        if (selected != null)
                            pdo.Entry.Add(selected);
                    }
                }
                else
                {
                    dlg.GetFormData(entry);
                    pdo.Entry.Add(entry);
                }
                pdo.iPdoEntryCount = pdo.Entry.Count;
                _bChanged = pdo.Entry.Count != nEntriesBefore || bChangedBefore;
                ShowEntries();
            }
            dlg.Dispose();
        }
    }
}
