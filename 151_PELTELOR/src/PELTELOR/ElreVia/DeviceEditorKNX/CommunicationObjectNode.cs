/*
 * Presents one CommunicationObject as a read-only leaf row of a tree table. GetValue maps a column
 * index to a field of the wrapped object, and every structural member reports a node with no
 * children and no parent. Nothing can be edited: IsEditable always returns false and SetValue does
 * nothing.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    class CommunicationObjectNode : ITreeTableNode
    {
        CommunicationObject _commobject; 
        internal CommunicationObject CommObject
        {
            get { return _commobject; }
        }

        #region ctor
        public CommunicationObjectNode(DeviceEditorKNX.CommunicationObject commobject)
        {
            this._commobject = commobject;                        
        }
        #endregion
       
		#region ITreeTableNode Members
        /// <summary>
        /// The declaration order sets the column indices, from 0 for the channel number to 4 for
        /// the data type, so reordering these members moves values between columns.
        /// </summary>
        private enum EditorColumns { ColumnChannelNumber, ColumnName, ColumObjectfunction, ColumnType, ColumnDataType };
        public object GetValue(int nColumnIndex)
        {
            
            // Any int can be cast to the enum, so an index outside 0..4 reaches the default branch
            // and throws.
            switch((EditorColumns)nColumnIndex)
            {
                // ChannelNumber
                case EditorColumns.ColumnChannelNumber:
                    return _commobject.ChannelNumber;
                case EditorColumns.ColumnName:
                    return _commobject.Name;
                case EditorColumns.ColumObjectfunction:
                    return _commobject.ObjectFunction;
                case EditorColumns.ColumnType:
                    // Any Direction other than KNXType.Input is shown with the output text.
                    if (_commobject.Direction == KNXType.Input) return Resources.Strings.KNXTypeInput;
                    else return Resources.Strings.KNXTypeOutput;
                case EditorColumns.ColumnDataType:
                    // This relies on KNXDatatype.ToString, so type 5 shows its padded subtype and
                    // every other type shows a wildcard.
                    return _commobject.KnxDataType.ToString();
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Because ChildCount is fixed at 0, this is always false and the node is always a leaf.
        /// </summary>
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public int ChildCount
        {
            get { return 0;}
        }

        /// <summary>
        /// Empty on purpose, matching IsEditable, which returns false for every column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            
        }

        /// <summary>
        /// Stellt den Nachfolgeknoten am angegegeben Index bereit.
        /// </summary>
        /// <param name="nIndex">Der Index des Nachfolgeknotens.</param>
        /// <returns>Der gefundene Nachfolgeknoten, andernfalls <b>null</b>.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Gibt an, ob der Wert am angegebenen Index verändert werden kann.
        /// </summary>
        /// <param name="nColumnIndex">Der Index eines spaltenspezifischen Wertes</param>
        /// <returns>Gibt <b>true</b> zurück, wenn der Wert editierbar ist, andernfalls <b>false</b>.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Der übergeordnete Knoten.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

		#endregion

    }
}
