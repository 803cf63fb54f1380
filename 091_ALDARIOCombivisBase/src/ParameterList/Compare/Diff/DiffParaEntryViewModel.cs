/*
 * Wraps one parameter of a diff result as a row for the comparison list view. It holds the
 * parameter, the diff span it came from, its row position in its own list, the indices of the
 * columns that differ, and whether it sits in the source list. The text properties read column
 * content from the parameter's entry and return empty text when no parameter is set, so a row can
 * also stand as a blank placeholder. ParameterDiffListView reads DiffResultSpan, IsInSoureList and
 * DifferingColumns from this type to choose row and cell colors.
 */
using ALDARIO.Combivis.Base.ParameterList;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Utilities.Diff;
using ALDARIO.Utilities.Diff.Engine;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.ParameterList.Compare.Diff
{
    public class DiffParaEntryViewModel
	{
		private DiffParameter _diffPara;
		/// <summary>
		/// Column positions that differ from the other list; the list view compares them with
		/// indices into its AllColumns, so both must count columns the same way.
		/// </summary>
		private List<int> _differingColumns;
		private DiffResultSpan _drs;
		private bool _isInSourceList;
		/// <summary>
		/// A negative value means no row position; RowIndex then shows an empty cell, for example 5
		/// gives "5" and -1 gives "".
		/// </summary>
		private int _rowIndex = -1;

		/// <summary>
		/// The differing-columns list is stored by reference, so later changes by the caller show
		/// up in this row.
		/// </summary>
		public DiffParaEntryViewModel(DiffParameter diffPara, DiffResultSpan drs, int listRowIndex, List<int> differingColumns, bool isInSourceList)
		{
			_diffPara = diffPara;
			_drs = drs;
			_rowIndex = listRowIndex;
			_differingColumns = differingColumns;
			_isInSourceList = isInSourceList;
		}

		public DiffParameter DiffPara { get { return _diffPara; } }

		public List<int> DifferingColumns
		{
			get { return _differingColumns; }
		}

		public DiffResultSpan DiffResultSpan
		{
			get { return _drs; }
		}

		public bool IsInSoureList
		{
			get { return _isInSourceList; }
		}

		public string RowIndex
		{
			get { return _rowIndex >= 0 ? _rowIndex.ToString() : string.Empty; }
		}

		public string Device
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				// Only device entries have a device name; every other entry type shows an empty
				// Device cell.
				if (_diffPara.Entry.Type == SpecialListParameterType.IRMDeviceEntry)
					return ObjectAndDeviceTreeHelper.GetDeviceName(_diffPara.Entry.DeviceReference);
				return string.Empty;
			}
		}

		public string Address
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.Address);
			}
		}

		public string SubIndex
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.SubIndex);
			}
		}

		public string SetCode
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.SetCode);
			}
		}

		public string ReadWriteFlags
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.Flags);
			}
		}

		public string Name
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}

				// Device entries take their name from the full display name of their list
				// parameter, reached through IDefaultParameterListEntry; all other entries use the
				// Name column.
				if (_diffPara.Entry.Type == SpecialListParameterType.IRMDeviceEntry)
					return ((IDefaultParameterListEntry)_diffPara.Entry).ListParameter.GetFullDisplayName(false, false);
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.Name);
			}
		}

		public string Value
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.Value);
			}
		}

		public string Comment
		{
			get
			{
				if (_diffPara == null)
				{
					return string.Empty;
				}
				return _diffPara.Entry.GetColumnContent(ParameterListColumnIndex.Comment);
			}
		}
	}
}
