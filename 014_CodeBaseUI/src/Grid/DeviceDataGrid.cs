/*
 * Shows the device bindings that belong to one project object as an editable grid and writes each
 * edit back through the device adapter. Load builds a DeviceDataTable from the binding type's
 * grid-visible properties and adds one row per stored device. Assigning the table as data source
 * then runs OnDataSourceChanged, which adds one grid column per table column in the same order, so
 * most methods use one index for both. Cell and paste edits pass through GetDeviceBinding, which
 * builds a fresh binding from a row's values, then SaveDevice, and UpdateRow copies the saved
 * binding back into the cells. RowIndexChanged records which rows need their error text
 * recomputed, and Setup must run before Load.
 */
#define CODE_ANALYSIS

namespace CodeBaseUI.Grid
{
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.ParameterBinding;
    using ParameterBinding = CodeBase.DeviceBinding.ParameterBinding;
    using Strings = CodeBaseUI.Strings;
    using CodeBase.Extensions;
    using CodeBase.Grid;
    using CodeBase.Guids;
    using CodeBase.Helper;
    using CodeBase.Mappings;
    using CodeBase.Mappings.Verifiers;
    using CodeBase.ThreeS.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using Utility;

    /// <summary>
    /// Grid columns are never generated automatically; OnDataSourceChanged builds them from the
    /// DeviceDataTable, and many handlers assume grid column i and table column i describe the same
    /// property.
    /// </summary>
    public class DeviceDataGrid : DataGridView
    {
        /// <summary>
        /// Row height in pixels that OnRowValidating restores on a row after an edit; it is shared
        /// by every instance through the static CellHeight getter.
        /// </summary>
        private static int _cellHeight = 22;
        /// <summary>
        /// Project handle and object id, both set by Setup, identify the object whose devices are
        /// shown; every load, editor lookup and reload uses this pair.
        /// </summary>
        private int _projectHandle;

        private Guid _objectId;
        /// <summary>
        /// Set through UpdateOnlineMode; while true, editing, paste, row deletion and row adding
        /// are all refused.
        /// </summary>
        private bool _isOnline;

        /// <summary>
        /// Options passed to Setup; UpdateAllowUserToAddRows and UpdateAllowUserToDeleteRows
        /// combine them with the online state and the parameter list limit.
        /// </summary>
        private bool _isReadOnly;
        private bool _allowUserToAddRows;
        private bool _allowUserToDeleteRows;

        /// <summary>
        /// Identification read from the device object in Load; GetDeviceTypes uses it to find a
        /// binding type when the object has no stored devices yet.
        /// </summary>
        private IDeviceIdentification _deviceIdentification;
        private DeviceAdapter _deviceAdapter;
        /// <summary>
        /// Template binding chosen in Load: the first stored device, or an empty instance of the
        /// first device type. Its type decides the columns, and GetEmptyCopyDeviceBinding clones it
        /// for each row that is read back.
        /// </summary>
        private IDeviceBinding _deviceBinding;
        private DeviceDataTable _deviceDataTable;

        /// <summary>
        /// True from a successful OnCellBeginEdit until OnRowValidating resets it; while true,
        /// OnCellValidating saves the row on each cell commit.
        /// </summary>
        private bool _editing;
        private TabPage _tabPage;
        /// <summary>
        /// Pending request kept by SelectPosition when the grid's tab is not shown;
        /// TabControl_SelectedIndexChanged replays it once with the stored position and length.
        /// </summary>
        private bool _needSelectControl;
        private long _position;
        private int _length;
        /// <summary>
        /// Rows whose error text must be recomputed; OnCellErrorTextNeeded consumes the marks one
        /// at a time.
        /// </summary>
        private RowIndexChanged _rowIndexChanged;

        /// <summary>
        /// Wires the grid events to the handlers below and subscribes to the language model's
        /// signature events, when that manager is available, so that a signature change marks every
        /// row for a new error check.
        /// </summary>
        public DeviceDataGrid()
            : base()
        {
            this.KeyUp += new KeyEventHandler(this.OnKeyUp);
            this.DataSourceChanged += new EventHandler(this.OnDataSourceChanged);
            this.DataError += new DataGridViewDataErrorEventHandler(this.OnDataError);
            this.RowValidating += new DataGridViewCellCancelEventHandler(this.OnRowValidating);
            this.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.OnCellBeginEdit);
            this.CellValidating += new DataGridViewCellValidatingEventHandler(this.OnCellValidating);
            this.UserAddedRow += new DataGridViewRowEventHandler(this.OnUserAddedRow);
            this.CellErrorTextNeeded += new DataGridViewCellErrorTextNeededEventHandler(this.OnCellErrorTextNeeded);
            this.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.OnRowsRemoved);
            this.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
            this.Sorted += new EventHandler(this.OnGridSorted);
            this.BindingContextChanged += new EventHandler(this.OnBindingContextChanged);

            this._deviceBinding = null;

            this._rowIndexChanged = new RowIndexChanged();
            this.AllowUserToResizeColumns = true;
            this.AutoGenerateColumns = false;
            // Editing starts only on a keystroke or F2; OnKeyUp also calls BeginEdit for F2 unless
            // the grid is online.
            this.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            this.ScrollBars = ScrollBars.Both;

            // The signature handlers are added only when the manager is registered, while Dispose
            // removes them without this check, so Dispose expects the manager to be reachable.
            if (ComponentManager.Singleton != null && ComponentManager.Singleton.IsSystemInstanceAvailable<ILanguageModelManager>())
            {
                ILanguageModelManager21 languageModelManager = (SystemInstances.LanguageModelMgr as ILanguageModelManager21);
                languageModelManager.SignatureInserted += new SignatureChangedEventHandler(this.MarkAllRows);
                languageModelManager.SignatureChanged += new SignatureChangedEventHandler(this.MarkAllRows);
                languageModelManager.SignatureDeleted += new SignatureChangedEventHandler(this.MarkAllRows);
            }
        }

        public static int CellHeight
        {
            get
            {
                return _cellHeight;
            }
        }

        /// <summary>
        /// Cached on first use; FindParentTabControl walks up the parent chain, so the grid must
        /// sit somewhere inside a TabPage before this is read or the walk reaches a null parent and
        /// throws.
        /// </summary>
        private TabPage ParentTabPage
        {
            get
            {
                if (this._tabPage == null)
                {
                    this._tabPage = FindParentTabControl(this);
                }

                return this._tabPage;
            }
        }

        /// <summary>
        /// Null when the tab page is not directly hosted by a TabControl, in which case
        /// SelectPosition fails on its first line.
        /// </summary>
        private TabControl ParentTabControl
        {
            get
            {
                return this.ParentTabPage.Parent as TabControl;
            }
        }

        /// <summary>
        /// Converts a cell or clipboard value to the property type and reports whether a non-null
        /// result came out. The branch order matters: enum and bool are handled before the DBNull
        /// check and call value.ToString(), so a null value throws there, while DBNull for any
        /// other type yields false.
        /// </summary>
        public static bool TryParse(
            Type type,
            object value,
            out object result)
        {
            result = null;

            // Enum text is resolved by ToEnum, which accepts a localized description or a name;
            // unknown text makes Enum.Parse throw instead of returning false.
            if (type.IsEnum)
            {
                object enumerations = ToEnum(type, value.ToString());
                result = Convert.ChangeType(enumerations, type, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(bool))
            {
                // An empty string counts as false, so a cleared checkbox or an empty pasted cell
                // still parses; other text such as "True" goes through Convert.ChangeType.
                result = string.IsNullOrEmpty(value.ToString()) ? false : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            else if (value == DBNull.Value)
            {
                result = null;
            }
            else if (type == typeof(IEnumerable<string>))
            {
                string strValue = value as string;
                result = Enumerable.Empty<string>();
                if (strValue != null)
                {
                    // Commas take precedence over line breaks: "a, b" splits on the comma and
                    // trims to {"a","b"}, while "a\r\nb" splits on each character of
                    // Environment.NewLine. Empty pieces are dropped, so a trailing separator adds
                    // nothing.
                    if (strValue.Contains(","))
                    {
                        result = Trim(strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    else
                    {
                        result = Trim(strValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            else if (TypeDescriptor.GetConverter(type).IsValid(value))
            {
                result = TypeDescriptor.GetConverter(type).ConvertFrom(value);
            }

            return result != null;
        }

        /// <summary>
        /// Stores the context that Load and all later calls depend on; it does not touch the grid,
        /// so the flags take effect only when Load or UpdateOnlineMode recomputes
        /// AllowUserToAddRows and AllowUserToDeleteRows.
        /// </summary>
        public void Setup(
            DeviceAdapter deviceAdapter,
            int projectHandle,
            Guid objectId,
            bool isReadOnly = false,
            bool allowUserToAddRows = true,
            bool allowUserToDeleteRows = true)
        {
            this._deviceAdapter = deviceAdapter;
            this._projectHandle = projectHandle;
            this._objectId = objectId;
            this._isReadOnly = isReadOnly;
            this._allowUserToAddRows = allowUserToAddRows;
            this._allowUserToDeleteRows = allowUserToDeleteRows;
        }

        /// <summary>
        /// Rebuilds the table from the stored devices and rebinds the grid, which recreates every
        /// grid column through OnDataSourceChanged.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public void Load()
        {
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectId);
            IDeviceObject deviceObject = DeviceBindHelper.GetDeviceObject(metaObject);
            this._deviceIdentification = deviceObject.DeviceIdentification;
            // Keeps the devices whose own object or parent object is this object. The list is
            // materialized first, but the Where stays lazy, so Any, First and the row loop below
            // each run the filter again over that list.
            IEnumerable<IDeviceBinding> devices = this._deviceAdapter.LoadDevices(this._projectHandle, true)
                .ToList()
                .Where(device => device.MetaObject.ParentObjectGuid == this._objectId
                              || device.MetaObject.ObjectGuid == this._objectId);
            // With no stored device, the template is a fresh binding of the first device type that
            // fits the identification, so the grid still gets its columns and shows zero rows.
            this._deviceBinding = devices.Any() ? devices.First() : this.GetDeviceTypes();

            // With no binding type at all the method leaves the grid and any earlier table
            // untouched.
            if (this._deviceBinding == null)
            {
                return;
            }

            PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(this._deviceBinding.GetType());

            // The table gets the adapter before any column is added.
            this._deviceDataTable = new DeviceDataTable() { DeviceAdapter = this._deviceAdapter };

            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
            {
                Attribute visibleInGrid = propertyDescriptor.Attributes[typeof(VisibleInGridAttribute)];
                Attribute descriptionLocalized = propertyDescriptor.Attributes[typeof(DisplayNameLocalizedAttribute)];
                Attribute readOnlyAttribute = propertyDescriptor.Attributes[typeof(ReadOnlyPropertyAttribute)];
                Attribute parameterBindAttribute = propertyDescriptor.Attributes[typeof(ParameterBindAttribute)];
                Attribute positionIdAttribute = propertyDescriptor.Attributes[typeof(PositionIdAttribute)];
                Attribute maximumElementsAttribute = propertyDescriptor.Attributes[typeof(MaximumElementsAttribute)];

                bool hasVisibleAttribute = visibleInGrid != null;
                bool hasDescriptionLocalized = descriptionLocalized != null;
                // The grid-wide read-only option from Setup makes every column read-only, whatever
                // attributes the property has.
                bool hasReadOnlyAttribute = readOnlyAttribute != null || this._isReadOnly;
                bool hasParameterBindAttribute = parameterBindAttribute != null;
                bool hasPositionIdAttribute = positionIdAttribute != null;
                bool hasMaximumElementsAttribute = maximumElementsAttribute != null;

                DisplayNameLocalizedAttribute descriptionLocalizedAttribute = hasDescriptionLocalized ? (DisplayNameLocalizedAttribute)descriptionLocalized : null;
                ParameterBindAttribute parameterBinding = hasParameterBindAttribute ? (ParameterBindAttribute)parameterBindAttribute : null;
                PositionIdAttribute positionId = hasPositionIdAttribute ? (PositionIdAttribute)positionIdAttribute : null;
                MaximumElementsAttribute maximumElements = hasMaximumElementsAttribute ? (MaximumElementsAttribute)maximumElementsAttribute : null;

                // Only properties carrying the visible-in-grid attribute become columns, and
                // MustAddColumn can still drop one for this object through its property
                // description.
                if (hasVisibleAttribute)
                {
                    PropertyDescription propertyDescription = this._deviceAdapter.GetPropertyDescription(this._deviceBinding, propertyDescriptor.Name);
                    if (MustAddColumn(propertyDescription, metaObject))
                    {
                        // Nullable properties are unwrapped, so an int? column records int as its
                        // property type and TryParse converts to the underlying type.
                        Type type = propertyDescriptor.PropertyType.IsGenericType && propertyDescriptor.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) ? propertyDescriptor.PropertyType.GetGenericArguments()[0] : propertyDescriptor.PropertyType;

                        string visibleName = propertyDescription?.VisibleName;

                        // Enum columns store the enum itself; all other values are kept as strings
                        // in the table and converted back by TryParse in GetDeviceBinding. The
                        // header prefers the localized display name, then the description's
                        // visible name, then the property name. A missing position attribute gives
                        // PositionId -1, and a missing maximum-elements attribute gives 0.
                        DeviceDataColumn deviceDataColumn = new DeviceDataColumn()
                        {
                            ColumnName = propertyDescriptor.Name,
                            PropertyType = type,
                            DataType = type.IsEnum ? type : typeof(string),
                            HeaderText = hasDescriptionLocalized ? descriptionLocalizedAttribute.DisplayName : visibleName ?? propertyDescriptor.Name,
                            ReadOnly = hasReadOnlyAttribute ? true : false,
                            ParameterId = hasParameterBindAttribute ? parameterBinding.Id : (long?)null,
                            PositionId = hasPositionIdAttribute ? positionId.Offset.Value : -1,
                            MaximumElements = hasMaximumElementsAttribute ? maximumElements.MaximumElements : 0,
                        };

                        this._deviceDataTable.Columns.Add(deviceDataColumn);
                    }
                }
            }

            foreach (IDeviceBinding deviceBinding in devices)
            {
                DataRow dataRow = this._deviceDataTable.NewRow();

                for (int columnIndex = 0; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
                {
                    DeviceDataColumn columnDevice = this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                    // The column name equals the property name, so the descriptor collection gives
                    // the value directly; null values leave the cell at the table's default.
                    object deviceBindingValue = propertyDescriptorCollection[columnDevice.ColumnName].GetValue(deviceBinding);
                    if (deviceBindingValue != null)
                    {
                        // Floats are written with "G9" and the invariant culture so the text
                        // parses back to the same float whatever the user's culture.
                        if (deviceBindingValue is float)
                        {
                            dataRow[columnIndex] = ((float)deviceBindingValue).ToString("G9", CultureInfo.InvariantCulture);
                        }
                        else if (deviceBindingValue is IEnumerable<string>)
                        {
                            IEnumerable<string> enumerable = deviceBindingValue as IEnumerable<string>;
                            // Lists are shown one element per line; TryParse and GetDeviceBinding
                            // split them on line breaks again.
                            dataRow[columnIndex] = string.Join(Environment.NewLine.ToString(), enumerable.ToArray());
                        }
                        else
                        {
                            dataRow[columnIndex] = deviceBindingValue;
                        }
                    }
                }

                this._deviceDataTable.Rows.Add(dataRow);
                // Each loaded row is marked so that its error text is computed the first time the
                // grid asks for it.
                this._rowIndexChanged.Mark(this._deviceDataTable.Rows.Count - 1);
            }

            BindingSource bindingSource = new BindingSource();
            bindingSource.DataSource = this._deviceDataTable;

            // Setting DataSource raises DataSourceChanged, and OnDataSourceChanged reads
            // _deviceDataTable and _deviceBinding, so both must be assigned before this line.
            this.DataSource = bindingSource;

            // Adding is limited by the parameter list's maximum count through CheckParameterCount,
            // while deleting depends only on the options and the online state.
            this.UpdateAllowUserToDeleteRows();
            this.CheckParameterCount();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
        public void Save()
        {
        }

        /// <summary>
        /// Reloads only while a primary project is open and the object still exists, then reapplies
        /// the per-cell styling that the rebind dropped.
        /// </summary>
        public void Reload()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null
                && SystemInstances.ObjectMgr.ExistsObject(this._projectHandle, this._objectId))
            {
                this.Load();
                this.UpdateGridCellsStyle();
            }
        }

        /// <summary>
        /// Reports whether SelectPosition would find a cell. The row is taken straight from the
        /// parameter id minus the list's first parameter id, without the sort mapping
        /// SelectPosition applies. Example: first id 100, position id 103 gives row 3, valid when
        /// the grid has at least four rows.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            long id = -1;
            short offset = -1;
            // A position packs a parameter id and a column offset; the offset is compared with
            // each column's PositionId from the position attribute.
            PositionHelperWrapper.SplitPosition(position, out id, out offset);

            // Only indexed bindings map positions to rows; any other binding type never reports a
            // selectable position.
            if (this._deviceBinding is IDeviceIndexed)
            {
                long firstParameterId = this._deviceAdapter.GetParametersListHeader(this._deviceBinding).FirstParameterId;

                bool find = false;
                id -= firstParameterId;
                for (int columnIndex = 0; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
                {
                    if ((this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn).PositionId == offset)
                    {
                        find = true;
                        break;
                    }
                }

                if (find)
                {
                    int rowIndex = (int)id;
                    if (rowIndex >= 0 && rowIndex < this.Rows.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Selects the cell for a packed position. When the grid's tab is not the selected one, the
        /// request is stored and replayed after the next tab change instead.
        /// </summary>
        public void SelectPosition(long position, int length)
        {
            if (this.ParentTabControl.SelectedTab == this.ParentTabPage)
            {
                long id = -1;
                short offset = -1;
                PositionHelperWrapper.SplitPosition(position, out id, out offset);

                if (this._deviceBinding is IDeviceIndexed)
                {
                    long firstParameterId = this._deviceAdapter.GetParametersListHeader(this._deviceBinding).FirstParameterId;

                    int columnIndex = 0;
                    bool find = false;
                    id -= firstParameterId;
                    for (; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
                    {
                        if ((this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn).PositionId == offset)
                        {
                            find = true;
                            break;
                        }
                    }

                    if (find)
                    {
                        // The parameter id minus the first parameter id is a table row index;
                        // GetGridRowIndex turns it into the grid row that currently shows it,
                        // which differs after sorting.
                        int rowIndex = this.GetGridRowIndex((int)id);
                        if (rowIndex >= 0 && rowIndex < this.Rows.Count)
                        {
                            this.ClearSelection();
                            // Scrolling first brings the row into view before its cell is
                            // selected.
                            this.FirstDisplayedScrollingRowIndex = rowIndex;
                            this.Rows[rowIndex].Cells[columnIndex].Selected = true;
                        }
                    }
                }
            }
            else
            {
                // The stored values are consumed by TabControl_SelectedIndexChanged, which removes
                // its own subscription, so only the most recent deferred request is replayed.
                this._position = position;
                this._length = length;
                this._needSelectControl = true;
                this.ParentTabControl.SelectedIndexChanged += new EventHandler(this.TabControl_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Only the copy and paste commands are handled here; ExecuteStandardCommand ignores any
        /// other id.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return commandGuid == CommandGuids.EditCopyCommandGuid
                || commandGuid == CommandGuids.PasteCommandGuid;
        }

        /// <summary>
        /// Copy writes the selected cells as tab-separated text with rows ending in "\r\n". Paste
        /// validates the whole clipboard block first and then applies it from the current cell,
        /// updating existing rows and appending new ones.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1829:UseLengthPropertyInsteadOfCount", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1024:ColonsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == CommandGuids.EditCopyCommandGuid)
            {
                // value stays null until a selected cell is found, so the text is built only from
                // rows that contain a selection.
                string value = null;
                bool addEndOfLine = false;
                for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
                {
                    addEndOfLine = false;
                    for (int columnIndex = 0; columnIndex < this.Columns.Count; columnIndex++)
                    {
                        // Grid column index and table column index are used interchangeably here,
                        // which relies on OnDataSourceChanged adding the columns in table order.
                        DeviceDataColumn dataColumn = this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                        DataGridViewCell gridCell = this.Rows[rowIndex].Cells[columnIndex];
                        if (gridCell.Selected)
                        {
                            // Enum cells are copied as the enum name produced by ToEnum rather
                            // than the stored value, so paste can parse them back through ToEnum.
                            if (dataColumn.DataType.IsEnum && gridCell.Value != null)
                            {
                                object enumValue = ToEnum(dataColumn.DataType, gridCell.Value.ToString());
                                value += enumValue.ToString() + "\t";
                            }
                            else if (dataColumn.PropertyType == typeof(IEnumerable<string>) && gridCell.Value != null)
                            {
                                // A multi-line list is flattened with ", " so it fits in one
                                // clipboard cell; TryParse splits on the comma again when it is
                                // pasted.
                                string enumerableValue = gridCell.Value.ToString().Replace(Environment.NewLine, ", ");
                                value += enumerableValue + "\t";
                            }
                            else
                            {
                                value += gridCell.Value?.ToString() + "\t";
                            }

                            addEndOfLine = true;
                        }
                    }

                    // Swaps the tab after the row's last selected cell for a line break. Example:
                    // two cells "a" and "b" give "a\tb\t", which becomes "a\tb\r\n".
                    if (addEndOfLine && value != null)
                    {
                        value = value.Substring(0, value.Length - 1);
                        value += "\r\n";
                    }
                }

                if (value != null)
                {
                    // Drops the final "\r\n". When every selected cell was empty the text is
                    // empty, and one space is copied instead because Clipboard.SetText rejects an
                    // empty string.
                    value = value.Substring(0, value.Length - 2);
                    value = string.IsNullOrEmpty(value) ? " " : value;
                    Clipboard.SetText(value);
                }
            }
            else if (commandGuid == CommandGuids.PasteCommandGuid)
            {
                if (Clipboard.ContainsText())
                {
                    // Paste does nothing while online; offline, the first pass only checks the
                    // clipboard, and no row is changed until every value parses.
                    if (!this._isOnline)
                    {
                        bool validateValues = true;
                        // Splitting on "\r\n" keeps empty pieces, and the first empty line ends
                        // the paste in both passes, so the trailing line break of copied text adds
                        // no row.
                        string[] copyRows = Clipboard.GetText().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        for (int row = 0; row < copyRows.Count(); row++)
                        {
                            if (string.IsNullOrEmpty(copyRows[row]))
                            {
                                break;
                            }

                            string[] copyColumns = copyRows[row].Split('\t');
                            // Pasting starts at the display position of the current cell, or at
                            // the first column with no current cell. It stops at whichever comes
                            // first: the last grid column or the last clipboard cell.
                            for (int curColumn = this.CurrentCell == null ? 0 : this.CurrentCell.OwningColumn.DisplayIndex, copyedColumn = 0; curColumn < this.Columns.Count && copyedColumn < copyColumns.Length; curColumn++, copyedColumn++)
                            {
                                // The display position is translated back to a column index, so a
                                // pasted block follows the columns as they are shown.
                                DeviceDataColumn dataColumn = this._deviceDataTable.Columns[this.GetColumnIndex(curColumn)] as DeviceDataColumn;
                                if (!dataColumn.ReadOnly)
                                {
                                    object dataValue = null;
                                    // A value that fails to parse stops validation with an error
                                    // naming the column; an empty clipboard cell gets its own
                                    // message.
                                    if (!TryParse(dataColumn.PropertyType, copyColumns[copyedColumn], out dataValue))
                                    {
                                        if (string.IsNullOrEmpty(copyColumns[copyedColumn]))
                                        {
                                            VeltebexMessageBox.ShowError(string.Format(CultureInfo.InvariantCulture, Strings.DeviceDataGrid_CannotInsertEmptyValues, this.Columns[curColumn].HeaderText, Strings.DeviceDataGrid_DataTypeDoesNotMatch));
                                        }
                                        else
                                        {
                                            VeltebexMessageBox.ShowError(string.Format(CultureInfo.InvariantCulture, Strings.DeviceDataGrid_CannotBeInserted, copyColumns[copyedColumn], this.Columns[curColumn].HeaderText, Strings.DeviceDataGrid_DataTypeDoesNotMatch));
                                        }

                                        validateValues = false;
                                        break;
                                    }

                                    // Lists longer than the column's maximum element count are
                                    // refused. For a list column MaximumElements must be set,
                                    // because a limit of 0 refuses any non-empty list.
                                    if (dataColumn.PropertyType == typeof(IEnumerable<string>))
                                    {
                                        string[] stringEnum = dataValue as string[];
                                        int maximumElements = dataColumn.MaximumElements;

                                        if (stringEnum.Length > maximumElements)
                                        {
                                            VeltebexMessageBox.ShowError(string.Format(CultureInfo.InvariantCulture, Strings.MultilineTextBoxCell_MaximumElementsError, maximumElements, this.Columns[curColumn].HeaderText));
                                            validateValues = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!validateValues)
                            {
                                break;
                            }
                        }

                        if (validateValues)
                        {
                            // Read before any row is added, so appended rows are limited by the
                            // count the parameter list reported at this point.
                            long maxCount = this.GetMaxCountParameter();
                            // Without an object the current editor can modify, the paste is
                            // dropped after validation and before any change.
                            if (this.GetCurrentEditor().GetObjectToModify() == null)
                            {
                                return;
                            }

                            // Pasted rows go downward from the current row, or from the first row
                            // with no current row.
                            int rIndex = this.CurrentRow == null ? 0 : this.CurrentRow.Index;
                            for (int row = 0; row < copyRows.Count(); row++)
                            {
                                if (string.IsNullOrEmpty(copyRows[row]))
                                {
                                    break;
                                }

                                string[] copyColumns = copyRows[row].Split('\t');

                                // Reaching the table's row count means the paste has run past the
                                // existing rows. New rows are appended only while the count stays
                                // below the parameter list's maximum, or always when it is 0.
                                if (rIndex == this._deviceDataTable.Rows.Count)
                                {
                                    // Added Row
                                    if (maxCount == 0 || rIndex < maxCount)
                                    {
                                        DataRow newRow = this._deviceDataTable.NewRow();
                                        // Fields of the new row that are not covered by the paste
                                        // keep the table's defaults, and read-only columns are
                                        // skipped.
                                        for (int curColumn = this.CurrentCell == null ? 0 : this.CurrentCell.OwningColumn.DisplayIndex, copyedColumn = 0; curColumn < this.Columns.Count && copyedColumn < copyColumns.Length; curColumn++, copyedColumn++)
                                        {
                                            DeviceDataColumn dataColumn = this._deviceDataTable.Columns[curColumn] as DeviceDataColumn;
                                            if (!dataColumn.ReadOnly)
                                            {
                                                object value = null;
                                                if (TryParse(dataColumn.PropertyType, copyColumns[copyedColumn], out value))
                                                {
                                                    if (dataColumn.PropertyType == typeof(IEnumerable<string>))
                                                    {
                                                        string[] stringEnum = value as string[];
                                                        newRow.SetField(this.GetColumnIndex(curColumn), string.Join(Environment.NewLine, stringEnum));
                                                    }
                                                    else
                                                    {
                                                        newRow.SetField(this.GetColumnIndex(curColumn), value);
                                                    }
                                                }
                                            }
                                        }

                                        this._deviceDataTable.Rows.Add(newRow);
                                        // The new row is turned into a binding straight from the
                                        // pasted DataRow, because the grid row does not hold the
                                        // values yet. It is saved at the grid position where that
                                        // table row is shown.
                                        IDeviceBinding deviceBinding = this.GetDeviceBinding(rIndex, -1, true, newRow);
                                        int gridIndex = this.GetGridRowIndex(rIndex);
                                        this.UpdateDeviceBinding(gridIndex, deviceBinding);
                                        rIndex++;
                                        // After the append the grid can hold two rows more than
                                        // the table, the new-row placeholder plus one extra; the
                                        // extra row just above the placeholder is removed so grid
                                        // and table line up again.
                                        if (this.Rows.Count - this._deviceDataTable.Rows.Count == 2)
                                        {
                                            this.Rows.RemoveAt(this.Rows.Count - 2);
                                        }
                                    }
                                }
                                else
                                {
                                    // Updated Row
                                    DataRowView editedRow = this.Rows[rIndex].DataBoundItem as DataRowView;
                                    if (editedRow != null)
                                    {
                                        // The pasted strings replace the row's values from the
                                        // current column onward, then every editable column is
                                        // parsed again and written into the grid cells. The cells,
                                        // not the DataRow, are the values GetDeviceBinding reads.
                                        object[] itemArray = editedRow.Row.ItemArray;
                                        for (int curColumn = this.CurrentCell.OwningColumn.DisplayIndex, copyedColumn = 0; curColumn < this.Columns.Count && copyedColumn < copyColumns.Length; curColumn++, copyedColumn++)
                                        {
                                            itemArray[this.GetColumnIndex(curColumn)] = copyColumns[copyedColumn];
                                        }

                                        for (int columnIndex = 0; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
                                        {
                                            DeviceDataColumn dataColumn = this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                                            if (!dataColumn.ReadOnly)
                                            {
                                                object value = null;
                                                if (TryParse(dataColumn.PropertyType, itemArray[columnIndex], out value))
                                                {
                                                    if (dataColumn.PropertyType == typeof(IEnumerable<string>))
                                                    {
                                                        string[] stringEnum = value as string[];
                                                        this.Rows[rIndex].Cells[columnIndex].Value = string.Join(Environment.NewLine, stringEnum);
                                                    }
                                                    else
                                                    {
                                                        this.Rows[rIndex].Cells[columnIndex].Value = value;
                                                    }
                                                }
                                            }
                                        }

                                        // Builds the binding from the updated cells and saves it;
                                        // UpdateDeviceBinding then writes the saved values back,
                                        // or restores the stored device when no editable object is
                                        // available.
                                        IDeviceBinding deviceBinding = this.GetDeviceBinding(rIndex, -1, true);
                                        this.UpdateDeviceBinding(rIndex, deviceBinding);
                                        rIndex++;
                                    }

                                    // Rechecked after each updated row so that adding rows is
                                    // re-enabled or disabled as the row count changes.
                                    this.CheckParameterCount();
                                }
                            }

                            // Pasted values can change which cells a property's attribute marks
                            // for gray styling, so every row is styled again.
                            this.UpdateGridCellsStyle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switching mode recomputes both row permissions; editing, pasting and deleting read
        /// _isOnline directly.
        /// </summary>
        public void UpdateOnlineMode(bool isOnline)
        {
            this._isOnline = isOnline;
            this.UpdateAllowUserToAddRows();
            this.UpdateAllowUserToDeleteRows();
        }

        /// <summary>
        /// Removes the three signature handlers added in the constructor and disposes the table and
        /// the cached parent tab page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var languageModelManager = SystemInstances.LanguageModelMgr as ILanguageModelManager21;
                languageModelManager.SignatureInserted -= this.MarkAllRows;
                languageModelManager.SignatureChanged -= this.MarkAllRows;
                languageModelManager.SignatureDeleted -= this.MarkAllRows;
                this._deviceDataTable?.Dispose();
                this._tabPage?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Properties without a description are always shown; otherwise the description decides for
        /// this object whether to ignore the property.
        /// </summary>
        private static bool MustAddColumn(PropertyDescription propertyDescription, IMetaObject metaObject)
        {
            if (propertyDescription == null)
            {
                return true;
            }

            return !propertyDescription.IsIgnoreProperty(metaObject);
        }

        /// <summary>
        /// Recursive walk up the parent chain that returns the nearest TabPage ancestor.
        /// </summary>
        private static TabPage FindParentTabControl(Control control)
        {
            if (control.Parent is TabPage)
            {
                return control.Parent as TabPage;
            }
            else
            {
                return FindParentTabControl(control.Parent);
            }
        }

        /// <summary>
        /// Fallback value for a column whose text cannot be parsed: an empty string, the first
        /// value Enum.GetValues returns for an enum, a default instance for other value types (0,
        /// false), and null for reference types or an enum with no values.
        /// </summary>
        private static object GetDefault(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            else
            {
                if (type.IsEnum)
                {
                    Array array = Enum.GetValues(type);
                    if (array.Length > 0)
                    {
                        return array.GetValue(0);
                    }
                }
                else if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new binding by type name from the type's own assembly and attaches it to the
        /// given meta object. The type must be creatable with no arguments.
        /// </summary>
        private static IDeviceBinding GetEmptyCopyDeviceBinding(Type deviceBindingType, IMetaObject metaObject)
        {
            var deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
            deviceBinding.SetDeviceBinding(metaObject);
            return deviceBinding;
        }

        /// <summary>
        /// Trims every element in place and returns the same array.
        /// </summary>
        private static string[] Trim(string[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = array[i].Trim();
            }

            return array;
        }

        /// <summary>
        /// Clones only the type, meta object and Index of the source binding; the property values
        /// are left for GetDeviceBinding to fill from a row.
        /// </summary>
        private static IDeviceBinding GetEmptyCopyDeviceBinding(IDeviceBinding sourceDeviceBinding)
        {
            IDeviceBinding deviceBinding = GetEmptyCopyDeviceBinding(sourceDeviceBinding.GetType(), sourceDeviceBinding.MetaObject);
            IDeviceIndexed indexed = deviceBinding as IDeviceIndexed;
            if (indexed != null)
            {
                indexed.Index = (sourceDeviceBinding as IDeviceIndexed).Index;
            }

            return deviceBinding;
        }

        /// <summary>
        /// Turns text into an enum value. Empty text gives the GetDefault value; otherwise an exact
        /// match on a field's localized description wins, and then the name is parsed
        /// case-insensitively, which throws for unknown text.
        /// </summary>
        private static object ToEnum(Type enumType, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return GetDefault(enumType);
            }

            // GetFields also returns the enum's instance value field, which has no description
            // attribute, so only the named members can match.
            foreach (FieldInfo field in enumType.GetFields())
            {
                var attributes = (DescriptionLocalizedAttribute[])field.GetCustomAttributes(typeof(DescriptionLocalizedAttribute), false);
                if (attributes.Length > 0 && attributes[0].Description == value)
                {
                    return Enum.Parse(enumType, field.Name);
                }
            }

            return Enum.Parse(enumType, value, true);
        }

        /// <summary>
        /// Runs on every signature insert, change or delete so that all rows recompute their error
        /// text when the grid next asks for it.
        /// </summary>
        private void MarkAllRows(object sender, SignatureChangedEventArgs e)
        {
            this._rowIndexChanged.MarkAllRows(this.RowCount);
        }

        /// <summary>
        /// Unsubscribes before replaying, so a stored request is handled at most once; if the newly
        /// selected tab is still another one, SelectPosition stores the request and subscribes
        /// again.
        /// </summary>
        private void TabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.ParentTabControl.SelectedIndexChanged -= this.TabControl_SelectedIndexChanged;
            if (this._needSelectControl)
            {
                this.SelectPosition(this._position, this._length);
                this._needSelectControl = false;
            }
        }

        /// <summary>
        /// Handling the event suppresses the grid's default error dialog; conversion failures are
        /// reported by OnCellValidating instead.
        /// </summary>
        private void OnDataError(
            object sender,
            DataGridViewDataErrorEventArgs e)
        {
            // Do nothing.
        }

        /// <summary>
        /// F2 starts editing; Delete removes the selected rows after confirmation and saves the
        /// remaining devices. Both are ignored while online.
        /// </summary>
        private void OnKeyUp(
            object sender,
            KeyEventArgs e)
        {
            if (this._isOnline)
            {
                return;
            }

            if (e.KeyCode == Keys.F2)
            {
                this.BeginEdit(false);
#pragma warning disable S2583 // Conditionally executed code should be reachable
            }
#pragma warning restore S2583 // Conditionally executed code should be reachable
            else if (e.KeyCode == Keys.Delete)
            {
                // Deletion needs whole rows selected, the grid not read-only, deleting allowed and
                // an object the current editor can modify.
                DataGridViewSelectedRowCollection selectedRow = this.SelectedRows;
                if (selectedRow.Count > 0 && !this._isReadOnly && this._allowUserToDeleteRows)
                {
                    if (this.GetCurrentEditor().GetObjectToModify() == null)
                    {
                        return;
                    }

                    // Rows are removed only for indexed bindings and only after the user answers
                    // Yes.
                    if (VeltebexMessageBox.ShowQuestion(Strings.DeviceDataGrid_WantToRemoveDevice, MessageBoxButtons.YesNo) == DialogResult.Yes && this._deviceBinding is IDeviceIndexed)
                    {
                        // Only rows bound to a DataRowView are removed, which skips the new-row
                        // placeholder.
                        foreach (DataGridViewRow row in selectedRow)
                        {
                            if (row.DataBoundItem is DataRowView)
                            {
                                this.Rows.Remove(row);
                            }
                        }

                        // Same two-row difference check as in paste: it removes the extra unbound
                        // row above the placeholder so the grid matches the table.
                        if (this.Rows.Count - this._deviceDataTable.Rows.Count == 2)
                        {
                            this.Rows.RemoveAt(this.Rows.Count - 2);
                        }

                        // UpdateAll rewrites the whole list from the remaining grid rows, so the
                        // devices that followed a deleted row are saved again with their new
                        // indexes.
                        this.UpdateAll();
                        this.CheckParameterCount();
                    }
                }
            }
        }

        /// <summary>
        /// Recreates the grid columns from the table's columns, in order. The first matching rule
        /// picks the column kind: variable-name verifier attribute, string list, enum, enumeration
        /// described by the adapter, bool, and text otherwise.
        /// </summary>
        private void OnDataSourceChanged(
            object sender,
            System.EventArgs e)
        {
            this.Columns.Clear();

            foreach (DeviceDataColumn dataColumn in this._deviceDataTable.Columns)
            {
                PropertyDescription propertyDescription = this._deviceAdapter.GetPropertyDescription(this._deviceBinding, dataColumn.ColumnName);
                // A unit from the property description is appended to the header, e.g. "Speed"
                // with unit "rpm" becomes "Speed (rpm)".
                string headerText = (propertyDescription != null && propertyDescription.Unit != null) ? string.Format(CultureInfo.InvariantCulture, "{0} ({1})", dataColumn.HeaderText, propertyDescription.Unit) : dataColumn.HeaderText;

                // The non-short-circuit | evaluates both attribute lookups; either verifier
                // attribute on the property selects the variable-name column.
                bool isVariableNameColumn =
                    (propertyDescription is PropertyDescription propDesc)
                    && (propDesc.PropInfo.GetCustomAttributes(typeof(MappingVariableNameVerifierAttribute), true).Length > 0
                        | propDesc.PropInfo.GetCustomAttributes(typeof(VariableNameVerifierAttribute), true).Length > 0);

                if (isVariableNameColumn)
                {
                    DataGridViewSingleLineMappingVariableColumn col = new DataGridViewSingleLineMappingVariableColumn()
                    {
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName
                    };
                    this.Columns.Add(col);
                }
                else if (dataColumn.PropertyType == typeof(IEnumerable<string>))
                {
                    // The editor's line limit is the column's maximum element count, the same
                    // limit paste checks.
                    DataGridViewMultilineTextBoxColumn multilineTextBoxColumn = new DataGridViewMultilineTextBoxColumn()
                    {
                        MaxLines = dataColumn.MaximumElements,
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName
                    };
                    this.Columns.Add(multilineTextBoxColumn);
                }
                else if (dataColumn.PropertyType.IsEnum)
                {
                    // The combo box lists each enum value against its description; Key holds the
                    // stored value and Value the shown text.
                    DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn()
                    {
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName,
                        DataSource = dataColumn.PropertyType.GetDescriptions(),
                        DisplayMember = "Value",
                        ValueMember = "Key",
                        FlatStyle = FlatStyle.Flat,
                    };
                    this.Columns.Add(comboBoxColumn);
                }
                else if (propertyDescription != null && propertyDescription.IsEnumerationType)
                {
                    // For enumerations defined by the property description, the combo shows each
                    // value's visible name and stores its Value.
                    DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn()
                    {
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName,
                        DataSource = propertyDescription.EnumerationValues,
                        DisplayMember = "VisibleName",
                        ValueMember = "Value",
                        FlatStyle = FlatStyle.Flat,
                    };

                    this.Columns.Add(comboBoxColumn);
                }
                else if (dataColumn.PropertyType == typeof(bool))
                {
                    DataGridViewCheckBoxColumn checkBoxTypeColumn = new DataGridViewCheckBoxColumn()
                    {
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName
                    };

                    this.Columns.Add(checkBoxTypeColumn);
                }
                else
                {
                    var textBoxType = new DataGridViewTextBoxColumn()
                    {
                        HeaderText = headerText,
                        ValueType = dataColumn.PropertyType,
                        DataPropertyName = dataColumn.ColumnName
                    };

                    this.Columns.Add(textBoxType);
                }
            }

            // Every column can be sorted by clicking its header; sorting makes grid rows differ
            // from table rows, which GetDataTableRowIndex and GetGridRowIndex account for.
            foreach (var column in this.Columns.OfType<DataGridViewColumn>())
            {
                column.SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }

        /// <summary>
        /// Returns the position in the Columns collection of the column shown at the given display
        /// position, or -1 when none is.
        /// </summary>
        private int GetColumnIndex(int displayIndex)
        {
            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (this.Columns[i].DisplayIndex == displayIndex)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Used when the object has no stored devices yet: creates an empty binding of the first
        /// type the adapter lists for this identification, or returns null when it lists none.
        /// </summary>
        private IDeviceBinding GetDeviceTypes()
        {
            Type type = this._deviceAdapter.GetDeviceTypes(this._deviceIdentification).FirstOrDefault();
            if (type != null)
            {
                return GetEmptyCopyDeviceBinding(type, SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectId));
            }

            return null;
        }

        /// <summary>
        /// Rebuilds every row's binding from the grid, attaches each to the object being modified
        /// and saves them together. When no row is left, the parameter list is cleared and the
        /// editor saved instead, because an empty save would leave the deleted devices.
        /// </summary>
        private void UpdateAll()
        {
            List<IDeviceBinding> deviceBindings = new List<IDeviceBinding>();
            IEditor editor = this.GetCurrentEditor();

            for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
            {
                // GetDeviceBinding returns null for the new-row placeholder, so it never reaches
                // the save list.
                IDeviceBinding deviceBinding = this.GetDeviceBinding(rowIndex);
                if (deviceBinding != null)
                {
                    deviceBinding.SetDeviceBinding(editor.GetObjectToModify());
                    deviceBindings.Add(deviceBinding);
                }
            }

            if (deviceBindings.Any())
            {
                this._deviceAdapter.SaveDevices(deviceBindings, SaveMode.UpdateInstancePath, true);
                return;
            }

            // delete all devices
            this._deviceAdapter.CleanParametersList(this._deviceBinding.GetType(), new DeviceEditorWrapper(editor));
            // With an empty grid the stored list is cleaned through the editor and the editor
            // saved directly.
            editor.Save(true);
        }

        /// <summary>
        /// Restyles every row, using each table row's index as the grid row index.
        /// </summary>
        private void UpdateGridCellsStyle()
        {
            if (this._deviceDataTable != null)
            {
                foreach (DataRow row in this._deviceDataTable.Rows)
                {
                    int rowIndex = this._deviceDataTable.Rows.IndexOf(row);
                    this.UpdateRowCellsStyle(rowIndex);
                }
            }
        }

        /// <summary>
        /// Grays out every cell whose property attribute reports true for this row's binding,
        /// painting the text the same color as the background so it cannot be read. All other cells
        /// get the default colors back.
        /// </summary>
        private void UpdateRowCellsStyle(int rowIndex)
        {
            IDeviceBinding deviceBinding = this.GetDeviceBinding(rowIndex);

            if (deviceBinding != null)
            {
                foreach (DeviceDataColumn dataColumn in this._deviceDataTable.Columns)
                {
                    // GetProperty is looked up by column name, so every column must match a
                    // property on the binding type.
                    var attributes = deviceBinding.GetType().GetProperty(dataColumn.ColumnName).GetCustomAttributes(typeof(IObfuscatedPropertyAttribute), true);
                    var attribute = attributes.Length > 0 ? attributes[0] as IObfuscatedPropertyAttribute : null;
                    bool isObfuscated = attribute != null ? attribute.IsObfuscated(deviceBinding) : false;
                    int columnIndex = this._deviceDataTable.Columns.IndexOf(dataColumn.ColumnName);

                    if (isObfuscated)
                    {
                        this.Rows[rowIndex].Cells[columnIndex].Style.BackColor = System.Drawing.Color.LightGray;
                        this.Rows[rowIndex].Cells[columnIndex].Style.ForeColor = System.Drawing.Color.LightGray;
                        // The selected text takes the selection background color, so a grayed
                        // value stays hidden while its cell is selected too.
                        this.Rows[rowIndex].Cells[columnIndex].Style.SelectionForeColor = this.DefaultCellStyle.SelectionBackColor;
                    }
                    else
                    {
                        this.Rows[rowIndex].Cells[columnIndex].Style.BackColor = this.DefaultCellStyle.BackColor;
                        this.Rows[rowIndex].Cells[columnIndex].Style.ForeColor = this.DefaultCellStyle.ForeColor;
                        this.Rows[rowIndex].Cells[columnIndex].Style.SelectionForeColor = this.DefaultCellStyle.SelectionForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Rebinding and sorting both reset or move rows, so cell styling is applied again after
        /// each.
        /// </summary>
        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            this.UpdateGridCellsStyle();
        }

        private void OnGridSorted(object sender, EventArgs e)
        {
            this.UpdateGridCellsStyle();
        }

        /// <summary>
        /// Checks a committed cell value. Text that cannot be parsed is replaced by the property's
        /// default and a warning shown; during an edit the row is then saved as a binding and
        /// marked for a new error check.
        /// </summary>
        private void OnCellValidating(
            object sender,
            DataGridViewCellValidatingEventArgs e)
        {
            this.UpdateRowCellsStyle(e.RowIndex);

            // Only string values are compared; a non-string old value compares as null, so any new
            // text counts as a change.
            string oldCellValue = this.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;
            string newCellValue = e.FormattedValue as string;

            if (oldCellValue != newCellValue)
            {
                // Changes in the new-row placeholder are not checked or replaced here.
                if (this.AllowUserToAddRows && e.RowIndex == this.Rows.Count - 1)
                {
                    return;
                }

                DeviceDataColumn dataColumn = this._deviceDataTable.Columns[e.ColumnIndex] as DeviceDataColumn;
                DataGridViewColumn gridViewColumn = this.Columns[e.ColumnIndex];
                // Combo box columns are skipped because their values always come from the list.
                if (!dataColumn.ReadOnly && gridViewColumn.GetType() != typeof(DataGridViewComboBoxColumn))
                {
                    object value = null;
                    if (!TryParse(dataColumn.PropertyType, e.FormattedValue, out value))
                    {
                        PropertyDescription propertyDescription = this._deviceAdapter.GetPropertyDescription(this._deviceBinding, dataColumn.ColumnName);
                        object defaultValue = null;
                        bool success = false;
                        // The fallback is the description's default value when it parses for this
                        // type, else GetDefault. Example: an int column with default "5" gets 5,
                        // and with no description it gets 0.
                        if (propertyDescription != null)
                        {
                            defaultValue = propertyDescription.DefaultValue;
                            success = TryParse(dataColumn.PropertyType, defaultValue, out value);
                        }

                        defaultValue = !success ? GetDefault(dataColumn.PropertyType) : value;

                        string typeCode = Type.GetTypeCode(dataColumn.PropertyType).ToString();
                        string warningMessage = null;
                        if (string.IsNullOrEmpty(newCellValue))
                        {
                            warningMessage = string.Format(
                                CultureInfo.InvariantCulture,
                                Strings.DeviceDataGrid_DataTypeEmptyValues,
                                gridViewColumn.HeaderText,
                                typeCode);
                        }
                        else
                        {
                            warningMessage = string.Format(
                                CultureInfo.InvariantCulture,
                                Strings.DeviceDataGrid_DataType,
                                newCellValue,
                                typeCode);
                        }

                        // The default is written back into the cell before the warning is shown.
                        this.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = defaultValue;
                        VeltebexMessageBox.ShowWarning(warningMessage);
                    }
                }
            }

            // Only edits started by OnCellBeginEdit are saved here. The table row index is passed
            // so an indexed binding keeps its stored position after a sort.
            if (this._editing)
            {
                int rowIndex = e.RowIndex;
                IDeviceBinding deviceBinding = this.GetDeviceBinding(rowIndex, this.GetDataTableRowIndex(rowIndex));

                if (deviceBinding != null)
                {
                    var metaObject = this.GetCurrentEditor().GetObjectToModify();
                    if (metaObject != null)
                    {
                        deviceBinding.SetDeviceBinding(metaObject);
                        this._deviceAdapter.SaveDevice(deviceBinding, SaveMode.UpdateInstancePath);
                        this._rowIndexChanged.Mark(rowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// The open editor for this project object, used to test whether the object may be
        /// modified.
        /// </summary>
        private IEditor GetCurrentEditor()
        {
            return SystemInstances.Engine.EditorManager.GetCurrentEditor(this._projectHandle, this._objectId);
        }

        /// <summary>
        /// Refuses an edit while online, when the property's read-only attribute reports true for
        /// this row's binding, or when the editor has no object to modify; otherwise the grid
        /// enters edit mode.
        /// </summary>
        private void OnCellBeginEdit(
            object sender,
            DataGridViewCellCancelEventArgs e)
        {
            if (this._isOnline)
            {
                e.Cancel = true;
            }
            else
            {
                DeviceDataColumn dataColumn = this._deviceDataTable.Columns[e.ColumnIndex] as DeviceDataColumn;
                IDeviceBinding deviceBinding = this.GetDeviceBinding(e.RowIndex);

                if (deviceBinding != null)
                {
                    // This check depends on the row's current values, unlike the column-wide
                    // ReadOnly set in Load.
                    var attributes = deviceBinding.GetType().GetProperty(dataColumn.ColumnName).GetCustomAttributes(typeof(IReadOnlyPropertyAttribute), true);
                    if (attributes.Length > 0 && (attributes[0] as IReadOnlyPropertyAttribute).IsReadOnly(deviceBinding))
                    {
                        e.Cancel = true;
                    }
                }

                if (this.GetCurrentEditor().GetObjectToModify() == null)
                {
                    e.Cancel = true;
                }

                if (!e.Cancel)
                {
                    this._editing = true;
                }
            }
        }

        /// <summary>
        /// Finishes an edit when the row is left. It resets the row height, puts each property that
        /// has become read-only back to its description's default, and then saves the row.
        /// </summary>
        private void OnRowValidating(
            object sender,
            DataGridViewCellCancelEventArgs e)
        {
            if (this._editing)
            {
                this._editing = false;
                int rowIndex = e.RowIndex;
                IDeviceBinding deviceBinding = this.GetDeviceBinding(rowIndex, this.GetDataTableRowIndex(rowIndex));

                // Both the minimum height and the height are set back to CellHeight.
                this.Rows[rowIndex].MinimumHeight = CellHeight;
                this.Rows[rowIndex].Height = CellHeight;

                if (deviceBinding != null)
                {
                    PropertyInfo[] properties = deviceBinding.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    foreach (PropertyInfo property in properties)
                    {
                        var attributes = property.GetCustomAttributes(typeof(IReadOnlyPropertyAttribute), true);
                        if (attributes.Length > 0 && (attributes[0] as IReadOnlyPropertyAttribute).IsReadOnly(deviceBinding))
                        {
                            PropertyDescription propertyDescription = this._deviceAdapter.GetPropertyDescription(deviceBinding, property.Name);
                            if (propertyDescription != null)
                            {
                                // The stored default is converted with the property type's
                                // TypeConverter, so it must be in a form that converter accepts.
                                object defaultValue = TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(propertyDescription.DefaultValue);
                                property.SetValue(deviceBinding, defaultValue, null);
                            }
                        }
                    }

                    // UpdateDeviceBinding saves and then copies the binding back into the cells,
                    // so the reset defaults appear in the grid.
                    this.UpdateDeviceBinding(rowIndex, deviceBinding);
                }
            }
        }

        /// <summary>
        /// Rows at or after the removed index change position, so their marks are cleared and every
        /// index from there to the table's last row is marked again.
        /// </summary>
        private void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            int removedRowIndex = e.RowIndex;
            this._rowIndexChanged.UnmarkAll(index => index >= removedRowIndex);
            for (int i = removedRowIndex; i < this._deviceDataTable.Rows.Count; ++i)
            {
                this._rowIndexChanged.Mark(i);
            }
        }

        /// <summary>
        /// The -= before += keeps a single TextChanged subscription when the same editing control
        /// is shown again.
        /// </summary>
        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            this.EditingControl.TextChanged -= this.OnTextChanged;
            this.EditingControl.TextChanged += this.OnTextChanged;
        }

        /// <summary>
        /// Saves the current row on every text change typed into the focused editor, so stored
        /// devices follow the typing.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            if ((sender as Control).Focused)
            {
                var row = this.CurrentRow;
                if (!row.IsNewRow)
                {
                    // When there is no object to modify, the row is reloaded from the stored
                    // devices, undoing the typed text in the grid.
                    if (this.GetCurrentEditor().GetObjectToModify() is object)
                    {
                        var deviceBinding = this.GetDeviceBinding(row.Index, this.GetDataTableRowIndex(row.Index));
                        this._deviceAdapter.SaveDevice(deviceBinding, SaveMode.UpdateInstancePath);
                    }
                    else
                    {
                        this.RestoreRow(row.Index);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the devices with the same filter as Load and copies the one at the given
        /// position into the grid row. The row index must be below the number of stored devices, or
        /// ElementAt throws.
        /// </summary>
        private void RestoreRow(int rowIndex)
        {
            var curDevice = this._deviceAdapter.LoadDevices(this._projectHandle, true)
                .ToList()
                .Where(device => device.MetaObject.ParentObjectGuid == this._objectId
                              || device.MetaObject.ObjectGuid == this._objectId)
                .ElementAt(rowIndex);

            this.UpdateRow(rowIndex, curDevice);
        }

        /// <summary>
        /// Saves a binding built from a grid row and writes it back into that row. When the object
        /// cannot be modified, the row is restored from storage instead.
        /// </summary>
        private void UpdateDeviceBinding(int rowIndex, IDeviceBinding deviceBinding)
        {
            if (deviceBinding != null)
            {
                IMetaObject metaObject = this.GetCurrentEditor().GetObjectToModify();

                if (metaObject != null)
                {
                    deviceBinding.SetDeviceBinding(metaObject);
                    this._deviceAdapter.SaveDevice(deviceBinding, SaveMode.UpdateInstancePath);
                    this.UpdateRow(rowIndex, deviceBinding);
                }
                else
                {
                    this.RestoreRow(rowIndex);
                }
            }
        }

        /// <summary>
        /// Copies each property of the binding into the matching cell of a grid row and marks the
        /// row for a new error check.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private void UpdateRow(int rowIndex, IDeviceBinding deviceBinding)
        {
            if (deviceBinding == null)
            {
                return;
            }

            for (int columnIndex = 0; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
            {
                DeviceDataColumn columnDevice = this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(deviceBinding.GetType())[columnDevice.ColumnName];
                object deviceBindingValue = propertyDescriptor.GetValue(deviceBinding);

                // ReadOnly is lifted while the cell is written and then set back from the saved
                // value.
                bool readOnly = columnDevice.ReadOnly;
                columnDevice.ReadOnly = false;

                // Lists are shown as one element per line; a null list becomes an empty string.
                if (propertyDescriptor.PropertyType.FullName == typeof(IEnumerable<string>).FullName)
                {
                    IEnumerable<string> enumerable = deviceBindingValue as IEnumerable<string>;
                    deviceBindingValue = enumerable != null ? string.Join(Environment.NewLine.ToString(), enumerable.ToArray()) : string.Empty;
                }

                this.Rows[rowIndex].Cells[columnIndex].Value = deviceBindingValue;

                columnDevice.ReadOnly = readOnly ? true : readOnly;
            }

            this._rowIndexChanged.Mark(rowIndex);
        }

        /// <summary>
        /// Creates a new binding from a grid row's values, or from a pasted DataRow when one is
        /// given. It returns null for the new-row placeholder or an index past the grid. Cells that
        /// do not parse get the description's default or GetDefault.
        /// </summary>
        private IDeviceBinding GetDeviceBinding(int rowIndex, int dataTableRowIndex = -1, bool isSuspendReload = false, DataRow pastedRow = null)
        {
            // The clone is created before the range checks, so a null template binding throws even
            // for rows that would return null.
            IDeviceBinding newDeviceBinding = GetEmptyCopyDeviceBinding(this._deviceBinding);

            // When adding is allowed, the last grid row is the placeholder and has no device.
            if (this.AllowUserToAddRows && rowIndex >= this.Rows.Count - 1)
            {
                return null;
            }

            if (rowIndex >= this.Rows.Count)
            {
                return null;
            }

            if (newDeviceBinding != null)
            {
                IPropertyReload propertyReload = newDeviceBinding as IPropertyReload;
                if (isSuspendReload && propertyReload != null)
                {
                    propertyReload.SuspendReload();
                }

                for (int columnIndex = 0; columnIndex < this._deviceDataTable.Columns.Count; columnIndex++)
                {
                    DeviceDataColumn columnDevice = this._deviceDataTable.Columns[columnIndex] as DeviceDataColumn;
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(newDeviceBinding.GetType())[columnDevice.ColumnName];

                    // EditedFormattedValue includes a value still being edited, which is why cell
                    // and text handlers can save before the edit is committed.
                    object value = this.Rows[rowIndex].Cells[columnIndex].EditedFormattedValue;

                    if (pastedRow != null)
                    {
                        value = pastedRow.ItemArray[columnIndex];
                    }

                    PropertyDescription propertyDescription = this._deviceAdapter.GetPropertyDescription(this._deviceBinding, columnDevice.ColumnName);
                    // Enumeration cells hold the visible name, which is swapped for the value it
                    // stands for; text that matches no name is passed on unchanged.
                    if (propertyDescription != null && propertyDescription.IsEnumerationType)
                    {
                        foreach (PELTELOR.ElreVia.DeviceObject.IEnumerationValue enumValue in propertyDescription.EnumerationValues)
                        {
                            if (enumValue.VisibleName.Equals(value))
                            {
                                value = enumValue.GetType().GetProperty("Value").GetValue(enumValue, null);
                                break;
                            }
                        }
                    }

                    var indexed = newDeviceBinding as IDeviceIndexed;
                    if (indexed != null)
                    {
                        // The table row index is preferred for an indexed binding's position;
                        // without one, the grid row index is used.
                        indexed.Index = dataTableRowIndex != -1 ? dataTableRowIndex : rowIndex;
                    }

                    object dataValue = null;
                    bool success = false;
                    // List cells are split only on line breaks here, not on commas as in TryParse,
                    // and always count as parsed.
                    if (columnDevice.PropertyType == typeof(IEnumerable<string>))
                    {
                        string strValue = value as string;
                        if (strValue != null)
                        {
                            dataValue = Trim(strValue.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                        }
                        else
                        {
                            dataValue = Enumerable.Empty<string>();
                        }

                        success = true;
                    }
                    else
                    {
                        success = TryParse(columnDevice.PropertyType, value, out dataValue);
                    }

                    // An unparsable value falls back the same way as in OnCellValidating: the
                    // description's default when it parses, else GetDefault.
                    if (!success)
                    {
                        object defaultValue = null;
                        object parseValue = null;
                        bool isParsed = false;

                        if (propertyDescription != null)
                        {
                            defaultValue = propertyDescription.DefaultValue;
                            isParsed = TryParse(columnDevice.PropertyType, defaultValue, out parseValue);
                        }

                        dataValue = !isParsed ? GetDefault(columnDevice.PropertyType) : parseValue;
                    }

                    propertyDescriptor.SetValue(newDeviceBinding, dataValue);
                }

                // Reloading is suspended only when asked for, and only on bindings that support
                // it; it resumes after every column has been set.
                if (isSuspendReload && propertyReload != null)
                {
                    propertyReload.ResumeReload();
                }
            }

            return newDeviceBinding;
        }

        private void CheckParameterCount()
        {
            this.UpdateAllowUserToAddRows();
        }

        /// <summary>
        /// Allows adding rows only when the options allow it, the grid is neither read-only nor
        /// online, and the row count is still below the list maximum. A maximum of 0 means no
        /// limit.
        /// </summary>
        private void UpdateAllowUserToAddRows()
        {
            bool IsReachMaxRows()
            {
                long maxCountParameter = this.GetMaxCountParameter();
                // The placeholder row is not counted. Example: maximum 8 with 8 data rows plus the
                // placeholder gives 8, so adding is turned off.
                int gridRowCount = this.AllowUserToAddRows ? this.Rows.Count - 1 : this.Rows.Count;

                return this.Rows != null && gridRowCount >= maxCountParameter && maxCountParameter != 0;
            }

            this.AllowUserToAddRows = this._allowUserToAddRows && !this._isReadOnly && !this._isOnline && !IsReachMaxRows();
        }

        /// <summary>
        /// Unlike adding, deleting has no row-count limit.
        /// </summary>
        private void UpdateAllowUserToDeleteRows()
        {
            this.AllowUserToDeleteRows = this._allowUserToDeleteRows && !this._isReadOnly && !this._isOnline;
        }

        /// <summary>
        /// Returns the parameter list's maximum count for the template binding, or 0 (no limit)
        /// when there is no adapter or no list header.
        /// </summary>
        private long GetMaxCountParameter()
        {
            if (this._deviceAdapter != null)
            {
                ParameterBinding.ParametersListHeader parametersListHeader = this._deviceAdapter.GetParametersListHeader(this._deviceBinding);

                if (parametersListHeader != null)
                {
                    return parametersListHeader.MaxCount;
                }
            }

            return 0;
        }

        /// <summary>
        /// A new row may reach the maximum, so adding is checked again.
        /// </summary>
        private void OnUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            this.CheckParameterCount();
        }

        /// <summary>
        /// The grid asks for error text often, but only a marked row is handed to the error-text
        /// service, once per mark, since Unmark clears the mark.
        /// </summary>
        private void OnCellErrorTextNeeded(object sender, DataGridViewCellErrorTextNeededEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (this._rowIndexChanged.Unmark(rowIndex))
            {
                IDeviceBinding deviceBinding = this.GetDeviceBinding(rowIndex, -1, true);
                if (deviceBinding != null)
                {
                    UpdateErrorText.Instance.AddDeviceBinding(
                        e.RowIndex,
                        deviceBinding,
                        this._deviceAdapter,
                        this._deviceDataTable,
                        this._projectHandle,
                        this._objectId,
                        this);
                }
            }
        }

        /// <summary>
        /// Returns the table row shown by a grid row, which differs after sorting, or -1 for a row
        /// without a DataRowView such as the placeholder.
        /// </summary>
        private int GetDataTableRowIndex(int rowIndex)
        {
            var dataRowView = this.Rows[rowIndex].DataBoundItem as DataRowView;
            int dataTableRowIndex = -1;

            if (dataRowView != null)
            {
                DataRow dataRow = dataRowView.Row;
                if (dataRow != null)
                {
                    dataTableRowIndex = this._deviceDataTable.Rows.IndexOf(dataRow);
                }
            }

            return dataTableRowIndex;
        }

        /// <summary>
        /// Reverse of GetDataTableRowIndex. When no grid row shows that table row, the given index
        /// is returned unchanged.
        /// </summary>
        private int GetGridRowIndex(int rowIndex)
        {
            foreach (DataGridViewRow gridRow in this.Rows)
            {
                var dataRowView = gridRow.DataBoundItem as DataRowView;
                if (dataRowView != null)
                {
                    DataRow dataRow = dataRowView.Row;
                    if (this._deviceDataTable.Rows.IndexOf(dataRow) == rowIndex)
                    {
                        return gridRow.Index;
                    }
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Growable set of marked row indexes backed by a bool array. _maxRowMarked remembers the
        /// last index MarkAllRows covered, so repeated calls with no new rows skip the loop.
        /// </summary>
        private class RowIndexChanged
        {
            /// <summary>
            /// -1 means no MarkAllRows range is in force; any Unmark, or a Mark past the recorded
            /// index, puts the field back to this value.
            /// </summary>
            private const int NoMaxRowMarked = -1;
            private bool[] _rows = new bool[1];
            private int _maxRowMarked = NoMaxRowMarked;

            /// <summary>
            /// Grows the array as needed, so any non-negative index can be marked.
            /// </summary>
            public void Mark(int rowIndex)
            {
                this.EnsureRowsSize(rowIndex);

                this._rows[rowIndex] = true;

                if (rowIndex > this._maxRowMarked)
                {
                    this._maxRowMarked = NoMaxRowMarked;
                }
            }

            /// <summary>
            /// Marks every index from the last covered one, or 0, through lastRowIndex inclusive,
            /// and then records lastRowIndex. A later call with the same or a smaller value does
            /// nothing until something resets the field.
            /// </summary>
            public void MarkAllRows(int lastRowIndex)
            {
                if (lastRowIndex > this._maxRowMarked)
                {
                    for (int rowIndex = Math.Max(this._maxRowMarked, 0); rowIndex <= lastRowIndex; ++rowIndex)
                    {
                        this.Mark(rowIndex);
                    }

                    this._maxRowMarked = lastRowIndex;
                }
            }

            /// <summary>
            /// Returns whether the row was marked and clears it; indexes past the array count as
            /// unmarked.
            /// </summary>
            public bool Unmark(int rowIndex)
            {
                if (rowIndex < this._rows.Length)
                {
                    bool result = this._rows[rowIndex];
                    this._rows[rowIndex] = false;

                    this._maxRowMarked = NoMaxRowMarked;

                    return result;
                }

                return false;
            }

            /// <summary>
            /// Clears every index the predicate accepts; OnRowsRemoved uses it to drop the marks
            /// from the removed row onward.
            /// </summary>
            public void UnmarkAll(Predicate<int> match)
            {
                for (int i = 0; i < this._rows.Length; ++i)
                {
                    if (match(i))
                    {
                        this.Unmark(i);
                    }
                }
            }

            /// <summary>
            /// Doubles the array size until the index fits, keeping the existing marks. Example:
            /// length 1 and Mark(5) need 6 slots, so the size goes 2, 4, 8 and becomes 8.
            /// </summary>
            private void EnsureRowsSize(int rowIndex)
            {
                int minRowsSize = rowIndex + 1;
                if (minRowsSize > this._rows.Length)
                {
                    int newRowsSize = this._rows.Length * 2;
                    for (; newRowsSize < minRowsSize; newRowsSize *= 2)
                    {
                    }

                    bool[] newRows = new bool[newRowsSize];
                    Array.Copy(this._rows, newRows, this._rows.Length);
                    this._rows = newRows;
                }
            }
        }
    }
}
