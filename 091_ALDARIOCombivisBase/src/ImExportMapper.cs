/*
 * A dialog that lets the user confirm or edit how device references map to node addresses when
 * exporting .wr5 or .dw5 files or importing .wr5 files. Each Show method sets the captions, adds
 * one row per dictionary entry to the mapping table under its header row, and then either shows
 * the dialog modally or reports OK without showing it. Each row holds a selector in column 0, the
 * fixed source value in column 1 and the editable target value in column 2.
 * GetUserDefinedImExportMapping must be called after a Show method, because it reads that grid
 * back by cell position.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.ParameterList.ImExport;
using ALDARIO.Combivis.Controls;
using ALDARIO.Combivis.Controls.Dialogs;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base;

public class ImExportMapper : DialogBase
{
    /// <summary>
    /// Stays null here, so Dispose only disposes it if something assigns it.
    /// </summary>
    private IContainer components = null;

    private TableLayoutPanel tableLayoutPanelMapping;

    private Label labelMappedFrom;

    private Label labelAction;

    private Label labelMappedTo;

    protected PictureBox pictureBox1;

    protected Label labelText;

    private Panel panelAutoScroll;

    private TableLayoutPanel tableLayoutPanelInfo;

    private Panel panelLine;

    public ImExportMapper()
    {
        InitializeComponent();
    }

    public DialogResult ShowWR5ExportDialog(Dictionary<int, int> devices)
    {
        Text = Properties.Resources.rsExport + " .wr5";
        labelText.Text = Properties.Resources.rsImExportMapperInfoWR5Export;
        labelAction.Text = Properties.Resources.rsExport;
        labelMappedFrom.Text = Properties.Resources.rsDevice;
        labelMappedTo.Text = Properties.Resources.rsNodeAddress;
        tableLayoutPanelMapping.SuspendLayout();
        // One header row plus one row per device. The table's GrowStyle is FixedSize, so it cannot
        // add rows when it fills up, and RowCount must be set before the controls are added.
        tableLayoutPanelMapping.RowCount = devices.Count + 1;
        // Each pass adds exactly three controls, and the order of the Add calls decides which
        // column each control lands in: checkbox, then device, then node address.
        foreach (KeyValuePair<int, int> device in devices)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Checked = true;
            checkBox.AutoSize = true;
            checkBox.Anchor = AnchorStyles.None;
            PlainTextNumericUpDown plainTextNumericUpDown = new PlainTextNumericUpDown();
            plainTextNumericUpDown.StringReplacements = ObjectAndDeviceTreeHelper.GetKnownDevicesForUpDownControl(-1);
            plainTextNumericUpDown.Minimum = decimal.Zero;
            // Values outside 0..65535 make the Value assignment below throw
            // ArgumentOutOfRangeException, so every key and value must lie in that range.
            plainTextNumericUpDown.Maximum = new decimal(65535);
            plainTextNumericUpDown.Value = device.Key;
            plainTextNumericUpDown.Anchor = AnchorStyles.Left;
            plainTextNumericUpDown.Width = 150;
            // Only the node address column is editable for export; the device is shown for
            // reference.
            plainTextNumericUpDown.Enabled = false;
            NumericUpDown numericUpDown = new NumericUpDown();
            numericUpDown.Minimum = decimal.Zero;
            numericUpDown.Maximum = new decimal(65535);
            numericUpDown.Value = device.Value;
            numericUpDown.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            numericUpDown.AutoSize = true;
            tableLayoutPanelMapping.Controls.Add(checkBox);
            tableLayoutPanelMapping.Controls.Add(plainTextNumericUpDown);
            tableLayoutPanelMapping.Controls.Add(numericUpDown);
        }

        tableLayoutPanelMapping.ResumeLayout();
        // With exactly one device there is nothing to choose, so the dialog is skipped.
        // DialogResult is still set to OK so that GetUserDefinedImExportMapping returns that
        // single row, for example device 3 mapped to address 5 with shouldMap true.
        if (devices.Count == 1)
        {
            base.DialogResult = DialogResult.OK;
            return DialogResult.OK;
        }

        return ShowDialog();
    }

    public DialogResult ShowDW5ExportDialogIfNecessary(Dictionary<int, int> devices)
    {
        Text = Properties.Resources.rsExport + " .dw5";
        labelText.Text = Properties.Resources.rsImExportMapperInfoDW5Export;
        labelAction.Text = Properties.Resources.rsExport;
        labelMappedFrom.Text = Properties.Resources.rsDevice;
        labelMappedTo.Text = Properties.Resources.rsNodeAddress;
        tableLayoutPanelMapping.SuspendLayout();
        tableLayoutPanelMapping.RowCount = devices.Count + 1;
        int num = 0;
        foreach (KeyValuePair<int, int> device in devices)
        {
            RadioButton radioButton = new RadioButton();
            // Only the first row starts checked. All radio buttons share the mapping table as
            // their parent, so checking one clears the others and only one device is selected for
            // export.
            radioButton.Checked = num == 0;
            radioButton.AutoSize = true;
            radioButton.Anchor = AnchorStyles.None;
            PlainTextNumericUpDown plainTextNumericUpDown = new PlainTextNumericUpDown();
            plainTextNumericUpDown.StringReplacements = ObjectAndDeviceTreeHelper.GetKnownDevicesForUpDownControl(-1);
            plainTextNumericUpDown.Minimum = decimal.Zero;
            plainTextNumericUpDown.Maximum = new decimal(65535);
            plainTextNumericUpDown.Value = device.Key;
            plainTextNumericUpDown.Anchor = AnchorStyles.Left;
            plainTextNumericUpDown.Width = 150;
            plainTextNumericUpDown.Enabled = false;
            NumericUpDown numericUpDown = new NumericUpDown();
            numericUpDown.Minimum = decimal.Zero;
            numericUpDown.Maximum = new decimal(65535);
            numericUpDown.Value = device.Value;
            numericUpDown.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            numericUpDown.AutoSize = true;
            tableLayoutPanelMapping.Controls.Add(radioButton);
            tableLayoutPanelMapping.Controls.Add(plainTextNumericUpDown);
            tableLayoutPanelMapping.Controls.Add(numericUpDown);
            num++;
        }

        tableLayoutPanelMapping.ResumeLayout();
        // Unlike the .wr5 export, zero devices also skip the dialog and report OK.
        if (devices.Count <= 1)
        {
            base.DialogResult = DialogResult.OK;
            return DialogResult.OK;
        }

        return ShowDialog();
    }

    /// <summary>
    /// The import reverses the columns. The node address is the fixed column 1 and the device
    /// reference is the editable column 2. This dialog is always shown, even for a single entry.
    /// </summary>
    public DialogResult ShowWR5ImportDialog(Dictionary<int, int> devices)
    {
        Text = Properties.Resources.rsImport + " .wr5";
        labelAction.Text = Properties.Resources.rsImport;
        labelMappedFrom.Text = Properties.Resources.rsNodeAddress;
        labelMappedTo.Text = Properties.Resources.rsDeviceReference;
        labelText.Text = Properties.Resources.rsImExportMapperInfoWR5Import;
        tableLayoutPanelMapping.RowCount = devices.Count + 1;
        foreach (KeyValuePair<int, int> device in devices)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Checked = true;
            checkBox.AutoSize = true;
            checkBox.Anchor = AnchorStyles.None;
            NumericUpDown numericUpDown = new NumericUpDown();
            numericUpDown.Minimum = decimal.Zero;
            numericUpDown.Maximum = new decimal(65535);
            numericUpDown.Value = device.Key;
            numericUpDown.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            numericUpDown.AutoSize = true;
            numericUpDown.Enabled = false;
            PlainTextNumericUpDown plainTextNumericUpDown = new PlainTextNumericUpDown();
            plainTextNumericUpDown.StringReplacements = ObjectAndDeviceTreeHelper.GetKnownDevicesForUpDownControl(-1);
            plainTextNumericUpDown.Minimum = decimal.Zero;
            plainTextNumericUpDown.Maximum = new decimal(65535);
            plainTextNumericUpDown.Value = device.Value;
            plainTextNumericUpDown.Anchor = AnchorStyles.Left;
            plainTextNumericUpDown.Width = 150;
            tableLayoutPanelMapping.Controls.Add(checkBox);
            tableLayoutPanelMapping.Controls.Add(numericUpDown);
            tableLayoutPanelMapping.Controls.Add(plainTextNumericUpDown);
        }

        return ShowDialog();
    }

    /// <summary>
    /// Returns null unless the dialog ended with OK. Otherwise it returns one entry per data row,
    /// keyed by the column 1 value: the device for export or the node address for import. For
    /// example, an unchecked row with 2 in column 1 and 7 in column 2 gives key 2 with
    /// ImExportMappingInformation(false, 7).
    /// </summary>
    public Dictionary<int, ImExportMappingInformation> GetUserDefinedImExportMapping()
    {
        if (base.DialogResult == DialogResult.OK)
        {
            Dictionary<int, ImExportMappingInformation> dictionary = new Dictionary<int, ImExportMappingInformation>();
            // Starts at row 1 because row 0 holds the header labels.
            for (int i = 1; i < tableLayoutPanelMapping.RowCount; i++)
            {
                bool shouldMap;
                // Column 0 holds a CheckBox in the .wr5 dialogs and a RadioButton in the .dw5
                // dialog.
                if (tableLayoutPanelMapping.GetControlFromPosition(0, i) is CheckBox)
                {
                    shouldMap = (tableLayoutPanelMapping.GetControlFromPosition(0, i) as CheckBox).Checked;
                }
                else
                {
                    shouldMap = (tableLayoutPanelMapping.GetControlFromPosition(0, i) as RadioButton).Checked;
                }

                int key = (int)(tableLayoutPanelMapping.GetControlFromPosition(1, i) as NumericUpDown).Value;
                int nodeAddress = (int)(tableLayoutPanelMapping.GetControlFromPosition(2, i) as NumericUpDown).Value;
                // Add throws if two rows carry the same column 1 value. The rows come from
                // dictionary keys, so their column 1 values start out distinct.
                dictionary.Add(key, new ImExportMappingInformation(shouldMap, nodeAddress));
            }

            return dictionary;
        }

        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Places the three header labels in row 0, columns 0 to 2, and puts the mapping table inside a
    /// scrolling panel, so long device lists scroll. The OK and Cancel buttons and their panel are
    /// inherited, and only their resources are applied here.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ALDARIO.Combivis.Base.ImExportMapper));
        this.tableLayoutPanelMapping = new System.Windows.Forms.TableLayoutPanel();
        this.labelMappedFrom = new System.Windows.Forms.Label();
        this.labelAction = new System.Windows.Forms.Label();
        this.labelMappedTo = new System.Windows.Forms.Label();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.labelText = new System.Windows.Forms.Label();
        this.panelAutoScroll = new System.Windows.Forms.Panel();
        this.tableLayoutPanelInfo = new System.Windows.Forms.TableLayoutPanel();
        this.panelLine = new System.Windows.Forms.Panel();
        this.panelButtons.SuspendLayout();
        this.tableLayoutPanelMapping.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.panelAutoScroll.SuspendLayout();
        this.tableLayoutPanelInfo.SuspendLayout();
        base.SuspendLayout();
        resources.ApplyResources(this.buttonCancel, "buttonCancel");
        resources.ApplyResources(this.buttonOK, "buttonOK");
        resources.ApplyResources(this.panelButtons, "panelButtons");
        resources.ApplyResources(this.panelPadding1, "panelPadding1");
        resources.ApplyResources(this.tableLayoutPanelMapping, "tableLayoutPanelMapping");
        this.tableLayoutPanelMapping.Controls.Add(this.labelMappedFrom, 1, 0);
        this.tableLayoutPanelMapping.Controls.Add(this.labelAction, 0, 0);
        this.tableLayoutPanelMapping.Controls.Add(this.labelMappedTo, 2, 0);
        this.tableLayoutPanelMapping.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        this.tableLayoutPanelMapping.Name = "tableLayoutPanelMapping";
        resources.ApplyResources(this.labelMappedFrom, "labelMappedFrom");
        this.labelMappedFrom.Name = "labelMappedFrom";
        resources.ApplyResources(this.labelAction, "labelAction");
        this.labelAction.Name = "labelAction";
        resources.ApplyResources(this.labelMappedTo, "labelMappedTo");
        this.labelMappedTo.Name = "labelMappedTo";
        resources.ApplyResources(this.pictureBox1, "pictureBox1");
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.TabStop = false;
        resources.ApplyResources(this.labelText, "labelText");
        this.labelText.Name = "labelText";
        resources.ApplyResources(this.panelAutoScroll, "panelAutoScroll");
        this.panelAutoScroll.Controls.Add(this.tableLayoutPanelMapping);
        this.panelAutoScroll.Name = "panelAutoScroll";
        resources.ApplyResources(this.tableLayoutPanelInfo, "tableLayoutPanelInfo");
        this.tableLayoutPanelInfo.Controls.Add(this.pictureBox1, 0, 0);
        this.tableLayoutPanelInfo.Controls.Add(this.labelText, 1, 0);
        this.tableLayoutPanelInfo.Name = "tableLayoutPanelInfo";
        this.panelLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources(this.panelLine, "panelLine");
        this.panelLine.Name = "panelLine";
        resources.ApplyResources(this, "$this");
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ControlBox = false;
        base.Controls.Add(this.panelAutoScroll);
        base.Controls.Add(this.panelLine);
        base.Controls.Add(this.tableLayoutPanelInfo);
        base.Name = "ImExportMapper";
        base.Controls.SetChildIndex(this.panelButtons, 0);
        base.Controls.SetChildIndex(this.tableLayoutPanelInfo, 0);
        base.Controls.SetChildIndex(this.panelLine, 0);
        base.Controls.SetChildIndex(this.panelAutoScroll, 0);
        this.panelButtons.ResumeLayout(false);
        this.panelButtons.PerformLayout();
        this.tableLayoutPanelMapping.ResumeLayout(false);
        this.tableLayoutPanelMapping.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.panelAutoScroll.ResumeLayout(false);
        this.panelAutoScroll.PerformLayout();
        this.tableLayoutPanelInfo.ResumeLayout(false);
        this.tableLayoutPanelInfo.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
