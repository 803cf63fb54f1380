// Written for this build: 170's report control block page (the control on the editor's "Report" page; the part ships
// only the page around it). Only the members its callers use, in a plain form: the list of report blocks
// (CGlobal.glReportBlock) with New and Delete, and the selected block's name, description, data set, buffering,
// enabling, integrity period and buffer time.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    /// <summary>Edits the report control blocks of the server.</summary>
    public class uiTabReport : UserControl
    {
        /// <summary>While set, filling the controls does not mark the project changed.</summary>
        bool _bLoading;
        CreportBlock _cCurrentRCB;

        readonly ListBox lbxReport_List = new ListBox();
        readonly Button btnReport_Neu = new Button();
        readonly Button btnReport_Loeschen = new Button();
        readonly TextBox tbxReport_Name = new TextBox();
        readonly TextBox tbxReport_Description = new TextBox();
        readonly ComboBox cbxReport_Dataset = new ComboBox();
        readonly CheckBox chbxReport_Buffered = new CheckBox();
        readonly CheckBox chbxReport_Enabled = new CheckBox();
        readonly TextBox tbxReport_IntgPd = new TextBox();
        readonly TextBox tbxReport_BufferTime = new TextBox();

        public uiTabReport()
        {
            _bLoading = true;
            InitializeComponent();
            _bLoading = false;
        }

        /// <summary>Fills the data set box with the data sets of the server (an empty entry first: no data set).</summary>
        public void SetDataSetRefBox()
        {
            bool bLoading = _bLoading;
            _bLoading = true;
            try
            {
                cbxReport_Dataset.Items.Clear();
                cbxReport_Dataset.Items.Add(string.Empty);
                foreach (CdataSet cDataSet in CGlobal.glDataSet)
                    cbxReport_Dataset.Items.Add(cDataSet.sFullName);
                cbxReport_Dataset.Text = _cCurrentRCB == null ? string.Empty : _cCurrentRCB.sDataset;
            }
            finally
            {
                _bLoading = bLoading;
            }
        }

        /// <summary>Lists the report blocks anew and shows the first.</summary>
        public void InitReportTab()
        {
            ShowReportBlock(0);
        }

        /// <summary>A data set was renamed: the blocks that referred to it refer to the new name.</summary>
        public void UpdateDataSetNamesInRCB(string sOldDSName, string sNewName)
        {
            foreach (CreportBlock rcb in CGlobal.glReportBlock)
            {
                if (rcb.sDataset == sOldDSName)
                    rcb.sDataset = sNewName;
            }
            ShowReportBlock(lbxReport_List.SelectedIndex);
        }

        /// <summary>Lists the blocks and shows the one at the index (the first when the index is out of range).</summary>
        void ShowReportBlock(int nIndex)
        {
            bool bLoading = _bLoading;
            _bLoading = true;
            try
            {
                lbxReport_List.Items.Clear();
                foreach (CreportBlock rcb in CGlobal.glReportBlock)
                    lbxReport_List.Items.Add(rcb.sName);
                if (nIndex < 0 || nIndex >= CGlobal.glReportBlock.Count)
                    nIndex = 0;
                _cCurrentRCB = CGlobal.glReportBlock.Count > 0 ? CGlobal.glReportBlock[nIndex] : null;
                if (_cCurrentRCB != null)
                    lbxReport_List.SelectedIndex = nIndex;
                SetDataSetRefBox();
                bool bEnable = _cCurrentRCB != null;
                foreach (Control control in new Control[] { tbxReport_Name, tbxReport_Description, cbxReport_Dataset, chbxReport_Buffered, chbxReport_Enabled, tbxReport_IntgPd, tbxReport_BufferTime, btnReport_Loeschen })
                    control.Enabled = bEnable;
                tbxReport_Name.Text = bEnable ? _cCurrentRCB.sName : string.Empty;
                tbxReport_Description.Text = bEnable ? _cCurrentRCB.sDescription : string.Empty;
                chbxReport_Buffered.Checked = bEnable && _cCurrentRCB.xBuffered;
                chbxReport_Enabled.Checked = bEnable && _cCurrentRCB.xEnabled;
                tbxReport_IntgPd.Text = bEnable ? _cCurrentRCB.sIntgPd : string.Empty;
                tbxReport_BufferTime.Text = bEnable ? _cCurrentRCB.sBufferTime : string.Empty;
            }
            finally
            {
                _bLoading = bLoading;
            }
        }

        void Changed()
        {
            if (!_bLoading)
                CGlobal.ProjectChanged = true;
        }

        void btnReport_Neu_Click(object sender, EventArgs e)
        {
            // The first free name RCB_0, RCB_1, ...
            int nNumber = 0;
            while (CGlobal.glReportBlock.Exists(r => r.sName == "RCB_" + nNumber))
                nNumber++;
            CGlobal.glReportBlock.Add(new CreportBlock("RCB_" + nNumber));
            ShowReportBlock(CGlobal.glReportBlock.Count - 1);
            Changed();
        }

        void btnReport_Loeschen_Click(object sender, EventArgs e)
        {
            if (_cCurrentRCB == null)
                return;
            int nIndex = CGlobal.glReportBlock.IndexOf(_cCurrentRCB);
            CGlobal.glReportBlock.Remove(_cCurrentRCB);
            ShowReportBlock(nIndex - 1);
            Changed();
        }

        void lbxReport_List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bLoading && lbxReport_List.SelectedIndex >= 0)
                ShowReportBlock(lbxReport_List.SelectedIndex);
        }

        void tbxReport_Name_Leave(object sender, EventArgs e)
        {
            if (_cCurrentRCB == null || _bLoading)
                return;
            // A block's name is an object name of the server: letters, digits and underscores, at most 32 characters.
            if (!CGlobal.CheckNewTextboxValue(tbxReport_Name, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 32, true))
                return;
            _cCurrentRCB.sName = tbxReport_Name.Text;
            ShowReportBlock(CGlobal.glReportBlock.IndexOf(_cCurrentRCB));
            Changed();
        }

        void Value_Changed(object sender, EventArgs e)
        {
            if (_cCurrentRCB == null || _bLoading)
                return;
            _cCurrentRCB.sDescription = tbxReport_Description.Text;
            _cCurrentRCB.sDataset = cbxReport_Dataset.Text;
            _cCurrentRCB.xBuffered = chbxReport_Buffered.Checked;
            _cCurrentRCB.xEnabled = chbxReport_Enabled.Checked;
            Changed();
        }

        void tbxReport_Time_Leave(object sender, EventArgs e)
        {
            if (_cCurrentRCB == null || _bLoading)
                return;
            var textBox = (TextBox)sender;
            if (!CGlobal.CheckNewTextboxValue(textBox, 0, 3600000u, true))
                return;
            if (textBox == tbxReport_IntgPd)
                _cCurrentRCB.sIntgPd = textBox.Text;
            else
                _cCurrentRCB.sBufferTime = textBox.Text;
            Changed();
        }

        void InitializeComponent()
        {
            SuspendLayout();
            lbxReport_List.Name = "lbxReport_List";
            lbxReport_List.Location = new Point(8, 8);
            lbxReport_List.Size = new Size(180, 260);
            lbxReport_List.SelectedIndexChanged += lbxReport_List_SelectedIndexChanged;
            btnReport_Neu.Name = "btnReport_Neu";
            btnReport_Neu.Text = "New";
            btnReport_Neu.Location = new Point(8, 276);
            btnReport_Neu.Click += btnReport_Neu_Click;
            btnReport_Loeschen.Name = "btnReport_Loeschen";
            btnReport_Loeschen.Text = "Delete";
            btnReport_Loeschen.Location = new Point(100, 276);
            btnReport_Loeschen.Click += btnReport_Loeschen_Click;
            int nTop = 8;
            foreach (KeyValuePair<string, Control> row in new[]
            {
                new KeyValuePair<string, Control>("Name", tbxReport_Name),
                new KeyValuePair<string, Control>("Description", tbxReport_Description),
                new KeyValuePair<string, Control>("Data set", cbxReport_Dataset),
                new KeyValuePair<string, Control>("Buffered", chbxReport_Buffered),
                new KeyValuePair<string, Control>("Enabled", chbxReport_Enabled),
                new KeyValuePair<string, Control>("Integrity period (ms)", tbxReport_IntgPd),
                new KeyValuePair<string, Control>("Buffer time (ms)", tbxReport_BufferTime),
            })
            {
                Controls.Add(new Label { Text = row.Key, Location = new Point(200, nTop + 3), AutoSize = true });
                row.Value.Location = new Point(340, nTop);
                row.Value.Width = 200;
                Controls.Add(row.Value);
                nTop += 28;
            }
            tbxReport_Name.Name = "tbxReport_Name";
            tbxReport_Name.Leave += tbxReport_Name_Leave;
            tbxReport_Description.Name = "tbxReport_Description";
            tbxReport_Description.TextChanged += Value_Changed;
            cbxReport_Dataset.Name = "cbxReport_Dataset";
            cbxReport_Dataset.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxReport_Dataset.SelectedIndexChanged += Value_Changed;
            chbxReport_Buffered.Name = "chbxReport_Buffered";
            chbxReport_Buffered.CheckedChanged += Value_Changed;
            chbxReport_Enabled.Name = "chbxReport_Enabled";
            chbxReport_Enabled.CheckedChanged += Value_Changed;
            tbxReport_IntgPd.Name = "tbxReport_IntgPd";
            tbxReport_IntgPd.Leave += tbxReport_Time_Leave;
            tbxReport_BufferTime.Name = "tbxReport_BufferTime";
            tbxReport_BufferTime.Leave += tbxReport_Time_Leave;
            Controls.Add(lbxReport_List);
            Controls.Add(btnReport_Neu);
            Controls.Add(btnReport_Loeschen);
            Name = "uiTabReport";
            Size = new Size(560, 310);
            ResumeLayout(false);
        }
    }
}
