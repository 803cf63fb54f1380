/*
 * Recomputes the error marks of device data grid rows on a worker thread. Callers queue rows with
 * AddDeviceBinding. The singleton's Application.Idle handler starts one thread when work is
 * flagged, no run is active and no language libraries wait to load. The thread takes the whole
 * queue under _lock, skips rows whose editor is no longer open, then checks each cell: a type
 * check for writable columns, then the adapter's Verifier. It writes the resulting text through
 * grid.Invoke. Rows queued during a run wait for a later idle event.
 */
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Message = CodeBase.Messages.Message;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// UpdateErrorText
    /// </summary>
    public class UpdateErrorText
    {
        /// <summary>
        /// Created on first access to Instance; creating it subscribes to Application.Idle.
        /// </summary>
        private static UpdateErrorText instance;
        /// <summary>
        /// Guards only _tasks, which both the caller thread and the worker thread touch.
        /// </summary>
        private object _lock;
        /// <summary>
        /// Set when a row is queued and cleared when a worker starts; tells the idle handler that
        /// work is waiting.
        /// </summary>
        private bool _hasDeviceBinding;
        /// <summary>
        /// True from the start of a worker until the finally in Update, so only one worker runs at
        /// a time.
        /// </summary>
        private bool _isRunnning;
        /// <summary>
        /// Pending rows; each run takes all of them. The same row queued twice is checked twice.
        /// </summary>
        private List<Task> _tasks;
        private PELTELOR.ElreVia.Core.Components.ComponentManager _componentManager;

        /// <summary>
        /// One queued row, together with the objects needed to check it off the UI thread.
        /// </summary>
        private class Task
        {
            public int RowIndex { get; set; }

            public IDeviceBinding DeviceBinding { get; set; }

            public DeviceAdapter DeviceAdapter { get; set; }

            public DeviceDataTable DeviceDataTable { get; set; }

            /// <summary>
            /// The grid that shows the table; the table may only be changed on its thread.
            /// </summary>
            public DeviceDataGrid DeviceDataGrid { get; set; }

            /// <summary>
            /// ProjectHandle and ObjectGuid identify the owning editor; the task is dropped if no
            /// open editor matches both.
            /// </summary>
            public int ProjectHandle { get; set; }

            public Guid ObjectGuid { get; set; }
        }

        /// <summary>
        /// Application.Idle fires for the message loop of the subscribing thread, so the first
        /// access to Instance belongs on the UI thread.
        /// </summary>
        private UpdateErrorText()
        {
            _hasDeviceBinding = false;
            _isRunnning = false;
            _lock = new object();
            _tasks = new List<Task>();
            // May be null; Update checks for null before using it.
            _componentManager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
            Application.Idle += OnApplicationIdle;
        }

        /// <summary>
        /// UpdateErrorText
        /// </summary>
        public static UpdateErrorText Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpdateErrorText();
                }

                return instance;
            }
        }

        /// <summary>
        /// AddDeviceBinding
        /// </summary>
        /// <param name="rowIndex">RowIndex</param>
        /// <param name="deviceBinding">DeviceBinding</param>
        /// <param name="deviceAdapter">DeviceAdapter</param>
        /// <param name="deviceDataTable">DeviceDataTable</param>
        /// <param name="projectHandle">ProjectHandle</param>
        /// <param name="objectGuid">ObjectGuid</param>
        /// <param name="deviceDataGrid">The grid that shows the table</param>
        public void AddDeviceBinding(int rowIndex, IDeviceBinding deviceBinding, DeviceAdapter deviceAdapter, DeviceDataTable deviceDataTable, int projectHandle, Guid objectGuid, DeviceDataGrid deviceDataGrid)
        {
            // The lock is needed because Update copies and clears this list on the worker thread.
            lock (_lock)
            {
                _tasks.Add(new Task
                {
                    RowIndex = rowIndex,
                    DeviceBinding = deviceBinding,
                    DeviceAdapter = deviceAdapter,
                    DeviceDataTable = deviceDataTable,
                    ProjectHandle = projectHandle,
                    ObjectGuid = objectGuid,
                    DeviceDataGrid = deviceDataGrid
                });
            }

            // Flags the queue for the next idle event; nothing starts until then.
            _hasDeviceBinding = true;
        }

        private void OnApplicationIdle(object sender, EventArgs e)
        {
            // While PendingLibrariesInLoadQueue is above 0, queued rows stay waiting and are
            // picked up by a later idle event.
            if (_hasDeviceBinding && !_isRunnning && ((ILanguageModelManager21)SystemInstances.LanguageModelMgr).PendingLibrariesInLoadQueue == 0)
            {
                // Both flags change on the UI thread before the thread starts, so later idle
                // events cannot start a second worker.
                _hasDeviceBinding = false;
                _isRunnning = true;
                // A new, non-pooled thread is created for each run.
                new Thread(Update).Start();
            }
        }

        private void Update()
        {
            // A new thread does not take the UI thread's culture, so the startup UI culture is
            // applied for localized error strings.
            if (_componentManager != null && !_componentManager.SameStartupCultureAsOS)
            {
                Thread.CurrentThread.CurrentUICulture = _componentManager.SpecificStartupCulture;
            }

            // Culture-dependent parsing and formatting on this thread follow en-US rules whatever
            // the OS settings are, e.g. "." as the decimal separator.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            /* Get context relevant data. */
            Task[] tasks = null;

            // Snapshot and clear happen together, so rows added during processing go to the next
            // run rather than being lost or checked twice.
            lock (_lock)
            {
                tasks = _tasks.ToArray();
                _tasks.Clear();
            }

            /* Update error texts. */
            try
            {
                foreach (Task task in tasks)
                {
                    // Tasks whose editor was closed after queuing are skipped.
                    if (SystemInstances.Engine.EditorManager.GetEditors().Any(editor => editor.ProjectHandle == task.ProjectHandle && editor.ObjectGuid == task.ObjectGuid) == false)
                    {
                        continue;
                    }

                    /* Context relevant data. */
                    int rowIndex = task.RowIndex;

                    IDeviceBinding deviceBinding = task.DeviceBinding;
                    DeviceAdapter deviceAdapter = task.DeviceAdapter;
                    DeviceDataTable table = task.DeviceDataTable;
                    DeviceDataGrid grid = task.DeviceDataGrid;

                    // Uses the table's columns as they are now, not as they were at queuing time.
                    int columnCount = table.Columns.Count;

                    /* Reload variables used by IObfuscatedPropertyAttribute.IsObfuscated() of the individual
                       properties or other situation where the validity should be refreshed of the row's other properties. */
                    DeviceAdapter.ReloadMappingVariables(deviceBinding);

                    /* Update error texts in the appropriate row. */
                    for (int colIndex = 0; colIndex < columnCount; colIndex++)
                    {
                        var column = table.Columns[colIndex] as DeviceDataColumn;
                        DataRow row = null;

                        // RowIndex is a position; if the table now has that many rows or fewer,
                        // the row stays null and its cells are skipped.
                        if (table.Rows.Count > rowIndex)
                        {
                            row = table.Rows[rowIndex];
                        }

                        if (row != null)
                        {
                            // Empty means no error found yet.
                            string errorText = string.Empty;

                            /* Extra check: TypeConverters for .NET types may not validate the value,
                               so we do it ourselves. */
                            grid.Invoke((MethodInvoker)(() => row.SetColumnError(column, string.Empty)));

                            // Read-only columns skip the type check and go straight to the
                            // Verifier.
                            if (!((DeviceDataColumn)column).ReadOnly)
                            {
                                object obj = row[colIndex];
                                object objectValue = null;
                                // A value such as "abc" in an int column fails here and gets the
                                // mismatch text; the Verifier is then not asked.
                                if (!DeviceDataGrid.TryParse(column.PropertyType, obj, out objectValue))
                                {
                                    /* if any error the return false.*/
                                    errorText = Strings.DeviceDataGrid_DataTypeDoesNotMatch;
                                }
                            }

                            // The Verifier runs only when the type check passed or was skipped.
                            if (string.IsNullOrEmpty(errorText))
                            {
                                /* Verify specific values. */
                                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(deviceBinding.GetType())[column.ColumnName];

                                /* Use framework validation mechanism. */
                                Message message = deviceAdapter.Verifier(deviceBinding, descriptor.Name);
                                // A null message means the value is valid.
                                if (message != null)
                                {
                                    errorText = message.Text;
                                }
                            }

                            // Maps a null Text from the Verifier to an empty string.
                            string currentErrorText = string.IsNullOrEmpty(errorText) ? string.Empty : errorText;
                            // An empty string clears the cell's error mark. The mark is set on the
                            // grid's thread, which the table belongs to.
                            grid.Invoke((MethodInvoker)(() => row.SetColumnError(column, currentErrorText)));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged; the finally runs first and still resets the
                // run flag.
                throw;
            }
            finally
            {
                // Lets the next idle event start a worker for rows queued meanwhile.
                _isRunnning = false;
            }
        }
    }
}
