/*
 * Backs the alarm table of an alarm group editor. The constructor builds the columns in a fixed
 * order, giving each its own renderer and editor: ID, observation type, details, deactivation,
 * alarm class, one or more message columns, minimum pending time, two or more latch variables and
 * higher-priority alarm. It then adds one row node per given alarm and appends a trailing blank
 * row. Row nodes report cell edits back through RaiseAlarmAdded and RaiseAlarmChanged, which
 * forward them to the AlarmAdded and AlarmChanged events. After an addition, another blank row is
 * appended. Static helpers turn observation types and alarm class display options into small
 * icons. Sorting remembers the last column and direction, so repeating a sort on the same column
 * reverses it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm;


namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    public sealed class AlarmTreeTableModel : AbstractTreeTableModel
    {
        #region Delegates 

        /// <summary>
        /// Signature shared by AlarmAdded and AlarmChanged: the row node, its index under the
        /// sentinel, the column index and the new cell value.
        /// </summary>
        internal delegate void AlarmEventHandler(AlarmTreeTableNode node, int iRow, int iCol, object value);

        #endregion Delegates 

        #region Fields 

        private IAlarmGroupObjectModel _alarmGroupObjectModel;
        private IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener;
        private AlarmClassTreeTableViewRenderer _alarmClassTreeTableViewRenderer;
        /// <summary>
        /// Assigned only through the ImagePoolSearcher setter; DetermineIcon(IDisplayOptions)
        /// dereferences it whenever a bitmap ID is present, so it has to be set before such alarm
        /// class icons are resolved.
        /// </summary>
        private static IImagePoolSearcher s_imagePoolSearcher;
        /// <summary>
        /// Maps observation interface types to icon resource file names;
        /// DetermineIcon(IObservationType) uses the first key, in enumeration order, that the
        /// actual observation object is assignable to.
        /// </summary>
        private static Dictionary<System.Type, string> s_MapIObservationTypeToIconName;
        /// <summary>
        /// Counter kept next to the underlying model by the constructor, EnsureEmptyNode, DeleteRow
        /// and InsertRow; InsertRow bounds its index with it, while RowCount reads the sentinel's
        /// child count instead.
        /// </summary>
        private int _iRowCount;
        /// <summary>
        /// True whenever an alarm class array was supplied, even an empty one; it decides whether
        /// the alarm class column renders disabled and whether nodes try to resolve an alarm class.
        /// </summary>
        private bool _bExistAlarmClasses;
        private int _iProjectHandle;
        private Guid _gdAlarmGroupObject;
        /// <summary>
        /// -1 means nothing has been sorted yet, so the first sort on any column starts ascending.
        /// </summary>
        private int _iLastSortedColumn = -1;
        private bool _bLastSortedAscending;
        /// <summary>
        /// Created once in the constructor; SetAlarmClasses later replaces its combo box content.
        /// </summary>
        private AlarmClassComboBoxTreeTableViewEditor _alarmClassEditor;

        #endregion Fields 

        #region Static Constructor 

        static AlarmTreeTableModel()
        {
            s_MapIObservationTypeToIconName = new Dictionary<System.Type, string>();

            // Observation types
            s_MapIObservationTypeToIconName.Add(typeof(IDigitalObservation), "ObservationTypeDigitalSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IUpperLimitObservation), "ObservationTypeUpperLimitSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(ILowerLimitObservation), "ObservationTypeLowerLimitSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IOutOfAreaObservation), "ObservationTypeOutOfAreaSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IForbiddenAreaObservation), "ObservationTypeForbiddenAreaSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IChangeObservation), "ObservationTypeChangeSmall.ico");
            s_MapIObservationTypeToIconName.Add(typeof(IEventObservation), "ObservationTypeEventSmall.ico");

            // Mapping for problem observation type
            s_MapIObservationTypeToIconName.Add(typeof(UndefinedObservationType), "Problem.ico");
        }

        #endregion Static Constructor 

        #region Constructor 

        /// <summary>
        /// The nodes read cells by column index through AlarmColumn and the alarm column lookup, so
        /// the order of the AddColumn calls below decides what each column shows; alarms and
        /// alarmClasses may be null, possibleObservationTypes may not.
        /// </summary>
        internal AlarmTreeTableModel(IObservationType[] possibleObservationTypes, IAlarmClassObject[] alarmClasses, IAlarm[] alarms, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, int iProjectHandle, System.Guid applObjectGuid, System.Guid alarmGroupObjectGuid, IInputAssistantCategory[] deactivationInputAssistantCategories, IInputAssistantCategory[] deactivationIntelliSenseCategories, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] latchVarInputAssistantCategories, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] latchVarIntelliSenseCategories)
        {
            _iProjectHandle = iProjectHandle;
            _gdAlarmGroupObject = alarmGroupObjectGuid;
            _alarmGroupObjectModel = alarmGroupObjectModel;
            _alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;

            // ID column
            UnderlyingModel.AddColumn(Strings.AlarmTableID_Title, HorizontalAlignment.Left, new MinimumWidthDisablingLabelTreeTableViewRenderer(60, alarmGroupObjectModel), TextBoxTreeTableViewEditor.TextBox, true);

            // Observation type column
            List<IconComboBoxItem> comboBoxContent = new List<IconComboBoxItem>();
            for (int i = 0; i < possibleObservationTypes.Length; i++)
            {
                // Each possible observation type becomes a combo item carrying its name, its icon
                // and the type object itself as the selectable value.
                comboBoxContent.Add(new IconComboBoxItem(possibleObservationTypes[i].Name, DetermineIcon(possibleObservationTypes[i]), possibleObservationTypes[i]));
            }
            UnderlyingModel.AddColumn(Strings.AlarmTableObservationType_Title, HorizontalAlignment.Left, new ObservationTypeTreeTableViewRenderer(150), new ObservationTypeComboBoxTreeTableViewEditor(comboBoxContent), true);

            // Details column
            SingleLineIECTextEditorControlTreeTableViewEditor detailEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(iProjectHandle, applObjectGuid, latchVarInputAssistantCategories, latchVarIntelliSenseCategories, 180, new Common.IsRowActive(IsNotEmpty), alarmGroupObjectEditorModelListener, this);
            UnderlyingModel.AddColumn(Strings.AlarmTableDetails_Title, HorizontalAlignment.Left, new DetailTreeTableViewRenderer(180, false, Strings.AddNewAlarmHint_Text), detailEditor, true);

            // Deactivation column
            SingleLineIECTextEditorControlTreeTableViewEditor deactivationEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(iProjectHandle, applObjectGuid, deactivationInputAssistantCategories, deactivationIntelliSenseCategories, 175, new Common.IsRowActive(IsNotEmpty), alarmGroupObjectEditorModelListener, this);
            // The deactivation editor instance serves as both renderer and editor for its column.
            UnderlyingModel.AddColumn(Strings.AlarmTableDeactivation_Title, HorizontalAlignment.Left, deactivationEditor, deactivationEditor, true);

            // Alarm class column
            _bExistAlarmClasses = (alarmClasses != null);
            List<IconComboBoxItem> comboBoxContent2 = new List<IconComboBoxItem>();
            // The editor must exist before SetAlarmClasses runs because that method writes into
            // it; the renderer is still null here, so SetAlarmClasses skips its Disabled update
            // and the renderer gets the disabled state directly below.
            _alarmClassEditor = new AlarmClassComboBoxTreeTableViewEditor(comboBoxContent2);
            if (_bExistAlarmClasses)
            {
                SetAlarmClasses(alarmClasses);
            }
            _alarmClassTreeTableViewRenderer = new AlarmClassTreeTableViewRenderer(100, !_bExistAlarmClasses);
            UnderlyingModel.AddColumn(Strings.AlarmTableAlarmClass_Title, HorizontalAlignment.Left, _alarmClassTreeTableViewRenderer, _alarmClassEditor, true);

            // Message columns
            int iMessageColumnCount = alarmGroupObjectModel.CountMessages;
            // With exactly one message column the title gets an empty suffix; otherwise numbering
            // starts at 1, e.g. CountMessages 3 yields titles numbered 1, 2 and 3, and a count of
            // 0 still yields one column.
            string stTitle = string.Format(Strings.AlarmTableMessage_Title, (1 == iMessageColumnCount ? string.Empty : "1"));
            UnderlyingModel.AddColumn(stTitle, HorizontalAlignment.Left, new MessageTreeTableViewRenderer(100, alarmGroupObjectModel, false), new MessageTreeTableViewEditor(), true);
            if (1 < iMessageColumnCount)
            {
                for (int i = 2; i <= iMessageColumnCount; i++)
                {
                    stTitle = string.Format(Strings.AlarmTableMessage_Title, i);
                    // Every message column after the first gets a renderer created with true as
                    // its third argument, unlike the first.
                    UnderlyingModel.AddColumn(stTitle, HorizontalAlignment.Left, new MessageTreeTableViewRenderer(100, alarmGroupObjectModel, true), new MessageTreeTableViewEditor(), true);
                }
            }

            // Min pending time column
            UnderlyingModel.AddColumn(Strings.AlarmTableMinPendingTime_Title, HorizontalAlignment.Left, new TimeTreeTableViewRenderer(100), TextBoxTreeTableViewEditor.TextBox, true);

            // Latch variable columns
            SingleLineIECTextEditorControlTreeTableViewEditor variableEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(iProjectHandle, applObjectGuid, latchVarInputAssistantCategories, latchVarIntelliSenseCategories, 100, new Common.IsRowActive(IsNotEmpty), alarmGroupObjectEditorModelListener, this);
            // One latch variable editor instance renders and edits every latch column; two columns
            // are added regardless of CountLatchVariables, e.g. a count of 4 adds columns 3 and 4
            // in the loop below.
            UnderlyingModel.AddColumn(string.Format(Strings.AlarmTableLatchVar_Title, 1), HorizontalAlignment.Left, variableEditor, variableEditor, true);
            UnderlyingModel.AddColumn(string.Format(Strings.AlarmTableLatchVar_Title, 2), HorizontalAlignment.Left, variableEditor, variableEditor, true);

            int iCountLatchVariables = alarmGroupObjectModel.CountLatchVariables;
            if (2 < iCountLatchVariables)
            {
                for (int i = 3; i <= iCountLatchVariables; i++)
                {
                    UnderlyingModel.AddColumn(string.Format(Strings.AlarmTableLatchVar_Title, i), HorizontalAlignment.Left, variableEditor, variableEditor, true);
                }
            }

            // Higher priority alarm column
            UnderlyingModel.AddColumn(Strings.AlarmTableHigherPrioAlarm_Title, HorizontalAlignment.Left, new HigherPrioAlarmTreeTableViewRenderer(this, 150), new HigherPrioAlarmComboBoxTreeTableViewEditor(this), true);

            _iRowCount = 0;

            // Each alarm becomes one root row in the given order; a null or empty array leaves
            // only the blank row added next.
            if (alarms != null && 0 < alarms.Length)
            {
                for (int i = 0; i < alarms.Length; i++)
                {
                    AlarmTreeTableNode alarmNode = new AlarmTreeTableNode(alarms[i], this, _alarmGroupObjectEditorModelListener);
                    UnderlyingModel.AddRootNode(alarmNode);

                    _iRowCount++;
                }
            }

            // Appends the blank row used for entering a new alarm.
            EnsureEmptyNode();
        }

        /// <summary>
        /// Can replace the alarm class list after construction; passing null disables the alarm
        /// class renderer and makes nodes show the not-available adapter.
        /// </summary>
        internal void SetAlarmClasses(IAlarmClassObject[] alarmClasses)
        {
            _alarmClassEditor.SetAlarmClasses(alarmClasses);
            _bExistAlarmClasses = (alarmClasses != null);

            if (null != _alarmClassTreeTableViewRenderer)
            {
                _alarmClassTreeTableViewRenderer.Disabled = !_bExistAlarmClasses;
            }
        }

        /// <summary>
        /// Negative indices are ignored; sorting the same column twice flips the direction, a
        /// different column restarts ascending, e.g. columns 2, 2, 5 sort ascending, descending,
        /// ascending.
        /// </summary>
        internal void SortByColumn(int iColumnIndex)
        {
            if (0 <= iColumnIndex)
            {
                if (_iLastSortedColumn == iColumnIndex)
                {
                    // Toggle sort direction
                    _bLastSortedAscending = !_bLastSortedAscending;

                }
                else
                {
                    // Sort ascending
                    _bLastSortedAscending = true;
                }

                UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new AlarmColumnComparer(iColumnIndex, _bLastSortedAscending));

                _iLastSortedColumn = iColumnIndex;
            }
        }

        /// <summary>
        /// Reorders the root rows with an AlarmSortingRestorer built from the given array, e.g. one
        /// taken earlier from Nodes; the remembered sort column and direction stay unchanged.
        /// </summary>
        internal void RestoreOrder(AlarmTreeTableNode[] nodes)
        {
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new AlarmSortingRestorer(nodes));
        }

        #endregion Constructor 

        #region Properties 

        internal PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist.ITextListAdapter TextListAdapter
        {
            get
            {
                return _alarmGroupObjectModel.TextListAdapter;
            }
        }

        internal bool ExistAlarmClasses
        {
            get
            {
                return _bExistAlarmClasses;
            }
        }

        internal int ProjectHandle
        {
            get
            {
                return _iProjectHandle;
            }
        }

        internal Guid AlarmGroupObject
        {
            get
            {
                return _gdAlarmGroupObject;
            }
        }

        /// <summary>
        /// Counts the sentinel's children, the trailing blank row included.
        /// </summary>
        internal int RowCount
        {
            get
            {
                return UnderlyingModel.Sentinel.ChildCount;
            }
        }

        /// <summary>
        /// Returns a new array on each call; each root node is cast to AlarmTreeTableNode, so the
        /// array keeps the current row order.
        /// </summary>
        internal AlarmTreeTableNode[] Nodes
        {
            get
            {
                int iCount = UnderlyingModel.Sentinel.ChildCount;
                AlarmTreeTableNode[] nodes = new AlarmTreeTableNode[iCount];

                for (int i = 0; i < iCount; i++)
                {
                    nodes[i] = (AlarmTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);
                }

                return nodes;
            }
        }

        /// <summary>
        /// Returns null when no map key matches; calling GetType makes a null argument throw.
        /// </summary>
        internal static Icon DetermineIcon(IObservationType observationType)
        {
            Icon icon = null;
            string stIconName = null;

            foreach (System.Type type in s_MapIObservationTypeToIconName.Keys)
            {
                if (null != type && type.IsAssignableFrom(observationType.GetType()))
                {
                    stIconName = s_MapIObservationTypeToIconName[type];
                    break;
                }
            }

            if (null != stIconName)
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AlarmTreeTableModel), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources." + stIconName);
            }

            return icon;
        }

        /// <summary>
        /// The last dot-separated part of the bitmap ID names the image inside the found pool, e.g.
        /// an ID of the form A.B.C looks up C; null comes back when the ID is empty or the pool or
        /// image is missing.
        /// </summary>
        internal static Icon DetermineIcon(IDisplayOptions displayOptions)
        {
            Icon icon = null;
            if (!string.IsNullOrEmpty(displayOptions.BitmapID))
            {
                IImagePoolObject imagePoolObject = s_imagePoolSearcher.SearchForImagePool(displayOptions.BitmapID);
                if (null != imagePoolObject)
                {
                    string[] stBitmapIDParts = displayOptions.BitmapID.Split('.');
                    Image img = imagePoolObject.GetImageFromID(stBitmapIDParts[stBitmapIDParts.Length - 1]);
                    if (null != img)
                    {
                        icon = MakeIcon(img, 16);
                    }
                }
            }

            return icon;
        }

        /// <summary>
        /// Uses the display options for the NotPendingReturned state and falls back to the generic
        /// AlarmClassSmall icon when those give no icon.
        /// </summary>
        internal static Icon DetermineIcon(IAlarmClassObject alarmClass)
        {
            Icon icon = null;
            IDisplayOptions displayOptions = alarmClass.GetDisplayOptions(AlarmState.NotPendingReturned);
            if (null != displayOptions)
            {
                icon = DetermineIcon(displayOptions);
            }
            if (null == icon)
            {
                icon = Common.Utils.GetIcon("AlarmClassSmall");
            }

            return icon;
        }

        /// <summary>
        /// Scales the image into a square bitmap with bicubic interpolation, converts it to a
        /// native icon handle, keeps a clone and destroys the handle; null comes back when GetHicon
        /// yields a zero handle.
        /// </summary>
        private static Icon MakeIcon(Image img, int iSize)
        {
            Icon icon = null;
            using (Bitmap bmp = new Bitmap(iSize, iSize))
            {
                IntPtr runnerIconHandle;
                using (Graphics graph = Graphics.FromImage(bmp))
                {
                    int x, y, width, height;
                    x = y = 0;
                    width = height = iSize;
                    graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graph.DrawImage(img, x, y, width, height);
                    graph.Flush();
                }
                runnerIconHandle = bmp.GetHicon();

                if (IntPtr.Zero != runnerIconHandle)
                {
                    Icon runnerIcon = Icon.FromHandle(runnerIconHandle);
                    icon = (Icon)runnerIcon.Clone();
                    PELTELOR.ElreVia.PInvoke.User32.DestroyIcon(runnerIconHandle);

                    runnerIcon.Dispose();
                }
            }

            return icon;
        }

        internal static IImagePoolSearcher ImagePoolSearcher
        {
            set
            {
                s_imagePoolSearcher = value;
            }
        }
        #endregion Properties 

        #region State && Behaviour 

        /// <summary>
        /// Appends a blank row when there are no rows or the last row holds an alarm; if the last
        /// row is already blank nothing happens, so repeated calls add at most one blank row.
        /// </summary>
        internal void EnsureEmptyNode()
        {
            bool bEmptyNode = true;
            ITreeTableNode rootNode = Sentinel;
            int iCount = rootNode.ChildCount;

            if (0 < iCount)
            {
                bEmptyNode = !(rootNode.GetChild(iCount - 1) as AlarmTreeTableNode).IsEmpty;
            }

            if (bEmptyNode)
            {
                AlarmTreeTableNode alarmNode = new AlarmTreeTableNode(this, _alarmGroupObjectEditorModelListener);
                UnderlyingModel.AddRootNode(alarmNode);

                _iRowCount++;
            }
        }

        /// <summary>
        /// Removes the root row at the index without re-adding a trailing blank row.
        /// </summary>
        internal void DeleteRow(int iIndex)
        {
            UnderlyingModel.RemoveRootNode(iIndex);

            _iRowCount--;
        }

        /// <summary>
        /// An index inside 0 to count minus one inserts before that row, an index equal to the
        /// count appends, any other index is ignored, e.g. with 3 rows index 3 appends and index 4
        /// does nothing.
        /// </summary>
        internal void InsertRow(AlarmTreeTableNode node, int iIndex)
        {
            if (0 <= iIndex && iIndex < _iRowCount)
            {
                UnderlyingModel.InsertRootNode(iIndex, node);

                _iRowCount++;
            }
            else if (iIndex == _iRowCount)
            {
                UnderlyingModel.AddRootNode(node);

                _iRowCount++;
            }
        }

        internal void RaiseChanged(AlarmTreeTableNode node)
        {
            // Reports the change with the sentinel as parent and the node's position under it.
            base.RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }

        /// <summary>
        /// Handlers run before EnsureEmptyNode, so a new blank row is appended only if the last row
        /// holds an alarm once they return.
        /// </summary>
        internal void RaiseAlarmAdded(AlarmTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != AlarmAdded) { AlarmAdded(node, iRow, iCol, value); }
            EnsureEmptyNode();
        }

        internal void RaiseAlarmChanged(AlarmTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != AlarmChanged) { AlarmChanged(node, iRow, iCol, value); }
        }
        #endregion State && Behaviour 

        #region Events 

        internal event AlarmEventHandler AlarmAdded;
        internal event AlarmEventHandler AlarmChanged;

        #endregion Events 

        #region Methods 

        /// <summary>
        /// A row counts as active when its second cell, the observation type column, holds an
        /// IObservationType; nodes with one cell value or none are treated as active.
        /// </summary>
        private bool IsNotEmpty(TreeTableViewNode node)
        {
            bool bRet = true;
            if (1 < node.CellValues.Count)
            {
                bRet = node.CellValues[1] is IObservationType;
            }

            return bRet;
        }

        #endregion Methods 
    }
}
