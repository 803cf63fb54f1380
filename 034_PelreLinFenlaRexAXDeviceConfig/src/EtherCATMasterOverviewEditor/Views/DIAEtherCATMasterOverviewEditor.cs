/*
 * Shows an EtherCAT master's slave devices as a tree table with checkbox columns that can be set
 * for all rows at once, and while online polls each slave's state and CRC bytes from device
 * memory. RefreshView rebuilds the model from the connector's IO provider tree through FillModel
 * and GenerateParentNode, which also record the ports each node is expected to have linked. A
 * WinForms timer visits one visible row per tick, and UpdateState, CheckDeviceRequredPort and
 * UpdateCrc turn the raw bytes into text on that row's node. Project structure changes, subscribed
 * only while the window handle exists, trigger a rebuild, and the online and hidden flags decide
 * whether polling runs.
 */
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Models;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.CustomizedEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.SystemHelpers;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using GalaSoft.MvvmLight.Threading;
using PelreLin.FenlaRex.ElreVia.Global;
using System.Windows.Interop;
using System.Threading.Tasks;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/set_up_alias_address_for_the_slave_device.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/set_up_alias_address_for_the_slave_device.htm")]
    public partial class DIAEtherCATMasterOverviewEditor : UserControl, IDIATreeTableViewEditor, INorvaVoPage, IProgressReporter
    {
        /// <summary>
        /// Rebuilt from scratch by each RefreshView call, so any reference taken from it goes stale
        /// after a refresh.
        /// </summary>
        private EthercatMasterOverviewModel _model;

        /// <summary>
        /// Column whose editability decides whether a row takes part in the header checkbox state,
        /// whichever column is being examined.
        /// </summary>
        private const int OPTIONAL_COL_INDEX = 2;
        /// <summary>
        /// Set by OnCbxColumnClick before the background update starts and used as the divisor in
        /// ReportProgress; it is never zero when that runs, because OnCbxColumnClick returns first
        /// in that case.
        /// </summary>
        private int _totalOfSlaveToModify;
        /// <summary>
        /// Count of checkbox cells already written during a bulk update; reset to zero before each
        /// run.
        /// </summary>
        private int _doneNum;

        #region characteristics value for read memory.

        /// <summary>
        /// The timer interval (in milliseconist) in background thread.
        /// </summary>
        private const int TIMER_INTERVAL = 500;

        /// <summary>
        /// The offset address of CRC.
        /// </summary>
        private const int READ_CRC_MEM_OFFSET = 768;

        /// <summary>
        /// The size to read CRC.
        /// </summary>
        private const int READ_CRC_SIZE = 8;

        /// <summary>
        /// The offset address of device state.
        /// </summary>
        private const int READ_STATE_MEM_OFFSET = 272;

        /// <summary>
        /// The size to read state.
        /// </summary>
        private const int READ_STATE_SIZE = 48;

        /// <summary>
        /// Index of port B valid.
        /// </summary>
        private const int PORT_B_VALID_INDEX = 8;

        /// <summary>
        /// Index of port C valid.
        /// </summary>
        private const int PORT_C_VALID_INDEX = 32;

        /// <summary>
        /// Index of port D valid.
        /// </summary>
        private const int PORT_D_VALID_INDEX = 128;

        /// <summary>
        /// Index of state machine flag: init.
        /// </summary>
        private const int STATE_MACHINE_INIT_INDEX = 1;

        /// <summary>
        /// Index of state machine flag: pre-operation.
        /// </summary>
        private const int STATE_MACHINE_PREOP_INDEX = 2;

        /// <summary>
        /// Index of state machine flag: boot.
        /// </summary>
        private const int STATE_MACHINE_BOOT_INDEX = 3;

        /// <summary>
        /// Index of state machine flag: safe operation.
        /// </summary>
        private const int STATE_MACHINE_SAFEOP_INDEX = 4;

        /// <summary>
        /// Index of state machine flag: operation.
        /// </summary>
        private const int STATE_MACHINE_OP_INDEX = 8;

        /// <summary>
        /// Index of AL CONTROL/STATUS of 0x0130 offset.
        /// </summary>
        private const int CURRENT_STATE_MACHINE_VALUE_INDEX = 32;

        /// <summary>
        /// Mask of the state machine flags (0x0F).
        /// </summary>
        private const int STATE_MACHINE_FLAG = 15;

        /// <summary>
        /// Max port id value. As to DC master, four port (A, B, C, D) are supported.
        /// </summary>
        private const int MAX_PORT_ID = 4;

        /// <summary>
        /// Multiple value.
        /// </summary>
        private const int MULTIPLE_VALUE = 2;

        /// <summary>
        /// CRC of port A: 00 and End of Process Data Address: 00h, length 2 bytes.
        /// </summary>
        private const int PORT_A_CRC_ADDRESS_INDEX = 0;

        /// <summary>
        /// CRC of port B: 02 and End of Process Data Address: 04h, length 2 bytes.
        /// </summary>
        private const int PORT_B_CRC_ADDRESS_INDEX = 2;

        /// <summary>
        /// CRC of port C: 04 and End of Process Data Address: 08h, length 2 bytes.
        /// </summary>
        private const int PORT_C_CRC_ADDRESS_INDEX = 4;

        /// <summary>
        /// CRC of port D: 06 and End of Process Data Address: 0Ch, length 2 bytes.
        /// </summary>
        private const int PORT_D_CRC_ADDRESS_INDEX = 6;

        #endregion

        /// <summary>
        /// Receives the progress reports from ReportProgress while a bulk checkbox update runs.
        /// </summary>
        public IProgress<Progress> Progress { get; set; }

        /// <summary>
        /// Called once per written cell from SetValueToAllChild on the background task; reports an
        /// integer percentage and an "n/total" text.
        /// </summary>
        private void ReportProgress()
        {
            _doneNum++;
            DIAProgressDialog.Progress progress = default(DIAProgressDialog.Progress);
            // Integer division truncates: with 3 of 8 done this gives 300 / 8 = 37, and the status
            // reads "3/8".
            progress.per = _doneNum * 100 / _totalOfSlaveToModify;
            progress.status = $"{_doneNum}/{_totalOfSlaveToModify}";
            this.Progress.Report(progress);
        }

        #region update CRC and state periodically.

        /// <summary>
        /// Stops a tick from starting its work while an earlier tick is still inside its try block.
        /// </summary>
        private bool _isInTick;
        /// <summary>
        /// Backing field for IsOnline; StartReadTimer does nothing while it is false.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Polling timer; TimerTick is attached in StartReadTimer and detached in StopReadTimer, so
        /// the handler is attached at most once while it runs.
        /// </summary>
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Stays empty until RefreshView finds an IO provider connector; every ReadMemory call
        /// passes it to identify the master.
        /// </summary>
        private Guid _masterGuid = Guid.Empty;
        #endregion

        /// <summary>
        /// Keeps the editor and connector id for later use by RefreshView and NeedToRefreshView.
        /// DispatcherHelper is initialised before the controls are built, and the alias range check
        /// is attached to the tree's AfterEdit event.
        /// </summary>
        public DIAEtherCATMasterOverviewEditor(IConnectorEditor deviceEditor, int connectorId)
        {
            Editor = deviceEditor;
            ConnectorId = connectorId;
            DispatcherHelper.Initialize();
            InitializeComponent();
            _parametersTree.AfterEdit += TreeViewAfterEdit;
        }

        /// <summary>
        /// Sets the checkBox value.
        /// </summary>
        /// <param name="colIndex">The index of column.</param>
        /// <param name="isChecked">True or false</param>
        private void SetValueToAllChild(ITreeTableModel model, int colIndex, bool isChecked, ITreeTableNode parentNode = null)
        {
            // A null parentNode means start from the model's sentinel, so the first call covers
            // the whole tree.
            var rowCount = parentNode == null ? model.Sentinel.ChildCount : parentNode.ChildCount;
            for (var i = 0; i < rowCount; i++)
            {
                var node = parentNode == null
                    ? model.Sentinel.GetChild(i)
                    : parentNode.GetChild(i);
                // Children are handled before their parent, so a subtree is fully written before
                // the node that owns it.
                if (node.HasChildren)
                {
                    SetValueToAllChild(model, colIndex, isChecked, node);
                }

                // Rows that cannot be edited in this column keep their value and are not counted
                // in the progress.
                if (!node.IsEditable(colIndex))
                {
                    continue;
                }

                var val = node.GetValue(colIndex);
                if (!(val is bool))
                {
                    continue;
                }

                // The method runs on a Task.Run thread, so each cell write is sent to the UI
                // thread with Invoke, which waits until the write finishes.
                Invoke((MethodInvoker)delegate()
                {
                    node.SetValue(colIndex, isChecked);
                });
                // One progress step per written cell, which matches the total only when every such
                // cell belongs to a visible editable row.
                ReportProgress();
            }
        }

        /// <summary>
        /// Gets all values in model.
        /// </summary>
        /// <param name="columnIndex">Indicates the columns of calue.</param>
        /// <param name="allValues">Container to store values.</param>
        /// <param name="parentNode">Root node.</param>
        private void GetAllValues(int columnIndex, IList<bool> allValues, IList<bool> allState, ITreeTableNode parentNode = null)
        {
            // Walks _model rather than a passed-in model; a null parentNode starts at the
            // sentinel.
            var rowCount = parentNode == null
                ? _model.Sentinel.ChildCount
                : parentNode.ChildCount;
            for (var i = 0; i < rowCount; i++)
            {
                var node = parentNode == null
                    ? _model.Sentinel.GetChild(i)
                    : parentNode.GetChild(i);
                if (node.HasChildren)
                {
                    GetAllValues(columnIndex, allValues, allState, node);
                }

                // Rows are included only if column 2 is editable there, whatever columnIndex is
                // being read.
                if (!node.IsEditable(OPTIONAL_COL_INDEX))
                {
                    continue;
                }

                var checkValue = node.GetValue(columnIndex);
                if (!(checkValue is bool))
                {
                    continue;
                }
                var value = (bool)checkValue;
                // The two lists are filled in step, so each value sits at the same position as its
                // editability flag for columnIndex.
                allValues.Add(value);
                allState.Add(node.IsEditable(columnIndex));
            }
        }

        /// <summary>
        /// Gets slave to modify amount.
        /// </summary>
        private static int GetSlaveToModifyAmount(TreeTableView treeTableView, int colIndex)
        {
            // Counts only rows currently shown in the view; children of collapsed nodes are not
            // included.
            var amountOfSlave = 0;
            for (var i = 0; i < treeTableView.VisibleRowCount; i++)
            {
                var node = treeTableView.GetNodeAtRow(i);
                if (treeTableView.GetModelNode(node).IsEditable(colIndex))
                {
                    amountOfSlave++;
                }
            }

            return amountOfSlave;
        }


        /// <summary>
        /// Gets checkBox state.
        /// </summary>
        /// <param name="treeTableView">TreeTableView type parameter.</param>
        /// <param name="columnIndex">Indecates the index of column.</param>
        /// <returns>CheckBoxState.</returns>
        public CheckBoxState GetCbxCheckState(TreeTableView treeTableView, int columnIndex)
        {
            // save all check data in list to use Linq to access
            var allValues = new List <bool>();
            // Holds, for each collected value, whether that cell is editable in the requested
            // column.
            var allState = new List<bool>();
            // get all check data in tree
            GetAllValues(columnIndex, allValues, allState);
            // With no boolean cells at all, the header shows an unchecked, disabled box.
            if (!allValues.Any())
            {
                return CheckBoxState.UncheckedDisabled;
            }

            // The header is disabled while online or when none of the collected cells is editable
            // in this column. Example: offline, values [true, false] and states [true, true] give
            // MixedNormal.
            var bDisable = IsOnline || allState.TrueForAll(v => !v);
            // load CheckBox based on the status of cells
            if (allValues.TrueForAll(v => v))
            {
                return bDisable ? CheckBoxState.CheckedDisabled : CheckBoxState.CheckedNormal;
            }

            if (allValues.TrueForAll(v => !v))
            {
                return bDisable ? CheckBoxState.UncheckedDisabled : CheckBoxState.UncheckedNormal;
            }
            return bDisable ? CheckBoxState.MixedDisabled : CheckBoxState.MixedNormal;
        }

        /// <summary>
        /// Gets the state of the checkbox in the column.
        /// </summary>
        /// <param name="treeTableView">Tree table view.</param>
        /// <param name="e">Indicates DrawListViewColumnHeaderEventArgs parameter.</param>
        /// <returns>The state of the checkbox.</returns>
        public CheckBoxState GetCbxCheckState(TreeTableView treeTableView, DrawListViewColumnHeaderEventArgs e)
        {
            if (e == null)
            {
                // A null event argument throws, with the parameter name as the message.
                throw new ArgumentException(nameof(e));
            }

            if (!(e is DIADrawListViewColumnHeaderEventArgs args))
            {
                // Plain header arguments fall back to scanning the tree; the DIA-specific
                // arguments already carry the state to draw.
                return GetCbxCheckState(treeTableView, e.ColumnIndex);
            }
            return args.CheckState;
        }


        /// <summary>
        /// Change the state of the child node in the column.
        /// </summary>
        /// <param name="treeTableView">Tree table view.</param>
        /// <param name="colIndex">Column index.</param>
        public void OnCbxColumnClick(TreeTableView treeTableView, int colIndex)
        {
            // The cursor saved here is put back in the finally block on every path, including the
            // early return.
            var preCursor = Cursor.Current;
            try
            {
                var state = GetCbxCheckState(treeTableView, colIndex);
                // Zero means no visible editable row, so the method returns before showing a
                // dialog, which also keeps ReportProgress from dividing by zero.
                _totalOfSlaveToModify = GetSlaveToModifyAmount(treeTableView, colIndex);
                if (_totalOfSlaveToModify == 0)
                {
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                // Only CheckedNormal counts as checked, so a checked header clears every cell, and
                // unchecked, mixed or disabled states set every cell.
                var isChecked = state.Equals(CheckBoxState.CheckedNormal);

                // The dialog's view model gets this editor as its progress reporter.
                ProgressDialog progressDialog = new ProgressDialog(new DIAProgressDialogVM(false, this));
                // Gives the WPF dialog the main frame form's handle as its owner window.
                var windowInteropHelper = new WindowInteropHelper(progressDialog)
                {
                    Owner = ((System.Windows.Forms.IWin32Window)SystemInstances.FrameForm).Handle
                };
                _doneNum = 0;
                // The cell writes run on a thread pool task while the UI thread stays inside the
                // modal dialog; Invoke calls from the task are handled by that dialog's message
                // loop.
                var task = Task.Run(() =>
                {
                    SetValueToAllChild(_model, colIndex, !isChecked);
                });
                // If the task has already finished there is nothing to wait for, so no dialog is
                // shown.
                if (!task.IsCompleted)
                {
                    progressDialog.ShowDialog();
                }
            }
            finally
            {
                Cursor.Current = preCursor;
            }
        }

        #region implement member of INorvaVoPage interface

        /// <summary>
        /// Values returned to the hosting device editor to describe this page.
        /// </summary>
        public string PageName => Resource.ECAT_OVERVIEW_PAGE_NAME;
        public System.Drawing.Icon Icon => null;
        public Control Control => this;
        public bool HasOnlineMode => true;
        public string PageIdentifier => "DIAEtherCATMasterOverviewPage";
        public IConnectorEditor Editor { get; }
        public int ConnectorId { get; }
        internal IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        /// <summary>
        /// Each call builds a new list holding only the parameters tree.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>
                {
                    _parametersTree
                };
            }
        }

        /// <summary>
        /// Setting this enables the tool buttons only when online. While the page is hidden nothing
        /// else happens; otherwise the view is rebuilt for the new mode and polling starts or
        /// stops.
        /// </summary>
        public bool IsOnline
        {
            get => _isOnline;

            set
            {
                _isOnline = value;
                _toolPanel.Enabled = _isOnline;
                if (_isHidden) { return; }
                RefreshView();

                if (_isOnline)
                {
                    StartReadTimer();
                }
                else
                {
                    StopReadTimer();
                }
            }
        }

        /// <summary>
        /// Does nothing offline. When _node is null the walk starts at the first visible row. The
        /// Enabled check returns before the handler is attached again, so repeated calls from the
        /// buttons do not add duplicate Tick handlers.
        /// </summary>
        private void StartReadTimer()
        {
            if (_isOnline)
            {
                if (_node == null)
                {
                    _node = _parametersTree.TopNode;
                }
                if (_timer.Enabled) { return; }

                _timer.Tick += TimerTick;
                _timer.Interval = TIMER_INTERVAL;
                _timer.Start();
            }
        }

        /// <summary>
        /// Detaches the handler only when the timer was running, which keeps attach and detach
        /// balanced with StartReadTimer.
        /// </summary>
        private void StopReadTimer()
        {
            if (!_timer.Enabled)
            {
                return;
            }
            _timer.Stop();
            _timer.Tick -= TimerTick;
        }

        /// <summary>
        /// Each tick reads one visible row and then moves _node to the next visible row. When the
        /// walk runs off the end, _node is null: with Auto update checked it starts again at the
        /// top row, otherwise the timer stops. At 500 ms per tick, ten visible rows take about five
        /// seconds per pass.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            if (_isInTick)
            {
                return;
            }

            try
            {
                _isInTick = true;

                if (_node == null && _btAutoUpdate.Checked)
                {
                    _node = _parametersTree.TopNode;
                }

                // Nothing to show
                if (_node == null)
                {
                    StopReadTimer();
                    return;
                }
                // Rows that are not MasterOverviewNode are skipped, but the walk still moves past
                // them.
                if (
                    _parametersTree.GetModelNode(_node) is MasterOverviewNode masterOverviewNode
                )
                {
                    // UpdateState hands the parsed address and the link status byte to UpdateCrc,
                    // so this order is required.
                    UpdateState(masterOverviewNode, out ushort usAddress, out byte b, out byte[] array);
                    UpdateCrc(masterOverviewNode, usAddress, out ushort count, b, out byte[] dataList);
                    // Tells the model this node changed so the tree can show the new State and Crc
                    // text.
                    _model.RaiseChanged(masterOverviewNode);
                }

                if (_node != null)
                {
                    _node = _node.NextVisibleNode;
                }
            }
            catch (Exception ex)
            {
                // Any exception during a tick is logged and the timer keeps running; the finally
                // block clears the tick guard.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(),ex.Message,null);
            }
            finally
            {
                _isInTick = false;
            }
        }

        /// <summary>
        /// Updates crc value periodically.
        /// </summary>
        /// <param name="masterOverviewNode">Indicates master overview node.</param>
        /// <param name="usAddress">Address of the slave.</param>
        /// <param name="count">Count of read bytes.</param>
        /// <param name="requiredPorts">Port link status.</param>
        /// <param name="array">Data arrays.</param>
        private void UpdateCrc(MasterOverviewNode masterOverviewNode, ushort usAddress, out ushort count, byte requiredPorts, out byte[] array)
        {
            // Reads READ_CRC_SIZE bytes at offset READ_CRC_MEM_OFFSET; if the read fails or
            // returns no bytes, Crc keeps its previous text.
            if (APEnvironment.ECATService.ReadMemory(null, _masterGuid, usAddress,
                    false, false, READ_CRC_MEM_OFFSET, READ_CRC_SIZE, 
                    out count, out array) && count > 0)
            {
                var stringCrc = string.Empty;
                // Port A's byte is always shown. The other ports are added only when their link
                // bit is set in the status byte from UpdateState. Example: bytes 5, x, 3 with only
                // the 8 bit set in requiredPorts give "5, 3".
                stringCrc += array[PORT_A_CRC_ADDRESS_INDEX].ToString(CultureInfo.InvariantCulture);

                if ((requiredPorts & PORT_B_VALID_INDEX) != 0)
                {
                    stringCrc += ", " + array[PORT_B_CRC_ADDRESS_INDEX]
                                      .ToString(CultureInfo.InvariantCulture);
                }

                if ((requiredPorts & PORT_C_VALID_INDEX) != 0)
                {
                    stringCrc += ", " + array[PORT_C_CRC_ADDRESS_INDEX]
                                      .ToString(CultureInfo.InvariantCulture);
                }

                if ((requiredPorts & PORT_D_VALID_INDEX) != 0)
                {
                    stringCrc += ", " + array[PORT_D_CRC_ADDRESS_INDEX]
                                      .ToString(CultureInfo.InvariantCulture);
                }

                // Only the single byte at each port's index is formatted, as a decimal number.
                masterOverviewNode.Crc = stringCrc;
            }
        }


        /// <summary>
        /// Updates device state periodically.
        /// </summary>
        /// <param name="masterOverviewNode">Indicates master overview node.</param>
        /// <param name="usAddress">Address of the slave.</param>
        /// <param name="b">Port link status.</param>
        /// <param name="array">Data arrays.</param>
        private void UpdateState(MasterOverviewNode masterOverviewNode, out ushort usAddress, out byte b, out byte[] array)
        {
            // A failed parse leaves usAddress at 0, and that address is then read.
            ushort.TryParse(masterOverviewNode.Address,out usAddress); 

            // Cleared first so UpdateCrc gets a zero link byte when the read fails and only the
            // port A value would be shown.
            b = 0;
            if(!APEnvironment.ECATService.ReadMemory(null, _masterGuid, usAddress,
                    false, false, READ_STATE_MEM_OFFSET, READ_STATE_SIZE,
                    out ushort count, out array) || count == 0)
            {
                // A failed read or an empty reply replaces the whole state text with NO_COMM and
                // skips the link checks.
                masterOverviewNode.State = "NO_COMM";
                return;
            }

            // The buffer starts at offset 272 (0x110), so index 1 is 0x111 and index 32 is 272 +
            // 32 = 304 (0x130).
            var sb = new System.Text.StringBuilder();
            // 0x111: port link status
            b = array[1];
            // 0x130: AL Status, flag 0x10 means Error state
            bool isError = (array[CURRENT_STATE_MACHINE_VALUE_INDEX] & 0x10) > 0;
            // Only the low four bits select the state name. Example: 0x14 masks to 4 and gives
            // "SAFEOP", and its 0x10 bit adds " ERR", so the text is "SAFEOP ERR". Values outside
            // the five cases give no name, only the suffixes.
            switch (array[CURRENT_STATE_MACHINE_VALUE_INDEX] & STATE_MACHINE_FLAG)
            {
                case STATE_MACHINE_INIT_INDEX:
                    sb.Append("INIT");
                    break;
                case STATE_MACHINE_PREOP_INDEX:
                    sb.Append("PREOP");
                    break;
                case STATE_MACHINE_BOOT_INDEX:
                    sb.Append("BOOT");
                    break;
                case STATE_MACHINE_SAFEOP_INDEX:
                    sb.Append("SAFEOP");
                    break;
                case STATE_MACHINE_OP_INDEX:
                    sb.Append("OP");
                    break;
            }

            if (isError)
            {
                sb.Append(" ERR");
            }

            // Link notes are appended after the state name and any error flag.
            CheckDeviceRequredPort(masterOverviewNode, b, sb);
            masterOverviewNode.State = sb.ToString();
        }

        /// <summary>
        /// Checks the port type.
        /// </summary>
        /// <param name="masterOverviewNode">Indicates master overview node.</param>
        /// <param name="b">Data.</param>
        /// <param name="stringBuilder">StringBuilder.</param>
        private static void CheckDeviceRequredPort(MasterOverviewNode masterOverviewNode, byte b, System.Text.StringBuilder stringBuilder)
        {
            // Ports 0 to 3 map to letters A to D, matching the numbers GenerateParentNode stores
            // in RequiredPorts.
            for (var i = (byte)0;  i < MAX_PORT_ID;  i ++)
            {
                var portNumber = (char)('A' + i);

                // Shift binds looser than multiply, so the masks are 2 << 0, 2 << 2, 2 << 4 and 2
                // << 6, that is 2, 8, 32 and 128 for ports A to D.
                if ((b & 2 << i * MULTIPLE_VALUE) != 0)
                {
                    // A link that is up on a port the configuration does not need is reported as
                    // LNK_ADD. Example: status 0x0A with required ports {0} adds " LNK_ADD B".
                    if (!masterOverviewNode.RequiredPorts.Contains(i))
                    {
                        stringBuilder.Append(" LNK_ADD " +
                                                portNumber.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    // A needed port whose link is down is reported as LNK_MIS; ports that are
                    // neither linked nor needed add nothing.
                    if (masterOverviewNode.RequiredPorts.Contains(i))
                    {
                        stringBuilder.Append(" LNK_MIS " +
                                                portNumber.ToString(CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Updates history data.
        /// </summary>
        /// <param name="sender">Indicates sender argument.</param>
        /// <param name="e">indicates event args.</param>
        private void OnBtnUpdateHistoryClick(object sender, EventArgs e)
        {
            // Starts one polling pass from the current row; without Auto update the timer stops
            // once the pass reaches the end.
            StartReadTimer();
        }

        /// <summary>
        /// Updates data automatically.
        /// </summary>
        /// <param name="sender">Indicates sender argument.</param>
        /// <param name="e">indicates event args.</param>
        private void OnBtnAutoUpdateClick(object sender, EventArgs e)
        {
            // Also starts polling; while this toggle is checked, TimerTick restarts at the top row
            // after each pass instead of stopping.
            StartReadTimer();
        }

        #endregion

        #region Initialize ui and model

        internal void RefreshView()
        {
            // A new model built for the current online flag replaces the old one in the tree,
            // discarding all previous nodes.
            _model = new EthercatMasterOverviewModel(_parametersTree, _isOnline);
            _parametersTree.Model = _model;

            // Nothing is filled, and _masterGuid keeps its previous value, when the connector is
            // missing or is not an IIoProvider.
            var connector = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IIoProvider;
            if (connector != null)
            {
                _masterGuid = connector.GetMetaObject().ObjectGuid;
                var bAutoConfig = Utilities.IsAutoConfig(connector);
                MasterOverviewNode lastOne = null;
                // All top-level children share one lastOne, so each slave found at this level
                // updates the ports of the one before it.
                foreach (IIoProvider ioprovider in connector.Children)
                {
                    FillModel(ioprovider, null, ref lastOne, bAutoConfig,0);
                }

                var columnCount = _parametersTree.Columns.Count;
                for (int i = 0; i < columnCount; i++)
                {
                    // Checkbox column headers are redrawn so their state reflects the newly loaded
                    // rows.
                    if (_parametersTree.IsCheckBoxColumn(_model, i))
                    {
                        _parametersTree.RaiseDrawColumnHeader(_model, i);
                    }
                }

                _parametersTree.AdjustColumnWidthEx(_model, true);

                // Duplicate aliases are checked only when the model has a column with the alias
                // caption.
                if (_model.TryGetColumn(Resource.ECAT_OVERVIEW_ALIAS_CAPTION, out TreeTableViewColumn column, out int columnIndex))
                {
                    _model.CheckDuplicatedAlias(columnIndex);
                }
            }
        }

        /// <summary>
        /// Walks the provider tree depth-first. byPort is the port number handed down by the
        /// caller, and only slave devices with parameters become rows; other providers are passed
        /// through, so their children attach to the same parent row.
        /// </summary>
        internal void FillModel(IIoProvider ioprovider, 
                                MasterOverviewNode parent, 
                                ref MasterOverviewNode lastLevel, 
                                bool bAutoConfig,byte byPort)
        {
            MasterOverviewNode parentNode = parent;
            var tempByte = byPort;
            // A module parent connector turns its port-number parameter into the port for its
            // children. Example: "2" becomes 1. If parsing fails, TryParse sets 0 and the
            // decrement wraps the byte to 255 in an unchecked context.
            if (ioprovider.TypeId == Utilities.ETC_MODULE_PARENT_CONNECTOR)
            {
                var portNumberPar = ioprovider.ParameterSet.GetParameter(Utilities.ETC_PORT_NUMBER);
                if (portNumberPar != null && !string.IsNullOrEmpty(portNumberPar.Value))
                {
                    byte.TryParse(portNumberPar.Value, out tempByte);
                    tempByte--;
                }
            }
            else
            {
                // Every other provider gives its children port 1.
                tempByte = 1;
            }

            if (ioprovider.TypeId == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE
                && ioprovider.ParameterSet.Count > 0)
            {
                // The new row becomes the parent for this provider's children. Its own required
                // ports come from byPort, not from tempByte.
                parentNode = GenerateParentNode(ioprovider, parent, ref lastLevel, byPort);
            }

            // A fresh sibling tracker for each level, so port bookkeeping does not cross between
            // levels.
            MasterOverviewNode localLastOne = null;
            foreach (IIoProvider subIoProvider in ioprovider.Children)
            {
                FillModel(subIoProvider,
                          parentNode,
                          ref localLastOne,
                          bAutoConfig,
                          tempByte);
            }
        }
        /// <summary>
        /// Creates the row for a slave and adds its port links. The parent needs byPort (when above
        /// zero) for this child. The previous sibling at this level needs port 1 if it has no child
        /// rows yet, or port 2 if it has. The new row always needs port 0. Example: two top-level
        /// slaves S1 and S2 with no children leave S1 with {0, 1} and S2 with {0}.
        /// </summary>
        private MasterOverviewNode GenerateParentNode(IIoProvider ioprovider, 
                                                      MasterOverviewNode parent, 
                                                      ref MasterOverviewNode lastLevel, 
                                                      byte byPort)
        {
            var metaObject = ioprovider.GetMetaObject();
            if (byPort > 0 &&
                parent != null && !parent.RequiredPorts.Contains(byPort))
            {
                parent.RequiredPorts.Add(byPort);
            }

            if (lastLevel != null)
            {
                // Sibling ports are added without a Contains check, unlike the parent's port
                // above.
                if (lastLevel.ChildCount == 0)
                {
                    lastLevel.RequiredPorts.Add(1);
                }
                else
                {
                    lastLevel.RequiredPorts.Add(2);
                }
            }

            var img = Utilities.GetDeviceIcon(metaObject);
            var ecatMasterOverviewData = new ECATMasterOverviewData(ConnectorEditorFrame.GetAssociatedDeviceObject(false), metaObject, this);
            var treeNode = new MasterOverviewNode(parent, ioprovider, img, ecatMasterOverviewData, _isOnline, _model, this);
            treeNode.RequiredPorts.Add(0);
            AddNode(parent, treeNode);
            // Written back through ref so the next sibling sees this row as the previous one.
            lastLevel = treeNode;
            return treeNode;
        }

        /// <summary>
        /// A null parent adds the node at the top level of the model; otherwise it becomes a child
        /// row.
        /// </summary>
        private void AddNode(ITreeTableNode parent, ITreeTableNode parentNode)
        {
            if (parent == null)
            {
                _model.AddNode(parentNode);
                return;
            }
            _model.AddChildNode(parent, parentNode);
        }

        #endregion

        #region  method

        /// <summary>
        /// Checks edits only when the new value is a decimal and the column is the alias column;
        /// the caption comparison ignores case. Values outside the station alias limits cancel the
        /// edit and show a warning, and an exception during the check does the same.
        /// </summary>
        private void TreeViewAfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            decimal number;
            var value = e.Value;
            if (value is decimal)
            {
                number = (decimal)value;
            }
            else
            {
                return;
            }

            var column = _model.GetColumn(e.ColumnIndex);
            if (column.Name.Equals(Resource.ECAT_OVERVIEW_ALIAS_CAPTION, StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    if (number >= Utilities.STATION_ALIAS_MINIMUM && number <= Utilities.STATION_ALIAS_MAXIMUM)
                    {
                        ((CancelEventArgs)e).Cancel = false;
                    }
                    else
                    {
                        ((CancelEventArgs)e).Cancel = true;
                        MessageBox.Show(Resource.ECAT_OVERVIEW_ALIASADDRESS_WARNING_MESSAGE, Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                catch
                {
                    ((CancelEventArgs)e).Cancel = true;
                    MessageBox.Show(Resource.ECAT_OVERVIEW_ALIASADDRESS_WARNING_MESSAGE, Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The project structure handler is attached only while the control has a window
            // handle, and detached again when it is destroyed.
            AttachEvents();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DetachEvents();
        }

        internal void AttachEvents()
        {
            // The null check keeps a second handle creation from attaching the handler twice; with
            // no primary project nothing is attached.
            if (_projectStructure == null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _projectStructure = ((IObjectManager8)APEnvironment.ObjectMgr).GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                _projectStructure.Changed += OnProjectStructureChanged;
            }
        }

        internal void DetachEvents()
        {
            if (_projectStructure != null)
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                // Cleared so a later AttachEvents subscribes again.
                _projectStructure = null;
            }
        }

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            if (NeedToRefreshView(e))
            {
                // A matching change rebuilds the whole model.
                RefreshView();
            }
        }

        /// <summary>
        /// Returns true on the first change that matters: a referenced device whose slave row
        /// changed, or an inserted, moved or deleted device that has the master anywhere among its
        /// ancestors.
        /// </summary>
        private bool NeedToRefreshView(PSChangedEventArgs e)
        {
            var connectorMasterDevObj = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            var connectorMasterDevObjGuid = connectorMasterDevObj.MetaObject.ObjectGuid;
            foreach (var ipschange in e.Changes)
            {
                var action = ipschange.Action;
                if (action == PSChangeAction.ToStayReferenced &&  IsSlaveChanged(ipschange, connectorMasterDevObj))
                {
                    return true;
                }

                if ((action == PSChangeAction.Inserted || action == PSChangeAction.Moved ||
                     action == PSChangeAction.Deleted)
                    && typeof(IDeviceObject).IsAssignableFrom(ipschange.AffectedNode.ObjectType))
                {
                    var psNode = ipschange.AffectedNode.ParentNode;
                    // Climbs parent by parent to the root, so a device at any depth under the
                    // master counts.
                    while (psNode != null)
                    {
                        if (psNode.ObjectGuid == connectorMasterDevObjGuid)
                        {
                            return true;
                        }

                        psNode = psNode.ParentNode;
                    }
                }
            }
            return false;
        }

        private bool IsSlaveChanged(IPSChange ipschange, IDeviceObject connectorMasterDevObj)
        {
            // Only device objects that already have a row in the current model can count as
            // changed.
            if (!typeof(IDeviceObject).IsAssignableFrom(ipschange.AffectedNode.ObjectType))
            {
                return false;
            }
            var slaveDevObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(ipschange.AffectedNode.ObjectGuid);
            if (slaveDevObj != null && _model.TryGetNode(null, ipschange.AffectedNode.ObjectGuid, out MasterOverviewNode gridNode))
            {
                // A change in the disabled state always counts.
                if (gridNode.IsDisableChanged(slaveDevObj))
                {
                    return true;
                }
                // While visible, other value changes are not a reason to refresh; they are checked
                // only when the page is hidden.
                if (!IsHidden)
                {
                    return false;
                }
                if (gridNode.ValueChanged(connectorMasterDevObj, slaveDevObj.MetaObject))
                {
                    return true;
                }
            }
            return false;
        }

        public void Save()
        {
        }

        private bool _isHidden;
        /// <summary>
        /// Showing the page starts polling (only if online) and rebuilds the model; hiding it stops
        /// polling. The IsOnline setter skips both while hidden.
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                _isHidden = value;
                if (!_isHidden)
                {
                    StartReadTimer();
                    RefreshView();
                }
                else
                {
                    StopReadTimer();
                }
            }
        }

        public Color ColHeaderBackColor { get; private set; }
        /// <summary>
        /// Row visited by the next timer tick; null when no walk is in progress or the last walk
        /// reached the end.
        /// </summary>
        private TreeTableViewNode _node;
        /// <summary>
        /// Project structure whose Changed event is currently subscribed; null when not subscribed.
        /// </summary>
        private IProjectStructure _projectStructure;

        #endregion

    }
}
