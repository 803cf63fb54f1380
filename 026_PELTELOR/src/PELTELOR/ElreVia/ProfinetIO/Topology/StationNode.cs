/*
 * Shows one scanned station as an editable row of the topology tree table. When the node is built,
 * the station name, IP address and subnet mask are copied from the scan info into separate
 * editable values. Edits through SetValue change only these copies and raise a change event on the
 * model. IsDirty reports whether any copy now differs from the scanned data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
	class StationNode : AbstractTreeNode, ITreeTableNode2
	{
		private TopoScanItem item;
		private List<PDRealData> pdData;
		Icon _icon = null;
		internal TopoScanItem TopoScanItem
		{
			get { return item; }
			private set { item = value; }
		}
		internal PNScanInfo scanInfo { get;private set; }

		public StationNode(TopoScanItem item, ITreeTableModel treeTableModel, ITreeTableNode parent)
			: base(treeTableModel, parent)
		{
			this.item = item;
			scanInfo = item.slave.scanInfo;
			this.pdData = item.pdData;
			StationNameTemp = scanInfo.StationName;
			IPAddressTemp = scanInfo.IPAddress;
			SubnetMaskTemp = scanInfo.SubnetMask;
		}

		internal string StationNameTemp { get; set; }

		internal byte[] IPAddressTemp { get; set; }

		internal byte[] SubnetMaskTemp { get; set; }

		/// <summary>
		/// The name is compared ignoring case, so renaming "Dev1" to "dev1" does not make the node
		/// dirty, while address and mask are compared with ScanData.IsEqual.
		/// </summary>
		internal bool IsDirty
		{
			get
			{
				bool res = !string.Equals(StationNameTemp, scanInfo.StationName, StringComparison.InvariantCultureIgnoreCase)
					|| !ScanData.IsEqual(IPAddressTemp, scanInfo.IPAddress)
					|| !ScanData.IsEqual(SubnetMaskTemp, scanInfo.SubnetMask);
				return res;
			}
		}

		public Icon Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					{
						// Icon must be assigned before this column is rendered, because its bitmap
						// is taken directly.
						return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), StationNameTemp);
					}
				case 1:
					{
						// Column 1 holds only a marker: the NoData text when the scan delivered no
						// PD data, otherwise nothing.
						if (pdData == null || pdData.Count == 0)
						{ 
							return TopoRes.NoData; 
						}
						else 
						{ 
							return string.Empty;
						}
					}
				case 3:
					{
						return FormatUtil.CreateIP(IPAddressTemp);
					}
				case 4:
					{
						return FormatUtil.CreateIP(SubnetMaskTemp);
					}
				default:
					{
						return string.Empty;
					}
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 0:
					// Values that are not strings leave the name unchanged and raise no change
					// event.
					if (value is string)
					{
						StationNameTemp = value as string;
						// Raising the change with this node's index in its parent lets the view
						// refresh the edited row.
						_model.RaiseChanged(new TreeTableModelEventArgs(
							Parent, Parent.GetIndex(this), this));
					}
					break;
				case 3:
				{
					byte[] ip = ConverterHelper.ConvertStringToArray(value as string, 4);
					IPAddressTemp = ip;
						_model.RaiseChanged(new TreeTableModelEventArgs(
							Parent, Parent.GetIndex(this), this));
					}
					break;
				case 4:
					byte[] subnet = ConverterHelper.ConvertStringToArray(value as string, 4);
					SubnetMaskTemp = subnet;
					_model.RaiseChanged(new TreeTableModelEventArgs(
						Parent, Parent.GetIndex(this), this));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Only the name, IP address and subnet mask columns accept edits, matching the cases
		/// SetValue handles.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
				case 3:
				case 4:
					return true;
				case 1:
				case 2:
				default:
					return false;
			}
		}

		public string GetToolTipText(int nColumnIndex)
		{
			// The same error text is returned for every column while the scan item is invalid.
			if (!item.valid)
			{
				return item.errorMessage;
			}
			return string.Empty;
		}
	}
}
