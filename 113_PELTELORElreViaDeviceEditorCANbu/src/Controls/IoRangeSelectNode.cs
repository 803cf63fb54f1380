/*
 * Adapts one IORange to the tree-table node interface as a read-only leaf row. GetValue maps each
 * column constant to a field of the wrapped range, and shows the index through the language
 * model's IEC converter in hexadecimal. Every other member reports no children, no parent and no
 * editable cells.
 */
using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    class IoRangeSelectNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        #region --- Fields ---
        private IORange _node;
        private IoRangeSelectModel _model;
        /// <summary>
        /// Column numbers must stay in step with the order in which IoRangeSelectModel adds its
        /// columns.
        /// </summary>
        private const int COLUMN_RANGENAME = 0;
        private const int COLUMN_COUNT = 1;
        private const int COLUMN_DATATYPE = 2;
        private const int COLUMN_INDEX = 3;
        private const int COLUMN_NEWPDO = 4;
        #endregion

        #region Properties

        public IORange ItemData
        {
            get
            {
                return _node;
            }
        }

        #endregion
        #region Constructor
        public IoRangeSelectNode(IORange item, IoRangeSelectModel model)
        {
            this._node = item;
            this._model = model;
        }
        #endregion

        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_RANGENAME:
                    return _node.stRangeName;
                case COLUMN_COUNT:
                    return _node.nCount;
                case COLUMN_DATATYPE:
                    return _node.stDatatype;
                case COLUMN_INDEX:
                    // Passes the unsigned index through the IEC converter in hexadecimal mode, so
                    // the column shows the converter's formatted value rather than the raw uint.
                    return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal).GetInteger(_node.uiIndex, TypeClass.UInt);
                case COLUMN_NEWPDO:
                    return _node.bForceNewPdo;
                default:
                    // Any column number outside 0 to 4 is rejected.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Always throws; IsEditable returns false for every column, so callers that check it
            // first never reach this.
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// Rows have no children, so every lookup reports position 0.
        /// </summary>
        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get { return null; }
        }

        #endregion
    }
}
