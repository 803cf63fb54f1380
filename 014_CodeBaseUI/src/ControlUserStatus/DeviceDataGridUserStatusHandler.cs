/*
 * Persists a device data grid's column widths per user and puts them back later. The constructor
 * subscribes to the grid's ColumnWidthChanged event. Each width change is passed to the
 * SaveControlStatus callback, which ControlUserStatusManager.AddHandler assigns, under a value
 * name built from the column index. Restore reads those values from the control's option key and
 * applies them, with _isRestoring set so that the widths it applies are not saved straight back.
 */
using PELTELOR.ElreVia.Core.Options;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    /// <summary>
    /// Class that manages user control of DataGrid relevant parameters
    /// </summary>
    public class DeviceDataGridUserStatusHandler : IControlUserStatusHandler
    {
        private readonly Grid.DeviceDataGrid _deviceDataGrid;
        /// <summary>
        /// True only while Restore runs; OnColumnWidthChanged ignores every event fired in that
        /// window.
        /// </summary>
        private bool _isRestoring;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceDataGrid"></param>
        public DeviceDataGridUserStatusHandler(Grid.DeviceDataGrid deviceDataGrid)
        {
            _deviceDataGrid = deviceDataGrid;
            // Subscribing here means width changes made before a manager assigns SaveControlStatus
            // are dropped by the null check in OnColumnWidthChanged.
            _deviceDataGrid.ColumnWidthChanged += OnColumnWidthChanged;
        }

        /// <summary>
        /// The control to manage
        /// </summary>
        public Control Control { get { return _deviceDataGrid; } }

        /// <summary>
        /// Delegate to save options
        /// </summary>
        public SaveOptionCallback SaveControlStatus { get; set; }

        /// <summary>
        /// Restore the control status
        /// </summary>
        /// <param name="controlSubKey">The option substore for this control</param>
        public void Restore(IOptionKey controlSubKey)
        {
            try
            {
                // Set before any width is touched; the finally resets it even if reading a stored
                // value throws.
                _isRestoring = true;

                // restore columns width
                var columnIndicies = Enumerable.Range(0, _deviceDataGrid.ColumnCount);
                // Only columns that exist now are restored; stored values for higher indices are
                // ignored. Widths are keyed by position, so reordered columns receive the widths
                // of whatever column held that index before.
                foreach (var i in columnIndicies)
                {
                    var valueName = GetColumnWithValueName(i);
                    // Skips columns with no stored value or a stored value that is not an int.
                    if (controlSubKey.HasValue(valueName, typeof(int)))
                    {
                        int width = (int)controlSubKey[valueName];
                        // Widths are clamped to at least 5: a stored 0 or -3 becomes 5, while 120
                        // stays 120.
                        _deviceDataGrid.Columns[i].Width = Math.Max(5, width);
                    }
                }
            }
            finally
            {
                _isRestoring = false;
            }
        }

        /// <summary>
        /// Save and restore share this name, so both sides must use the same index, e.g. 2 gives
        /// "Columns[2].Width".
        /// </summary>
        private static string GetColumnWithValueName(int columnIndex)
        {
            return string.Format("Columns[{0}].Width", columnIndex);
        }

        private void OnColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (_isRestoring || SaveControlStatus == null)
                return;

            // The sender is the grid itself, so the manager derives the key from the grid's type
            // and Name.
            SaveControlStatus((Control)sender, GetColumnWithValueName(e.Column.Index), e.Column.Width);
        }
    }
}
