/*
 * Shows the result of comparing two parameter lists side by side in two ObjectListViews. Init
 * stores the two DiffLists and the ordered span report, and initView builds one row sequence for
 * each side from the same spans. Each span becomes one row per parameter, except that compact view
 * collapses each unchanged span into a single summary row. Scrolling, selection and column widths
 * are mirrored between the lists, and three flags stop the echo events that mirroring sets off.
 * The navigation buttons and the create-list action work out row positions by walking the span
 * report, so they depend on rows having been built span by span in report order.
 */
using BrightIdeasSoftware;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Compare.Display;
using ALDARIO.Combivis.Base.ParameterList.Compare.Diff;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Controls;
using ALDARIO.Utilities.Diff.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static PELTELOR.ElreVia.Core.SystemInstances; using PELTELOR.ElreVia.Core;

namespace ALDARIO.Utilities.Diff.Display
{
    /// <summary>
    /// Init, or the constructor that takes data, must run before the lists have content; the
    /// parameterless constructor only builds the controls.
    /// </summary>
    public class ParameterDiffResultsDisplay : UserControl
    {        
        // Indicates, if the scrolling is in progress. 
        //This flag is required, because the controls influence to each other. It must be prevented, that the second 
        //list influence the first list while the firs list scroll's event handler is not processed. 
        private bool _synchScrollInProgress;

        // Indicates, if the selection is in progress. 
        //This flag is required, because the controls influence to each other. It must be prevented, that the second 
        //list influence the first list while the firs list selectin event handler is not processed. 
        private bool _snychSelectionInProgress;

        // Indicates if the sell with is in progress. 
        //This flag is required, because the controls influence to each other. It must be prevented, that the second 
        //list influence the first list while the firs list selectin event handler is not processed. 
        private bool _synchColWidthInProgress;

        private DiffList<DiffParameter> _sourceList;
        private DiffList<DiffParameter> _destinationList;
        /// <summary>
        /// Ordered spans of the diff. Row positions in both lists are worked out by walking this
        /// list in order, so it must match what createViewModel produced.
        /// </summary>
        private List<DiffResultSpan> _diffReport;
        private string _list1Name;
        private string _list2Name;
        /// <summary>
        /// When true, each unchanged span is shown as one summary row instead of one row per
        /// parameter. It changes only through the compact-view check box, which rebuilds both
        /// lists.
        /// </summary>
        private bool _compactView;
        private ParameterListDiffOptions _diffOptions;

        private ParameterDiffListView lvSource;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonPreviousDifference;
        private Button buttonNextDifference;
        private Label labelDifferences;
        private OLVColumn olvColumnSrcDevice;
        private OLVColumn olvColumnSrcAddress;
        private OLVColumn olvColumnSrcSubIndex;
        private OLVColumn olvColumnSrcSetCode;
        private OLVColumn olvColumnSrcRW;
        private OLVColumn olvColumnSrcName;
        private OLVColumn olvColumnSrcValue;
        private OLVColumn olvColumnSrcComment;
        private OLVColumn olvColumnSrcIdx;
        private CheckBox checkBoxCompactView;
        private TableLayoutPanel tableLayoutPanel1;
        private ParameterDiffListView lvDestination;
        private OLVColumn olvColumnDstIndex;
        private OLVColumn olvColumnDstDevice;
        private OLVColumn olvColumnDstAddress;
        private OLVColumn olvColumnDstSubIndex;
        private OLVColumn olvColumnDstSetCode;
        private OLVColumn olvColumnDstRW;
        private OLVColumn olvColumnDstName;
        private OLVColumn olvColumnDstValue;
        private OLVColumn olvColumnDstComment;
        private Label labelListName2;
        private Label labelListName1;
        private FlowLayoutPanel flowLayoutPanel2;
        private SplitButton splitButton1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem differingEntriesToolStripMenuItem;
        private ToolStripMenuItem allToolStripMenuItem;
        private ToolStripMenuItem noneToolStripMenuItem;
        private Button buttonCreateList;
        private IContainer components;
        private ToolTip toolTip1;

        #region Construction and initalization

        public ParameterDiffResultsDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the inputs and rebuilds the view. Because initView replaces the list contents
        /// with SetObjects, calling this again swaps in a new comparison.
        /// </summary>
        public void Init(DiffList<DiffParameter> source, DiffList<DiffParameter> destination, List<DiffResultSpan> diffReport, string listName1, string listName2, ParameterListDiffOptions diffOptions)
        {

            _destinationList = destination;
            _sourceList = source;
            _diffReport = diffReport;
            _list1Name = listName1;
            _list2Name = listName2;
            _diffOptions = diffOptions;
            initView();
        }

        /// <summary>
        /// Same as the parameterless constructor followed by Init.
        /// </summary>
        public ParameterDiffResultsDisplay(DiffList<DiffParameter> source, DiffList<DiffParameter> destination, List<DiffResultSpan> diffReport, string listName1, string listName2, ParameterListDiffOptions diffOptions)
            : this()
        {            
            Init(source, destination, diffReport, listName1, listName2, diffOptions);
        }

        private void initView()
        {
            labelListName1.Text = _list1Name;
            labelListName2.Text = _list2Name;
            // Both sides are built from the same spans in the same order, so row i in one list
            // belongs to row i in the other. Mirroring selection and scrolling by index relies on
            // this, and an Added span still yields rows on the source side, holding a null
            // parameter.
            lvSource.SetObjects(createViewModel(_sourceList, _destinationList, _diffReport, true));
            lvDestination.SetObjects(createViewModel(_sourceList,_destinationList, _diffReport, false));
            olvColumnSrcIdx.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            olvColumnSrcName.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            // Sums the lengths of all spans that are not Unchanged. For example, spans
            // Unchanged(5), Replaced(2), Added(3) give 2 + 3 = 5.
            int countOfAddedParameters = _diffReport.FindAll(drs => drs.Status != DiffResultSpanStatus.Unchanged).Aggregate(0, (cnt, drs) => cnt + drs.Length);
            labelDifferences.Text = String.Format("Number of differences: {0}", countOfAddedParameters);
            // Runs on every rebuild, so toggling compact view discards any checks the user set by
            // hand.
            selectDiffering();
        }

        #endregion // Construction and initalization

        #region View model

        /// <summary>
        /// A lazy iterator that SetObjects enumerates. For example, an unchanged span with
        /// SourceIndex 10 and Length 4 yields one summary row covering 10..13 on the source side in
        /// compact view; otherwise it yields four regular rows.
        /// </summary>
        private IEnumerable<object> createViewModel(DiffList<DiffParameter> diffListSource, DiffList<DiffParameter> diffListDest, List<DiffResultSpan> diffReport, bool forSourceList)
        {
            foreach (DiffResultSpan drs in diffReport)
            {
                if (_compactView && drs.Status == DiffResultSpanStatus.Unchanged)
                {                    
                    int idxStart = forSourceList ? drs.SourceIndex : drs.DestIndex;
                    int idxEnd = idxStart + drs.Length - 1;
                    yield return new DiffParaEntryViewModelNoChangeSpan(idxStart, idxEnd, drs);
                    continue;
                }
                
                for (int i = 0; i < drs.Length; i++)
                {
                    var paraSource = getSourceParameter(drs, i, diffListSource);
                    var paraDest = getDestParameter(drs, i, diffListDest);
                    var paraToShow = forSourceList ? paraSource : paraDest;
                    var idx = forSourceList ? diffListSource.Items.IndexOf(paraToShow) : diffListDest.Items.IndexOf(paraToShow);
                    // The differing columns come from both the source and the destination
                    // parameter, whichever side is shown, so both lists mark the same cells on
                    // matching rows.
                    yield return new DiffParaEntryViewModel(paraToShow, drs, idx, getDifferingColumns(paraSource, paraDest), forSourceList); 
                }
            }
        }

        /// <summary>
        /// A source parameter exists only for Replaced, Deleted and Unchanged spans, at SourceIndex
        /// + i. Added spans have nothing on the source side, so the row gets null.
        /// </summary>
        private DiffParameter getSourceParameter(DiffResultSpan drs, int i, DiffList<DiffParameter> source)
        {
            switch (drs.Status)
            {                
                case DiffResultSpanStatus.Replaced:     
                case DiffResultSpanStatus.Deleted:     
                case DiffResultSpanStatus.Unchanged:
                    return source.GetItemByIndex(drs.SourceIndex + i);
                case DiffResultSpanStatus.Added:                
                default:
                    return null;
            }
        }

        /// <summary>
        /// A destination parameter exists only for Added, Replaced and Unchanged spans, at
        /// DestIndex + i. Deleted spans yield null here.
        /// </summary>
        private DiffParameter getDestParameter(DiffResultSpan drs, int i, DiffList<DiffParameter> destination)
        {
            switch (drs.Status)
            {
                case DiffResultSpanStatus.Added:
                case DiffResultSpanStatus.Replaced:
                case DiffResultSpanStatus.Unchanged:
                    return destination.GetItemByIndex(drs.DestIndex + i);
                case DiffResultSpanStatus.Deleted:
                default:
                    return null;
            }
        }

        private Color getSourceColor(DiffResultSpan drs)
        {
            switch (drs.Status)
            {
                case DiffResultSpanStatus.Added:
                    return Color.LightGray;
                case DiffResultSpanStatus.Unchanged:
                    return Color.White;
                case DiffResultSpanStatus.Deleted:
                    return Color.LightCoral;
                case DiffResultSpanStatus.Replaced:
                    return Color.LightCoral;

            }
            return Color.White;
        }

        private Color getDestColor(DiffResultSpan drs)
        {
            switch (drs.Status)
            {
                case DiffResultSpanStatus.Added:
                    return Color.LightGreen;
                case DiffResultSpanStatus.Unchanged:
                    return Color.White;
                case DiffResultSpanStatus.Deleted:
                    return Color.LightGray;
                case DiffResultSpanStatus.Replaced:
                    return Color.LightGreen;              

            }

            return Color.White;
        }

        /// <summary>
        /// Returns an empty list when either side is missing, as on added or deleted rows. Indices
        /// are shifted by one, so comparable value 0 maps to column 1, just past the leading "#"
        /// column. The loop reads destValues by the source count, so both value lists are expected
        /// to have the same length.
        /// </summary>
        private List<int> getDifferingColumns(DiffParameter sourcePara, DiffParameter destinationPara)
        {
            if (sourcePara == null || destinationPara == null) return new List<int>();
            var sourceValues = sourcePara.GetComparableValues(true);
            var destValues = destinationPara.GetComparableValues(true);
            var colIndices = new List<int>();
            for (int i = 0; i < sourceValues.Count; i++)
            {
                if (!sourceValues[i].Equals(destValues[i])) colIndices.Add(i + 1);
            }
            return colIndices;
        }

        #endregion // View model

        #region Synchronizing ListViews

        /// <summary>
        /// The last mirrored top and bottom rows, kept so that EnsureVisible is called only when a
        /// bound actually moved.
        /// </summary>
        private int _lastScrollStartIndex = -1;
        private int _lastScrollEndIndex = -1;
        /// <summary>
        /// The top row comes from TopItem, and the bottom row is the item 6 px in and 10 px above
        /// the client bottom. If no item sits there, because the rows do not fill the view, the
        /// last row is used. The other list is scrolled to the end row first and then to the start
        /// row, so the top row wins when both cannot fit. The flag makes the Scroll events raised
        /// by lv2 return early.
        /// </summary>
        private void synchronizeListViewScrolling(ObjectListViewEx lv1, ObjectListViewEx lv2)
        {
            _synchScrollInProgress = true;
            var now = lv1.Items.IndexOf(lv1.TopItem);            
            var item = lv1.GetItemAt(lv1.ClientRectangle.X + 6, lv1.ClientRectangle.Bottom - 10);            
            var end = item == null ? lv1.Items.Count - 1 : Math.Min(lv1.Items.Count - 1, Math.Max(0, lv1.Items.IndexOf(item)));
            if (_lastScrollEndIndex != end)
            {
                lv2.EnsureVisible(end);                
                _lastScrollEndIndex = end;
            }
            if (_lastScrollStartIndex != now)
            {
                lv2.EnsureVisible(now);                
                _lastScrollStartIndex = now;
            }
            _synchScrollInProgress = false;
        }

        /// <summary>
        /// Copies widths by column position. This relies on both lists having the same columns in
        /// the same order, as InitializeComponent sets up with nine each.
        /// </summary>
        private void synchColumns(ObjectListViewEx lv1, ObjectListViewEx lv2)
        {
            for (int i = 0; i < lv1.AllColumns.Count; i++)
            {
                lv2.AllColumns[i].Width = lv1.AllColumns[i].Width;
            }
        }
        #endregion // Synchronizing ListViews

        #region Eventhandler for check boxes

        /// <summary>
        /// Only lvSource has check boxes, so the checks live on the source list alone.
        /// </summary>
        private void selectAll()
        {
            foreach (var item in lvSource.Items)
            {
                ((ListViewItem)item).Checked = true;
            }
        }

        private void selectNone()
        {
            foreach (var item in lvSource.Items)
            {
                ((ListViewItem)item).Checked = false;
            }
        }

        /// <summary>
        /// Checks Replaced and Deleted rows, the ones with a source parameter that differs. Added
        /// rows, unchanged rows and compact summary rows, which are not DiffParaEntryViewModel, are
        /// unchecked.
        /// </summary>
        private void selectDiffering()
        {
            for (int i = 0; i < lvSource.Items.Count; i++)
            {
                var modelEntry = lvSource.GetModelObject(i) as DiffParaEntryViewModel;
                if (modelEntry != null && (modelEntry.DiffResultSpan.Status == DiffResultSpanStatus.Replaced || modelEntry.DiffResultSpan.Status == DiffResultSpanStatus.Deleted)) lvSource.Items[i].Checked = true;
                else lvSource.Items[i].Checked = false;
            }
        }
        #endregion

        #region Event handlers for ListViews

        private void lvSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex on the other list raises its SelectedIndexChanged, which would
            // otherwise set this list back. The finally block clears the flag even if the
            // assignment throws.
            if (_snychSelectionInProgress) return;
            try
            {
                _snychSelectionInProgress = true;
                lvDestination.SelectedIndex = lvSource.SelectedIndex;
            }
            finally
            {
                _snychSelectionInProgress = false;
            }
        }

        private void lvDestination_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_snychSelectionInProgress) return;
            try
            {
                _snychSelectionInProgress = true;
                lvSource.SelectedIndex = lvDestination.SelectedIndex;
            }
            finally
            {
                _snychSelectionInProgress = false;
            }
        }

        private void lvDestination_Scroll(object sender, ScrollEventArgs e)
        {
            if (_synchScrollInProgress) return;
            synchronizeListViewScrolling(lvDestination, lvSource);
        }

        private void lvSource_Scroll(object sender, ScrollEventArgs e)
        {
            if (_synchScrollInProgress) return;
            synchronizeListViewScrolling(lvSource, lvDestination);
        }

        /// <summary>
        /// Shared by both lists. The sender decides the direction, and the other list becomes the
        /// target.
        /// </summary>
        private void lv_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (_synchColWidthInProgress) return;
            _synchColWidthInProgress = true;
            ObjectListViewEx synchSource = (ObjectListViewEx)sender;
            ObjectListViewEx synchDestination = (synchSource == lvSource) ? lvDestination : lvSource;
            synchColumns(synchSource, synchDestination);
            _synchColWidthInProgress = false;
        }

        /// <summary>
        /// idxListTo starts at the last row and drops by each span's row count after that span is
        /// checked, so it always holds the last row of the span being tested. For example, with
        /// spans Unchanged(3), Replaced(2), Unchanged(4) and row 8 selected, the first span tested
        /// leaves 4, and Replaced then selects row 4. With no selection the current index is 0, so
        /// nothing is found.
        /// </summary>
        private void buttonPreviousDifference_Click(object sender, EventArgs e)
        {
            var currentSelectedList = lvSource.SelectedIndices.Count > 0 ? lvSource.SelectedIndices[0] : 0;
            int idxListTo = lvSource.Items.Count - 1;
            foreach (DiffResultSpan drs in _diffReport.Reverse<DiffResultSpan>())
            {
                if (idxListTo < currentSelectedList && drs.Status != DiffResultSpanStatus.Unchanged)
                {
                    lvSource.SelectedItems.Clear();
                    lvSource.Items[idxListTo].Selected = true;
                    lvSource.Items[idxListTo].EnsureVisible();
                    // Called directly because the mirrored scroll is not triggered by the
                    // selection change. The destination selection follows through
                    // lvSource_SelectedIndexChanged.
                    synchronizeListViewScrolling(lvSource, lvDestination);
                    return;
                }
                // In compact view an unchanged span takes one row, matching its single summary
                // row.
                idxListTo -= _compactView && drs.Status == DiffResultSpanStatus.Unchanged ? 1 : drs.Length;
            }
        }

        /// <summary>
        /// The mirror of the previous-difference walk: idxListTo holds the first row of each span.
        /// With the same spans and row 0 selected, Replaced starts at 3, so row 3 is selected. A
        /// current index of -1 when nothing is selected lets the first changed span match even at
        /// row 0.
        /// </summary>
        private void buttonNextDifference_Click(object sender, EventArgs e)
        {
            var currentSelectedList = lvSource.SelectedIndices.Count > 0 ? lvSource.SelectedIndices[0] : -1;
            int idxListTo = 0;
            foreach (DiffResultSpan drs in _diffReport)
            {
                if (idxListTo > currentSelectedList && drs.Status != DiffResultSpanStatus.Unchanged)
                {
                    lvSource.SelectedItems.Clear();
                    lvSource.Items[idxListTo].Selected = true;
                    lvSource.Items[idxListTo].EnsureVisible();
                    synchronizeListViewScrolling(lvSource, lvDestination);
                    return;
                }
                idxListTo += _compactView && drs.Status == DiffResultSpanStatus.Unchanged ? 1 : drs.Length;
            }
        }

        
        /// <summary>
        /// Rebuilding re-runs the automatic checks, so the row structure and checks match the new
        /// mode.
        /// </summary>
        private void checkBoxCompactView_CheckedChanged(object sender, EventArgs e)
        {
            _compactView = checkBoxCompactView.Checked;
            initView();
        }

        private void differingEntriesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectDiffering();
        }

        private void allToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectAll();
        }

        private void noneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            selectNone();
        }
        #endregion

        #region Create list from selection
        /// <summary>
        /// Asks for a name, prefilled with a default from resources, and stops on any result other
        /// than OK. Any exception, including one from getSelectedParameters, is shown through the
        /// message service instead of being propagated.
        /// </summary>
        private void buttonCreateList_Click(object sender, EventArgs e)
        {
            try
            {
                var sNewListName = Combivis.Base.Properties.Resources.rsCompareParameterListsCompareResultDefaultName;
                var dlgResult = Combivis.Controls.Dialogs.TextInputBox.GetString(this, string.Empty, Combivis.Base.Properties.Resources.rsCompareParameterListsPleaseEnterNameForList, ref sNewListName); ;
                if (dlgResult != DialogResult.OK) return;
                // Materialized once because parasToAdd is used twice: as the entries, and filtered
                // to IDefaultParameterListEntry for the device config IDs.
                var parasToAdd = getSelectedParameters().ToList();
                ParameterListUtilities.AddNewParameterListToProject(SystemInstances.Engine.Projects.PrimaryProject.Handle, Guid.Empty, sNewListName, parasToAdd, parasToAdd.OfType<IDefaultParameterListEntry>().Select(entry => entry.ListParameter.XML_Parameter.Device.ConfigID), String.Empty, true);
            }
            catch (Exception exc) { SystemInstances.Engine.MessageService.Error(exc.Message); }
        }

        /// <summary>
        /// Walks the checked source rows. A regular row yields its parameter's entry, or nothing
        /// when it has no source parameter (Added rows). A summary row expands to every source
        /// parameter in its span's range. Any other model type throws.
        /// </summary>
        private IEnumerable<IParameterListEntry> getSelectedParameters()
        {
            foreach (object item in lvSource.CheckedObjectsEnumerable)
            {
                if (item is DiffParaEntryViewModel)
                {
                    if (((DiffParaEntryViewModel)item).DiffPara != null)
                        yield return ((DiffParaEntryViewModel)item).DiffPara.Entry;
                    continue;
                }
                if (item is DiffParaEntryViewModelNoChangeSpan)
                {
                    var noChange = (DiffParaEntryViewModelNoChangeSpan)item;
                    var drs = noChange.DiffResultSpan;
                    // The range uses SourceIndex and Length because summary rows on the source
                    // side were built from the source indices.
                    foreach (int idx in Enumerable.Range(drs.SourceIndex, drs.Length))
                    {
                        yield return _sourceList.Items[idx].Entry;
                    }
                    continue;
                }
                throw new ArgumentException("Invalid type of model object: " + item.GetType());
            }
        }

        #endregion

        #region Component layout

        /// <summary>
        /// Disposes the container that owns the context menu and the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires all controls. lvSource sits in the right column under labelListName1,
        /// and lvDestination in the left column under labelListName2. Only lvSource gets check
        /// boxes. Both lists get the same nine columns in the same order, bound through AspectName,
        /// which the column-width mirroring depends on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterDiffResultsDisplay));
            flowLayoutPanel1 = new FlowLayoutPanel();
            buttonPreviousDifference = new Button();
            buttonNextDifference = new Button();
            labelDifferences = new Label();
            checkBoxCompactView = new CheckBox();
            lvSource = new ParameterDiffListView();
            olvColumnSrcIdx = new OLVColumn();
            olvColumnSrcDevice = new OLVColumn();
            olvColumnSrcAddress = new OLVColumn();
            olvColumnSrcSubIndex = new OLVColumn();
            olvColumnSrcSetCode = new OLVColumn();
            olvColumnSrcRW = new OLVColumn();
            olvColumnSrcName = new OLVColumn();
            olvColumnSrcValue = new OLVColumn();
            olvColumnSrcComment = new OLVColumn();
            tableLayoutPanel1 = new TableLayoutPanel();
            lvDestination = new ParameterDiffListView();
            olvColumnDstIndex = new OLVColumn();
            olvColumnDstDevice = new OLVColumn();
            olvColumnDstAddress = new OLVColumn();
            olvColumnDstSubIndex = new OLVColumn();
            olvColumnDstSetCode = new OLVColumn();
            olvColumnDstRW = new OLVColumn();
            olvColumnDstName = new OLVColumn();
            olvColumnDstValue = new OLVColumn();
            olvColumnDstComment = new OLVColumn();
            labelListName2 = new Label();
            labelListName1 = new Label();
            flowLayoutPanel2 = new FlowLayoutPanel();
            splitButton1 = new SplitButton();
            buttonCreateList = new Button();
            contextMenuStrip1 = new ContextMenuStrip(components);
            allToolStripMenuItem = new ToolStripMenuItem();
            noneToolStripMenuItem = new ToolStripMenuItem();
            differingEntriesToolStripMenuItem = new ToolStripMenuItem();
            toolTip1 = new ToolTip(components);
            flowLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)lvSource).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)lvDestination).BeginInit();
            flowLayoutPanel2.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(buttonPreviousDifference);
            flowLayoutPanel1.Controls.Add(buttonNextDifference);
            flowLayoutPanel1.Controls.Add(labelDifferences);
            flowLayoutPanel1.Controls.Add(checkBoxCompactView);
            flowLayoutPanel1.Location = new Point(3, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(293, 28);
            flowLayoutPanel1.TabIndex = 4;
            // 
            // buttonPreviousDifference
            // 
            buttonPreviousDifference.Anchor = AnchorStyles.Left;
            buttonPreviousDifference.AutoSize = true;
            buttonPreviousDifference.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonPreviousDifference.Image = (Image)resources.GetObject("buttonPreviousDifference.Image");
            buttonPreviousDifference.Location = new Point(3, 3);
            buttonPreviousDifference.Name = "buttonPreviousDifference";
            buttonPreviousDifference.Size = new Size(22, 22);
            buttonPreviousDifference.TabIndex = 1;
            toolTip1.SetToolTip(buttonPreviousDifference, "Previous difference");
            buttonPreviousDifference.UseVisualStyleBackColor = true;
            buttonPreviousDifference.Click += new EventHandler(buttonPreviousDifference_Click);
            // 
            // buttonNextDifference
            // 
            buttonNextDifference.Anchor = AnchorStyles.Left;
            buttonNextDifference.AutoSize = true;
            buttonNextDifference.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonNextDifference.Image = (Image)resources.GetObject("buttonNextDifference.Image");
            buttonNextDifference.Location = new Point(31, 3);
            buttonNextDifference.Name = "buttonNextDifference";
            buttonNextDifference.Size = new Size(22, 22);
            buttonNextDifference.TabIndex = 0;
            toolTip1.SetToolTip(buttonNextDifference, "Next difference");
            buttonNextDifference.UseVisualStyleBackColor = true;
            buttonNextDifference.Click += new EventHandler(buttonNextDifference_Click);
            // 
            // labelDifferences
            // 
            labelDifferences.Anchor = AnchorStyles.Left;
            labelDifferences.AutoSize = true;
            labelDifferences.Location = new Point(59, 7);
            labelDifferences.Name = "labelDifferences";
            labelDifferences.Size = new Size(132, 13);
            labelDifferences.TabIndex = 2;
            labelDifferences.Text = "n differing entries detected";
            // 
            // checkBoxCompactView
            // 
            checkBoxCompactView.Anchor = AnchorStyles.Left;
            checkBoxCompactView.AutoSize = true;
            checkBoxCompactView.Location = new Point(197, 5);
            checkBoxCompactView.Name = "checkBoxCompactView";
            checkBoxCompactView.Size = new Size(93, 17);
            checkBoxCompactView.TabIndex = 3;
            checkBoxCompactView.Text = "Compact view";
            toolTip1.SetToolTip(checkBoxCompactView, "Collapsed the entries, that do not differ");
            checkBoxCompactView.UseVisualStyleBackColor = true;
            checkBoxCompactView.CheckedChanged += new EventHandler(checkBoxCompactView_CheckedChanged);
            // 
            // lvSource
            // 
            lvSource.AllColumns.Add(olvColumnSrcIdx);
            lvSource.AllColumns.Add(olvColumnSrcDevice);
            lvSource.AllColumns.Add(olvColumnSrcAddress);
            lvSource.AllColumns.Add(olvColumnSrcSubIndex);
            lvSource.AllColumns.Add(olvColumnSrcSetCode);
            lvSource.AllColumns.Add(olvColumnSrcRW);
            lvSource.AllColumns.Add(olvColumnSrcName);
            lvSource.AllColumns.Add(olvColumnSrcValue);
            lvSource.AllColumns.Add(olvColumnSrcComment);
            lvSource.CheckBoxes = true;
            lvSource.Columns.AddRange(new ColumnHeader[] { olvColumnSrcIdx, olvColumnSrcDevice, olvColumnSrcAddress, olvColumnSrcSubIndex, olvColumnSrcSetCode, olvColumnSrcRW, olvColumnSrcName, olvColumnSrcValue, olvColumnSrcComment });
            lvSource.Dock = DockStyle.Fill;
            lvSource.FullRowSelect = true;
            lvSource.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvSource.HideSelection = false;
            lvSource.Location = new Point(522, 51);
            lvSource.MultiSelect = false;
            lvSource.Name = "lvSource";
            lvSource.ShowGroups = false;
            lvSource.Size = new Size(513, 444);
            lvSource.TabIndex = 0;
            lvSource.UseCellFormatEvents = true;
            lvSource.UseCompatibleStateImageBehavior = false;
            lvSource.View = View.Details;
            lvSource.ScrolledVertical += new ScrollEventHandler(lvSource_Scroll);
            lvSource.ColumnWidthChanged += new ColumnWidthChangedEventHandler(lv_ColumnWidthChanged);
            lvSource.SelectedIndexChanged += new EventHandler(lvSource_SelectedIndexChanged);
            // 
            // olvColumnSrcIdx
            // 
            olvColumnSrcIdx.AspectName = "RowIndex";
            olvColumnSrcIdx.CellPadding = null;
            olvColumnSrcIdx.Text = "#";
            olvColumnSrcIdx.Width = 58;
            // 
            // olvColumnSrcDevice
            // 
            olvColumnSrcDevice.AspectName = "Device";
            olvColumnSrcDevice.CellPadding = null;
            olvColumnSrcDevice.Text = "Device";
            olvColumnSrcDevice.Width = 48;
            // 
            // olvColumnSrcAddress
            // 
            olvColumnSrcAddress.AspectName = "Address";
            olvColumnSrcAddress.CellPadding = null;
            olvColumnSrcAddress.Text = "Address";
            olvColumnSrcAddress.Width = 56;
            // 
            // olvColumnSrcSubIndex
            // 
            olvColumnSrcSubIndex.AspectName = "SubIndex";
            olvColumnSrcSubIndex.CellPadding = null;
            olvColumnSrcSubIndex.Text = "SubIndex";
            // 
            // olvColumnSrcSetCode
            // 
            olvColumnSrcSetCode.AspectName = "SetCode";
            olvColumnSrcSetCode.CellPadding = null;
            olvColumnSrcSetCode.Text = "Set";
            olvColumnSrcSetCode.Width = 33;
            // 
            // olvColumnSrcRW
            // 
            olvColumnSrcRW.AspectName = "ReadWriteFlags";
            olvColumnSrcRW.CellPadding = null;
            olvColumnSrcRW.Text = "R/W";
            olvColumnSrcRW.Width = 42;
            // 
            // olvColumnSrcName
            // 
            olvColumnSrcName.AspectName = "Name";
            olvColumnSrcName.CellPadding = null;
            olvColumnSrcName.Text = "Name";
            olvColumnSrcName.Width = 66;
            // 
            // olvColumnSrcValue
            // 
            olvColumnSrcValue.AspectName = "Value";
            olvColumnSrcValue.CellPadding = null;
            olvColumnSrcValue.Text = "Value";
            // 
            // olvColumnSrcComment
            // 
            olvColumnSrcComment.AspectName = "Comment";
            olvColumnSrcComment.CellPadding = null;
            olvColumnSrcComment.Text = "Comment";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(lvSource, 1, 2);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(lvDestination, 0, 2);
            tableLayoutPanel1.Controls.Add(labelListName2, 0, 1);
            tableLayoutPanel1.Controls.Add(labelListName1, 1, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel2, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(1038, 498);
            tableLayoutPanel1.TabIndex = 6;
            // 
            // lvDestination
            // 
            lvDestination.AllColumns.Add(olvColumnDstIndex);
            lvDestination.AllColumns.Add(olvColumnDstDevice);
            lvDestination.AllColumns.Add(olvColumnDstAddress);
            lvDestination.AllColumns.Add(olvColumnDstSubIndex);
            lvDestination.AllColumns.Add(olvColumnDstSetCode);
            lvDestination.AllColumns.Add(olvColumnDstRW);
            lvDestination.AllColumns.Add(olvColumnDstName);
            lvDestination.AllColumns.Add(olvColumnDstValue);
            lvDestination.AllColumns.Add(olvColumnDstComment);
            lvDestination.Columns.AddRange(new ColumnHeader[] { olvColumnDstIndex, olvColumnDstDevice, olvColumnDstAddress, olvColumnDstSubIndex, olvColumnDstSetCode, olvColumnDstRW, olvColumnDstName, olvColumnDstValue, olvColumnDstComment });
            lvDestination.Dock = DockStyle.Fill;
            lvDestination.FullRowSelect = true;
            lvDestination.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvDestination.HideSelection = false;
            lvDestination.Location = new Point(3, 51);
            lvDestination.MultiSelect = false;
            lvDestination.Name = "lvDestination";
            lvDestination.ShowGroups = false;
            lvDestination.Size = new Size(513, 444);
            lvDestination.TabIndex = 2;
            lvDestination.UseCellFormatEvents = true;
            lvDestination.UseCompatibleStateImageBehavior = false;
            lvDestination.View = View.Details;
            lvDestination.ScrolledVertical += new ScrollEventHandler(lvDestination_Scroll);
            lvDestination.ColumnWidthChanged += new ColumnWidthChangedEventHandler(lv_ColumnWidthChanged);
            lvDestination.SelectedIndexChanged += new EventHandler(lvDestination_SelectedIndexChanged);
            // 
            // olvColumnDstIndex
            // 
            olvColumnDstIndex.AspectName = "RowIndex";
            olvColumnDstIndex.CellPadding = null;
            olvColumnDstIndex.Text = "#";
            // 
            // olvColumnDstDevice
            // 
            olvColumnDstDevice.AspectName = "Device";
            olvColumnDstDevice.CellPadding = null;
            olvColumnDstDevice.Text = "Device";
            olvColumnDstDevice.Width = 48;
            // 
            // olvColumnDstAddress
            // 
            olvColumnDstAddress.AspectName = "Address";
            olvColumnDstAddress.CellPadding = null;
            olvColumnDstAddress.Text = "Address";
            olvColumnDstAddress.Width = 56;
            // 
            // olvColumnDstSubIndex
            // 
            olvColumnDstSubIndex.AspectName = "SubIndex";
            olvColumnDstSubIndex.CellPadding = null;
            olvColumnDstSubIndex.Text = "SubIndex";
            // 
            // olvColumnDstSetCode
            // 
            olvColumnDstSetCode.AspectName = "SetCode";
            olvColumnDstSetCode.CellPadding = null;
            olvColumnDstSetCode.Text = "Set";
            olvColumnDstSetCode.Width = 33;
            // 
            // olvColumnDstRW
            // 
            olvColumnDstRW.AspectName = "ReadWriteFlags";
            olvColumnDstRW.CellPadding = null;
            olvColumnDstRW.Text = "R/W";
            olvColumnDstRW.Width = 42;
            // 
            // olvColumnDstName
            // 
            olvColumnDstName.AspectName = "Name";
            olvColumnDstName.CellPadding = null;
            olvColumnDstName.Text = "Name";
            olvColumnDstName.Width = 66;
            // 
            // olvColumnDstValue
            // 
            olvColumnDstValue.AspectName = "Value";
            olvColumnDstValue.CellPadding = null;
            olvColumnDstValue.Text = "Value";
            // 
            // olvColumnDstComment
            // 
            olvColumnDstComment.AspectName = "Comment";
            olvColumnDstComment.CellPadding = null;
            olvColumnDstComment.Text = "Comment";
            // 
            // labelListName2
            // 
            labelListName2.AutoSize = true;
            labelListName2.Location = new Point(3, 35);
            labelListName2.Name = "labelListName2";
            labelListName2.Size = new Size(50, 13);
            labelListName2.TabIndex = 3;
            labelListName2.Text = "<NAME>";
            // 
            // labelListName1
            // 
            labelListName1.AutoSize = true;
            labelListName1.Location = new Point(522, 35);
            labelListName1.Name = "labelListName1";
            labelListName1.Size = new Size(50, 13);
            labelListName1.TabIndex = 1;
            labelListName1.Text = "<NAME>";
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel2.Controls.Add(splitButton1);
            flowLayoutPanel2.Controls.Add(buttonCreateList);
            flowLayoutPanel2.Location = new Point(522, 3);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new Size(149, 29);
            flowLayoutPanel2.TabIndex = 4;
            // 
            // splitButton1
            // 
            splitButton1.Anchor = AnchorStyles.Left;
            splitButton1.AutoSize = true;
            splitButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            splitButton1.ContextMenuStrip = contextMenuStrip1;
            splitButton1.Location = new Point(3, 3);
            splitButton1.Name = "splitButton1";
            splitButton1.OpenOnClick = true;
            splitButton1.Size = new Size(74, 23);
            splitButton1.SplitMenuStrip = contextMenuStrip1;
            splitButton1.TabIndex = 0;
            splitButton1.Text = "Select...";
            splitButton1.UseVisualStyleBackColor = true;
            // 
            // buttonCreateList
            // 
            buttonCreateList.Anchor = AnchorStyles.Left;
            buttonCreateList.AutoSize = true;
            buttonCreateList.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonCreateList.Location = new Point(83, 3);
            buttonCreateList.Name = "buttonCreateList";
            buttonCreateList.Size = new Size(63, 23);
            buttonCreateList.TabIndex = 1;
            buttonCreateList.Text = "Create list";
            buttonCreateList.UseVisualStyleBackColor = true;
            buttonCreateList.Click += new EventHandler(buttonCreateList_Click);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { differingEntriesToolStripMenuItem, allToolStripMenuItem, noneToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(159, 70);
            // 
            // allToolStripMenuItem
            // 
            allToolStripMenuItem.Name = "allToolStripMenuItem";
            allToolStripMenuItem.Size = new Size(158, 22);
            allToolStripMenuItem.Text = "All";
            allToolStripMenuItem.Click += new EventHandler(allToolStripMenuItem_Click);
            // 
            // noneToolStripMenuItem
            // 
            noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            noneToolStripMenuItem.Size = new Size(158, 22);
            noneToolStripMenuItem.Text = "None";
            noneToolStripMenuItem.Click += new EventHandler(noneToolStripMenuItem_Click);
            // 
            // differingEntriesToolStripMenuItem
            // 
            differingEntriesToolStripMenuItem.Name = "differingEntriesToolStripMenuItem";
            differingEntriesToolStripMenuItem.Size = new Size(158, 22);
            differingEntriesToolStripMenuItem.Text = "Differing entries";
            differingEntriesToolStripMenuItem.Click += new EventHandler(differingEntriesToolStripMenuItem_Click);
            // 
            // ParameterDiffResultsDisplay
            // 
            Controls.Add(tableLayoutPanel1);
            Name = "ParameterDiffResultsDisplay";
            Size = new Size(1038, 498);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ((ISupportInitialize)lvSource).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)lvDestination).EndInit();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
