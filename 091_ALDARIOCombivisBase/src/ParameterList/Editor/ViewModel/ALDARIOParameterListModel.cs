/*
 * Presents the editor's parameter list to the tree table control as a flat list of root rows, one
 * ALDARIOParameterListNode per entry. The set of shown columns is kept as a bit mask, first built
 * from the stored column widths, where bit n stands for the column whose enum value is n. The
 * mapping methods convert between a column's identity and its position among visible columns by
 * walking the enum values in order. ShowColumn and HideColumn keep the mask and the control's
 * columns in step. A weakly held handler on a static device tree event refreshes device name cells
 * when devices change.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel
{
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
    using PELTELOR.ElreVia.Controls.Controls;
    using ALDARIO.ParameterModel;
    using ALDARIO.Combivis.ALDARIOControlLibrary.Controls;
    using System;
    using System.Collections.Generic;

    using ALDARIO.Combivis.Utilities.TreeTable;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;

    public class ALDARIOParameterListModel : DefaultTreeTableModel
    {
        private ALDARIOParameterListEditor _editor;

        private readonly EventHandler _deviceTreeChangedHandler;

        public ALDARIOParameterListModel(ALDARIOParameterListEditor editor)
        {
            _editor = editor;
            // A column counts as visible when its stored width is positive. Widths {120, 0, 80}
            // give mask 0b101, that is 5, which shows the columns with values 0 and 2.
            var columnWidths = _editor.getViewModel(false).ColumnWidths;
            int mask = 0;
            for (var index = 0; index < columnWidths.Count; index++)
            {
                if (columnWidths[index] > 0)
                {
                    mask |= 1 << index;
                }
            }

            this.VisibleColumnsMask = (ParameterListColumnMask)mask;

            // Columns are appended in call order, but the mapping methods count visible columns in
            // ascending enum value order. This sequence therefore has to follow that order, or
            // cell lookups hit the wrong column. Hidden columns are skipped.
            TryAddColumn(ParameterListColumnIndex.SequenceNumber);
            TryAddColumn(ParameterListColumnIndex.DeviceRef);
            TryAddColumn(ParameterListColumnIndex.DeviceName);
            TryAddColumn(ParameterListColumnIndex.ParamAddress);
            TryAddColumn(ParameterListColumnIndex.ParamSubIndex);
            TryAddColumn(ParameterListColumnIndex.ParamSet);
            TryAddColumn(ParameterListColumnIndex.ParamReadWrite);
            TryAddColumn(ParameterListColumnIndex.ParamIDText);
            TryAddColumn(ParameterListColumnIndex.ParamOriginalName);
            TryAddColumn(ParameterListColumnIndex.ParamUserName);
            TryAddColumn(ParameterListColumnIndex.ParamWLUpDownValue);
            TryAddColumn(ParameterListColumnIndex.ParamValue);
            TryAddColumn(ParameterListColumnIndex.ParamComment);

            // The static event holds only a handler with a weak reference to this model, so the
            // model stays collectable and the finalizer unsubscribes the stored handler.
            _deviceTreeChangedHandler = CreateWeakDeviceTreeHandler(this);
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.ObjectAndDeviceTreeHelper.DeviceAddedRemovedRenamed +=
                _deviceTreeChangedHandler;
        }


        /// <summary>
        /// Removes the stored handler from the static event. Until this runs, a handler whose model
        /// has been collected simply does nothing.
        /// </summary>
        ~ALDARIOParameterListModel()
        {
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.ObjectAndDeviceTreeHelper.DeviceAddedRemovedRenamed -=
                _deviceTreeChangedHandler;
        }

        /// <summary>
        /// The method is static so the lambda cannot capture this; it closes over the WeakReference
        /// only.
        /// </summary>
        private static EventHandler CreateWeakDeviceTreeHandler(ALDARIOParameterListModel model)
        {
            var weakModel = new WeakReference(model);
            return (sender, e) =>
            {
                var target = weakModel.Target as ALDARIOParameterListModel;
                if (target != null)
                {
                    target.ObjectAndDeviceTreeHelper_DeviceAddedRemovedRenamed(sender, e);
                }
            };
        }


        /// <summary>
        /// Only needed when device names are shown. Each row whose entry is a default entry is
        /// reported as changed, so its cells are read again; other entry kinds are left alone.
        /// </summary>
        private void ObjectAndDeviceTreeHelper_DeviceAddedRemovedRenamed(object sender, EventArgs e)
        {
            if (IsColumnVisible(ParameterListColumnIndex.DeviceName))
            {
                foreach (ALDARIOParameterListNode node in GetChildNodes())
                {
                    if (node.ParameterListEntry is IDefaultParameterListEntry)
                    {
                        this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a column only if its mask bit is set. The value column uses the editor's comparison
        /// renderer and all others use plain label rendering. Cells stay read-only, since the nodes
        /// report IsEditable as false.
        /// </summary>
        private void TryAddColumn(ParameterListColumnIndex column)
        {
            if (IsColumnVisible(column))
            {
                var renderer = column == ParameterListColumnIndex.ParamValue ? this._editor.CompareValuesTreeTableViewRenderer : LabelTreeTableViewRenderer.NormalString;
                var header = GetColumnName(column);

                this.AddColumn(header, System.Windows.Forms.HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        private string GetColumnName(ParameterListColumnIndex column)
        {
            switch (column)
            {
                case ParameterListColumnIndex.SequenceNumber:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderSequenceNumber;
                case ParameterListColumnIndex.DeviceRef:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderDeviceRef;
                case ParameterListColumnIndex.DeviceName:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderDeviceName;
                case ParameterListColumnIndex.ParamOriginalName:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamOriginalName;
                case ParameterListColumnIndex.ParamUserName:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamUserName;
                case ParameterListColumnIndex.ParamIDText:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamIDText;
                case ParameterListColumnIndex.ParamAddress:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamAddress;
                case ParameterListColumnIndex.ParamSubIndex:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamSubIndex;
                case ParameterListColumnIndex.ParamSet:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamSet;
                case ParameterListColumnIndex.ParamReadWrite:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamReadWrite;
                case ParameterListColumnIndex.ParamWLUpDownValue:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamWLUpDownValue;
                case ParameterListColumnIndex.ParamValue:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamValue;
                case ParameterListColumnIndex.ParamComment:
                    return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListHeaderParamComment;
                // Any other value gets an empty header.
                default:
                    return string.Empty;
            }
        }

        /// <summary> Refill this instance. </summary>
        internal void Refill(bool setCommResultStrToInactive)
        {
            // Rebuilds all rows from the current view model. With no view model, the table is left
            // empty.
            this.ClearRootNodes();
            IParameterList _parameterList = _editor.getViewModel(false);
            if (_parameterList != null)
            {
                foreach (IParameterListEntry entry in _parameterList.Entries)
                {
                    IDefaultParameterListEntry defEntry = entry as IDefaultParameterListEntry;

                    if (defEntry != null)
                    {
                        // A default entry's communication result is set to int.MaxValue when
                        // setCommResultStrToInactive is true or the stored result is non-zero. A
                        // zero result is kept unless the flag is set.
                        if (setCommResultStrToInactive || defEntry.ListParameter.CommunicationResult != 0)
                        {
                            defEntry.ListParameter.SetCommResult(int.MaxValue);
                        }
                    }


                    ALDARIOParameterListNode node = new ALDARIOParameterListNode(this, entry);
                    this.AddRootNode(node);
                }
            }
        }

        /// <summary>
        /// Returns null when no row carries the position ID.
        /// </summary>
        internal IParameterListEntry GetEntryById(long positionId)
        {
            ALDARIOParameterListNode node = GetParameterListNodeById(positionId);

            if (node == null)
            {
                return null;
            }

            return node.ParameterListEntry;
        }


        /// <summary>
        /// Lazily yields every root row as the node type. Each child must be an
        /// ALDARIOParameterListNode, or the cast throws.
        /// </summary>
        public IEnumerable<ALDARIOParameterListNode> GetChildNodes()
        {
            for (int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                yield return (ALDARIOParameterListNode)this.Sentinel.GetChild(i);
            }
        }


        /// <summary>
        /// A linear scan that returns the first row whose entry has the position ID, or null if
        /// none does.
        /// </summary>
        internal ALDARIOParameterListNode GetParameterListNodeById(long positionId)
        {
            for (int i = 0; i < this.Sentinel.ChildCount; i++)
            {
                ALDARIOParameterListNode node = (ALDARIOParameterListNode)this.Sentinel.GetChild(i);
                if (node.ParameterListEntry.PositionID == positionId)
                {
                    return node;
                }
            }

            return null;
        }

        public ALDARIOParameterListEditor ParameterListEditor
        {
            get { return _editor; }
        }

        public ParameterListColumnMask VisibleColumnsMask { get; set; }

        /// <summary>
        /// Returns the column's position among visible columns, or -1 for the no-column value or a
        /// hidden column. For example, with visible values 0, 2 and 5, asking for column 5 counts
        /// 0, then 2, then 5 itself, and returns 2.
        /// </summary>
        public int GetEditorColumnIndexForColumn(ParameterListColumnIndex column)
        {
            if ((int)column == -1)
            {
                return -1;
            }

            // Hidden columns have no editor column index
            if (!IsColumnVisible(column))
            {
                return -1;
            }

            int columnIndex = -1;
            var columns = _parameterListColumnIndexValues;
            foreach (ParameterListColumnIndex value in columns)
            {
                if (IsColumnVisible(value))
                {
                    columnIndex++;
                }
                if (value == column)
                {
                    break;
                }
            }

            return columnIndex;
        }

        /// <summary>
        /// Inverse of GetEditorColumnIndexForColumn: walks the visible columns in enum order and
        /// returns the one at the given position. A position outside the visible range yields the
        /// no-column value -1, which IsColumnVisible reports as hidden.
        /// </summary>
        public ParameterListColumnIndex GetColumnForEditorColumnIndex(int editorColumnIndex)
        {
            int i = -1;

            var columns = _parameterListColumnIndexValues;
            foreach (ParameterListColumnIndex value in columns)
            {
                if (IsColumnVisible(value))
                {
                    i++;
                    if (i == editorColumnIndex)
                    {
                        return value;
                    }
                }
            }


            return (ParameterListColumnIndex)(-1);
        }

        public bool IsColumnVisible(ParameterListColumnIndex column)
        {
            if ((int)column == -1)
            {
                return false;
            }

            // Bit n of the mask corresponds to enum value n.
            ParameterListColumnMask columnIndex = (ParameterListColumnMask)(1 << (int)column);


            return (this.VisibleColumnsMask & columnIndex) != 0;
        }

        public void HideColumn(ParameterListColumnIndex column)
        {
            if (!IsColumnVisible(column))
            {
                return;
            }

            // The position must be read before the bit is cleared, because afterwards the lookup
            // returns -1 for a hidden column.
            var editorColumnIndex = GetEditorColumnIndexForColumn(column);
            this.VisibleColumnsMask &= ~(ParameterListColumnMask)(1 << (int)column);

            this.RemoveColumn(editorColumnIndex);
        }

        public void ShowColumn(ParameterListColumnIndex column)
        {
            if (IsColumnVisible(column))
            {
                return;
            }

            // The bit is set first so the lookup counts this column and returns the slot to insert
            // at. Showing value 3 while 0 and 5 are visible yields 1, which places it between
            // them.
            this.VisibleColumnsMask |= (ParameterListColumnMask)(1 << (int)column);

            var editorColumnIndex = GetEditorColumnIndexForColumn(column);

            string header = GetColumnName(column);

            var renderer = column == ParameterListColumnIndex.ParamValue ? this._editor.CompareValuesTreeTableViewRenderer : LabelTreeTableViewRenderer.NormalString;
            this.InsertColumn(editorColumnIndex, header, System.Windows.Forms.HorizontalAlignment.Left, renderer, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Enum.GetValues returns the values sorted by numeric value, which fixes the order both
        /// mapping methods walk. The array is read once and cached.
        /// </summary>
        private static readonly Array _parameterListColumnIndexValues = Enum.GetValues(typeof(ParameterListColumnIndex));
    }
}
