/*
 * Builds the table shown by the device-scan dialog. ScanColumnIndex fixes the logical column
 * positions, ScanTableModel builds the visible columns, and ScanTableNode turns one scanned device
 * record into the text for each cell. The model adds the ident-number column only when asked. A
 * node therefore maps a view column back to a logical index by checking the controller's master
 * configuration, shifting every column from IdentNr onward by one when that column is absent.
 * Nodes take all their data from their PNScanInfo and the ScanDialogController, and they are
 * read-only: editing is refused and written values are ignored.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controller;
using PELTELOR.ElreVia.DiagnosticsObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Component;
using PELTELOR.ElreVia.Compatibility.Profinet;
using PELTELOR.ElreVia.ProfinetIO.Compatibility;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Controls for the View of DeviceScan
    /// </summary>
    internal class ScanColumnIndex
    {
        /// <summary>
        /// Logical column positions read by ScanTableNode.GetValue. They equal the view's column
        /// numbers only when the IdentNr column is shown; otherwise view columns from 3 onward are
        /// one lower than these values.
        /// </summary>
        internal const int DeviceName = 0;
        internal const int DeviceType = 1;
        internal const int StationName = 2;
        internal const int IdentNr = 3;
        internal const int MAC = 4;
        internal const int IP = 5;
        internal const int SubnetMask = 6;
    }

    /// <summary>
    /// Columns are added in the order of ScanColumnIndex, so this order must stay in step with
    /// those constants.
    /// </summary>
    internal class ScanTableModel : DefaultTreeTableModel
    {
        /// <summary>
        /// showIdentNr gives seven columns when true and six when false. It must agree with
        /// MasterConfig.ScanModuleIdentNrSupported, which the nodes use to map columns, or cells
        /// land under the wrong headers.
        /// </summary>
        internal ScanTableModel(bool showIdentNr)
        {
            AddColumn(
                    ScanRes.ColumnDeviceName,
                    System.Windows.Forms.HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    false);
            AddColumn(
                ScanRes.ColumnDeviceType,
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
            AddColumn(
                ScanRes.ColumnStationName,
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
            // This is the only optional column; ScanTableNode.GetValue applies the matching index
            // shift.
            if (showIdentNr)
            {
                AddColumn(
                        ScanRes.ColumnIdentNr,
                        System.Windows.Forms.HorizontalAlignment.Left,
                        LabelTreeTableViewRenderer.NormalString,
                        TextBoxTreeTableViewEditor.TextBox,
                        false);
            }
            AddColumn(
                    ScanRes.ColumnMAC,
                    System.Windows.Forms.HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    false);
            AddColumn(
                ScanRes.ColumnIP,
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
            AddColumn(
                ScanRes.ColumnSubnetMask,
                System.Windows.Forms.HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
        }

    }

    /// <summary>
    /// One row of the scan table, wrapping a single PNScanInfo. The name and type texts are fixed
    /// in the constructor; the other cells are formatted on every GetValue call.
    /// </summary>
    internal class ScanTableNode : AbstractTreeNode
    {
        private PNScanInfo _scanInfo;
        /// <summary>
        /// Supplies the master configuration for the column mapping and the IP check for the
        /// ident-number cell.
        /// </summary>
        private ScanDialogController controller;
        /// <summary>
        /// These four 16x16 bitmaps are shared by all rows and are created once by the static
        /// constructor.
        /// </summary>
        private static System.Drawing.Image _emptyImage;
        private static System.Drawing.Image _newImage;
        private static System.Drawing.Image _okImage;
        private static System.Drawing.Image _errorImage;

        internal PNScanInfo ScanInfo
        {
            get { return _scanInfo; }
            set { _scanInfo = value; }
        }

        public ScanTableNode(PNScanInfo scanInfo, ScanDialogController controller, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this._scanInfo = scanInfo;
            this.controller = controller;

            // With a matching device description, its name gives both the IEC identifier for the
            // name column and the raw name for the type column. Without one, the name column shows
            // an attention text and the type column shows a not-found text followed by the scanned
            // device type.
            if (scanInfo.Devdesc != null)
            {
                DeviceName = PNScanInfo.BuildIecIdentifier(ScanInfo.Devdesc.DeviceInfo.Name);
                DeviceID = ScanInfo.Devdesc.DeviceInfo.Name;
            }
            else
            {
                DeviceName = ScanRes.DeviceAttention;
                DeviceID = ScanRes.DeviceNotFound + " " + ScanInfo.deviceType;
            }
        }

        private string deviceName;
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        private string deviceID;
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        public override object GetValue(int nColumnIndex)
        {
            int index = nColumnIndex;
            // Example: when ident numbers are unsupported the view has six columns, so view column
            // 3 reads index 4 (MAC) and view column 5 reads index 6 (subnet mask). Columns 0 to 2
            // are unchanged.
            if (nColumnIndex >= ScanColumnIndex.IdentNr && !this.controller.MasterConfig.ScanModuleIdentNrSupported)
            {
                index++; // MAC address is one column more to the right
            }
            switch (index)
            {
                case ScanColumnIndex.DeviceName:
                    return this.DeviceName;
                case ScanColumnIndex.DeviceType:
                    return this.DeviceID;
                case ScanColumnIndex.StationName:
                    return this.ScanInfo.StationName;
                case ScanColumnIndex.IdentNr:
                    // The ident number is shown if the scan delivered one. Otherwise the cell
                    // stays empty when the device's IP settings fit the master's subnet, and shows
                    // an error text when they do not.
                    if (this._scanInfo.hasIdentNr)
                    {
                        return FormatUtil.CreateIdentNr(this.ScanInfo.IdentNr);
                    }
                    else
                    {
                        return this.controller.CheckIPConfig(this.ScanInfo)
                            ? String.Empty
                            : Strings.ErrorScanIdentNr;
                    }
                case ScanColumnIndex.MAC:
                    return FormatUtil.CreateMac(this.ScanInfo.Mac);                    
                case ScanColumnIndex.IP:
                    return FormatUtil.CreateIP(this.ScanInfo.IPAddress);
                case ScanColumnIndex.SubnetMask:
                    return FormatUtil.CreateIP(this.ScanInfo.SubnetMask);
            }
            // Reached for any index past the subnet-mask column.
            return string.Empty;
        }

        static ScanTableNode()
        {
            _emptyImage = new System.Drawing.Bitmap(16, 16);
            _newImage = new System.Drawing.Bitmap(16, 16);
            _okImage = new System.Drawing.Bitmap(16, 16);
            _errorImage = new System.Drawing.Bitmap(16, 16);
        }

        /// <summary>
        /// No cell in the scan table can be edited.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Writes are ignored, which matches IsEditable always returning false.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }
} 
