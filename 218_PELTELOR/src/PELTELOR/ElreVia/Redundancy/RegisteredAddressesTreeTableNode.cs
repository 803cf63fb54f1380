/*
 * Provides a read-only leaf row for a tree table that shows one redundant area's start and size in
 * two columns, greyed out when the area is not modifiable. It reports no children and no parent,
 * and refuses edits. GetValue builds fresh display data from the held area on each call.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DeviceIdentification;
using PELTELOR.ElreVia.Core.Engine;
using System.Drawing;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    class RegisteredAddressesTreeTableNode : ITreeTableNode

	{
        private IRedundantArea _area;
        /// <summary>
        /// Set once in the constructor; when false, GetValue draws both columns in gray instead of
        /// black.
        /// </summary>
        private bool _bModifyable;


        internal RegisteredAddressesTreeTableNode(IRedundantArea area, bool bModifyable)
        {
            _area = area;
            _bModifyable = bModifyable;            
        }

        internal IRedundantArea Area
        {
            get
            {
                return _area;
            }
        }

        internal bool Modifyable
        {
            get
            {
                return _bModifyable;
            }
        }


		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Column 0 yields the area's Start and column 1 its Size as text; any other index throws.
		/// The back colour stays transparent in every case.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
            Color clrForeColor = Color.Black;
            Color clrBackColor = System.Drawing.Color.Transparent;
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            if (!_bModifyable)
            {
                clrForeColor = Color.Gray;
                clrBackColor = Color.Transparent;
            }

			if (nColumnIndex == 0)
			{
				return new RedundancyTreeTableNodeData(null, null, null, _area.Start, _area.Start, clrForeColor, clrBackColor, fontStyle, false, false);
			}
			else if (nColumnIndex == 1)
			{
				return new RedundancyTreeTableNodeData(null, null, null, _area.Size.ToString(), _area.Size.ToString(), clrForeColor, clrBackColor, fontStyle, false, false);
			}
			else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Throws for every column, consistent with IsEditable returning false for all columns.
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Left empty because this node never has children to reorder.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

        #endregion
    }
}
