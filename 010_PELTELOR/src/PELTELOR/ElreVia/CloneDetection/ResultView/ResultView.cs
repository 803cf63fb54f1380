/*
 * A dockable WinForms view for clone scan results. It has a Summary tab with a headerless
 * two-column table, a Results tab with the clone table, a slider for subnodes per clone and a
 * filter box, and two side-by-side snippet editors for comparing clones. User actions are passed
 * to an IResultViewListener, a ResultController that the constructor builds around this view. The
 * controller sends state back through SetTableModel, the Show methods and SetEnabled. The
 * _bFromController flag stops events caused by the controller's own updates from being sent back
 * to it. Result columns take fixed percentages of the usable table width and are recalculated
 * whenever that width changes.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CloneDetection.ResultView.TableModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    // PRQA S 1601 ++
    [TypeGuid("{2FFFEF04-1F5A-4335-9F0F-84E588D4399A}")]
    [AssociatedOnlineHelpTopic("elrevia_static_analysis.chm::/_san_cmd_find_clones.htm")]
    // PRQA S 1601 --

    public class ResultView : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.Views.IView, IResultModelListener
    {
        #region fields

        /// <summary>
        /// Receives every user action from this view; assigned once in the constructor.
        /// </summary>
        private IResultViewListener _resultViewListener;

        /// <summary>
        /// is assigned to true while the controller updates the mass or the filter, so that the
        /// resulting change events are not passed back to the controller.
        /// </summary>
        private bool _bFromController = false;

        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvResult;
        private System.Windows.Forms.Panel _panelToHideMenuStrip;
        private System.Windows.Forms.Label _lblSubnodesPerClone;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Label _lblMaxValue;
        private System.Windows.Forms.Label _lblMinValue;
        private System.Windows.Forms.TrackBar _tbSubnodesPerClone;
        private System.Windows.Forms.Button _btShowSelectedClones;
        private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _tbFilter;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tpSummary;
        private System.Windows.Forms.TabPage _tpResults;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSummary;
        private System.Windows.Forms.Label _lblHint;
        private System.Windows.Forms.Label _iconLabel;
        private System.Windows.Forms.SplitContainer _verticalSplitContainer;
        private System.Windows.Forms.SplitContainer _horizontalSplitContainer;
        private STSnippetControlProvider _leftEditor;
        private System.Windows.Forms.Label _lblTitleLeft;
        private System.Windows.Forms.Label _lblTitleRight;
        private STSnippetControlProvider _rightEditor;

        /// <summary>
        /// Usable width at the last column layout; starting at int.MinValue makes the first size
        /// change always lay out the columns.
        /// </summary>
        private int _iLastAvailableWidth = int.MinValue;

        /// <summary>
        /// One brush shared by all ResultView instances.
        /// </summary>
        internal readonly static Brush s_DifferenceBrush = new SolidBrush(Color.LightSalmon);

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultView()
        {
            // Must run first, because the lines below subscribe to and read the controls it
            // creates.
            InitializeComponent();

            // The controller keeps this view so it can push tables and values back into it.
            _resultViewListener = new ResultController(this);

            _ttvResult.SelectionChanged += new EventHandler(this._ttvResult_SelectionChanged);
            _ttvResult.DoubleClick += new EventHandler(this._ttvResult_DoubleClick);
            _ttvResult.SizeChanged += new EventHandler(_ttvResult_SizeChanged);

            // Each editor starts at its panel's current client size, and its control is placed in
            // the left or right half of the horizontal split.
            _leftEditor = new STSnippetControlProvider(_horizontalSplitContainer.Panel1.ClientSize);
            _rightEditor = new STSnippetControlProvider(_horizontalSplitContainer.Panel2.ClientSize);
            _horizontalSplitContainer.Panel1.Controls.Add(_leftEditor.TextEditorControl);
            _horizontalSplitContainer.Panel2.Controls.Add(_rightEditor.TextEditorControl);

            ImageList imgList = new ImageList();
            imgList.Images.Add(Utils.GetIcon(Utils.ICON_INFO));
            imgList.Images.Add(Utils.GetIcon(Utils.ICON_RESULTS));
            _tabControl.ImageList = imgList;
            // Image indexes follow the order in which the images were added: the info icon is 0
            // and the results icon is 1.
            _tpSummary.ImageIndex = 0;
            _tpResults.ImageIndex = 1;

            // Unsubscribed in Dispose so the engine's event does not keep a closed view alive.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(Projects_PrimaryProjectSwitched);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Removing with a new delegate instance works because delegates compare equal when
            // they have the same target and method.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(Projects_PrimaryProjectSwitched);
        }

        internal void ShowCloneScanResult(CloneScanResult cloneScanResult)
        {
            // Passes the result straight to the controller, which builds the table models and
            // calls back into SetTableModel.
            _resultViewListener.ShowCloneScanResult(cloneScanResult);
        }

        #region properties

        private int AvailableTableWith
        {
            // Gives -1 before the table exists; otherwise it subtracts a scrollbar's width so the
            // columns fit even when a scrollbar is shown. For example, a width of 520 with a
            // 17-pixel scrollbar gives 503.
            get { return _ttvResult == null ? -1 : (_ttvResult.Width - SystemInformation.VerticalScrollBarWidth); }
        }

        #endregion

        #region methods

        private void SetDefaultColumnWidths()
        {
            int nAvailableWidth = AvailableTableWith;
            // One percentage per column that ResultTableModel adds (description, subnodes, object,
            // position). They sum to 100, and the loop relies on the table having no more than
            // these four columns.
            float[] fWidthPercentsOfAvailableWidth = new float[] { 27, 9, 48, 16 };
            for (int nCount = 0; nCount < _ttvResult.Columns.Count; ++nCount )
            {
                // For example, 503 usable pixels gives 5.03 per percent, so the widths are 135,
                // 45, 241 and 80. Truncation leaves a couple of pixels unused.
                _ttvResult.Columns[nCount].Width = (int)((nAvailableWidth / 100.0) * fWidthPercentsOfAvailableWidth[nCount]);
            }
            // Stored so that _ttvResult_SizeChanged can skip the layout when the usable width has
            // not changed.
            _iLastAvailableWidth = nAvailableWidth;
        }

        #endregion

        #region methods required by designer

        private void ShowSelectedClone(STSnippetControlProvider editor, ITextDocument textDoc, IEnumerable<SourcePositionDescription> positionsToMark)
        {
            // The document is loaded first, so that SelectAndMark selects and marks positions in
            // the new text.
            editor.SetSTSnippet(textDoc);
            editor.SelectAndMark(positionsToMark);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultView));
            this._ttvResult = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._panelToHideMenuStrip = new System.Windows.Forms.Panel();
            this._lblHint = new System.Windows.Forms.Label();
            this._iconLabel = new System.Windows.Forms.Label();
            this._btShowSelectedClones = new System.Windows.Forms.Button();
            this._tbFilter = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._lblMaxValue = new System.Windows.Forms.Label();
            this._lblMinValue = new System.Windows.Forms.Label();
            this._tbSubnodesPerClone = new System.Windows.Forms.TrackBar();
            this._lblSubnodesPerClone = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tpSummary = new System.Windows.Forms.TabPage();
            this._ttvSummary = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tpResults = new System.Windows.Forms.TabPage();
            this._verticalSplitContainer = new System.Windows.Forms.SplitContainer();
            this._horizontalSplitContainer = new System.Windows.Forms.SplitContainer();
            this._lblTitleLeft = new System.Windows.Forms.Label();
            this._lblTitleRight = new System.Windows.Forms.Label();
            this._panelToHideMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tbSubnodesPerClone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tabControl.SuspendLayout();
            this._tpSummary.SuspendLayout();
            this._tpResults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._verticalSplitContainer)).BeginInit();
            this._verticalSplitContainer.Panel1.SuspendLayout();
            this._verticalSplitContainer.Panel2.SuspendLayout();
            this._verticalSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._horizontalSplitContainer)).BeginInit();
            this._horizontalSplitContainer.Panel1.SuspendLayout();
            this._horizontalSplitContainer.Panel2.SuspendLayout();
            this._horizontalSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvResult
            // 
            this._ttvResult.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvResult, "_ttvResult");
            this._ttvResult.AutoRestoreSelection = false;
            this._ttvResult.BackColor = System.Drawing.SystemColors.Window;
            this._ttvResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvResult.DoNotShrinkColumnsAutomatically = false;
            this._ttvResult.ForceFocusOnClick = true;
            this._ttvResult.GridLines = true;
            this._ttvResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvResult.ImmediateEdit = true;
            this._ttvResult.Indent = 30;
            this._ttvResult.KeepColumnWidthsAdjusted = true;
            this._ttvResult.Model = null;
            this._ttvResult.MultiSelect = true;
            this._ttvResult.Name = "_ttvResult";
            this._ttvResult.NoSearchStrings = false;
            this._ttvResult.OnlyWhenFocused = false;
            this._ttvResult.OpenEditOnDblClk = true;
            this._ttvResult.ReadOnly = false;
            this._ttvResult.Scrollable = true;
            this._ttvResult.ShowLines = true;
            this._ttvResult.ShowPlusMinus = true;
            this._ttvResult.ShowRootLines = true;
            this._ttvResult.SmallImageList = null;
            this._ttvResult.ToggleOnDblClk = false;
            // 
            // _panelToHideMenuStrip
            // 
            resources.ApplyResources(this._panelToHideMenuStrip, "_panelToHideMenuStrip");
            this._panelToHideMenuStrip.Controls.Add(this._lblHint);
            this._panelToHideMenuStrip.Controls.Add(this._iconLabel);
            this._panelToHideMenuStrip.Controls.Add(this._btShowSelectedClones);
            this._panelToHideMenuStrip.Controls.Add(this._tbFilter);
            this._panelToHideMenuStrip.Controls.Add(this._lblMaxValue);
            this._panelToHideMenuStrip.Controls.Add(this._lblMinValue);
            this._panelToHideMenuStrip.Controls.Add(this._tbSubnodesPerClone);
            this._panelToHideMenuStrip.Controls.Add(this._lblSubnodesPerClone);
            this._panelToHideMenuStrip.Name = "_panelToHideMenuStrip";
            // 
            // _lblHint
            // 
            resources.ApplyResources(this._lblHint, "_lblHint");
            this._lblHint.Name = "_lblHint";
            // 
            // _iconLabel
            // 
            resources.ApplyResources(this._iconLabel, "_iconLabel");
            this._iconLabel.Name = "_iconLabel";
            // 
            // _btShowSelectedClones
            // 
            resources.ApplyResources(this._btShowSelectedClones, "_btShowSelectedClones");
            this._btShowSelectedClones.Name = "_btShowSelectedClones";
            this._btShowSelectedClones.UseVisualStyleBackColor = true;
            this._btShowSelectedClones.Click += new System.EventHandler(this._btShowSelectedClones_Click);
            // 
            // _tbFilter
            // 
            this._tbFilter.CueText = "Filter on Object";
            resources.ApplyResources(this._tbFilter, "_tbFilter");
            this._tbFilter.Name = "_tbFilter";
            this._tbFilter.ShowEvenIfFocused = true;
            this._tbFilter.TextChanged += new System.EventHandler(this._tbFilter_TextChanged);
            // 
            // _lblMaxValue
            // 
            resources.ApplyResources(this._lblMaxValue, "_lblMaxValue");
            this._lblMaxValue.Name = "_lblMaxValue";
            // 
            // _lblMinValue
            // 
            resources.ApplyResources(this._lblMinValue, "_lblMinValue");
            this._lblMinValue.Name = "_lblMinValue";
            // 
            // _tbSubnodesPerClone
            // 
            resources.ApplyResources(this._tbSubnodesPerClone, "_tbSubnodesPerClone");
            this._tbSubnodesPerClone.Name = "_tbSubnodesPerClone";
            this._tbSubnodesPerClone.TickFrequency = 10;
            this._tbSubnodesPerClone.Scroll += new System.EventHandler(this._tbSubnodesPerClone_Scroll);
            // 
            // _lblSubnodesPerClone
            // 
            resources.ApplyResources(this._lblSubnodesPerClone, "_lblSubnodesPerClone");
            this._lblSubnodesPerClone.Name = "_lblSubnodesPerClone";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this._tpSummary);
            this._tabControl.Controls.Add(this._tpResults);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 1;
            // 
            // _tpSummary
            // 
            this._tpSummary.Controls.Add(this._ttvSummary);
            resources.ApplyResources(this._tpSummary, "_tpSummary");
            this._tpSummary.Name = "_tpSummary";
            this._tpSummary.UseVisualStyleBackColor = true;
            // 
            // _ttvSummary
            // 
            this._ttvSummary.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvSummary, "_ttvSummary");
            this._ttvSummary.AutoRestoreSelection = false;
            this._ttvSummary.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSummary.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvSummary.DoNotShrinkColumnsAutomatically = false;
            this._ttvSummary.ForceFocusOnClick = true;
            this._ttvSummary.GridLines = true;
            this._ttvSummary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvSummary.ImmediateEdit = true;
            this._ttvSummary.Indent = 30;
            this._ttvSummary.KeepColumnWidthsAdjusted = true;
            this._ttvSummary.Model = null;
            this._ttvSummary.MultiSelect = false;
            this._ttvSummary.Name = "_ttvSummary";
            this._ttvSummary.NoSearchStrings = false;
            this._ttvSummary.OnlyWhenFocused = false;
            this._ttvSummary.OpenEditOnDblClk = true;
            this._ttvSummary.ReadOnly = false;
            this._ttvSummary.Scrollable = true;
            this._ttvSummary.ShowLines = false;
            this._ttvSummary.ShowPlusMinus = false;
            this._ttvSummary.ShowRootLines = false;
            this._ttvSummary.SmallImageList = null;
            this._ttvSummary.ToggleOnDblClk = false;
            // 
            // _tpResults
            // 
            this._tpResults.Controls.Add(this._panelToHideMenuStrip);
            this._tpResults.Controls.Add(this._ttvResult);
            resources.ApplyResources(this._tpResults, "_tpResults");
            this._tpResults.Name = "_tpResults";
            this._tpResults.UseVisualStyleBackColor = true;
            // 
            // _verticalSplitContainer
            // 
            resources.ApplyResources(this._verticalSplitContainer, "_verticalSplitContainer");
            this._verticalSplitContainer.Name = "_verticalSplitContainer";
            // 
            // _verticalSplitContainer.Panel1
            // 
            this._verticalSplitContainer.Panel1.Controls.Add(this._horizontalSplitContainer);
            // 
            // _verticalSplitContainer.Panel2
            // 
            this._verticalSplitContainer.Panel2.Controls.Add(this._tabControl);
            // 
            // _horizontalSplitContainer
            // 
            resources.ApplyResources(this._horizontalSplitContainer, "_horizontalSplitContainer");
            this._horizontalSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._horizontalSplitContainer.Name = "_horizontalSplitContainer";
            // 
            // _horizontalSplitContainer.Panel1
            // 
            this._horizontalSplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this._horizontalSplitContainer.Panel1.Controls.Add(this._lblTitleLeft);
            // 
            // _horizontalSplitContainer.Panel2
            // 
            this._horizontalSplitContainer.Panel2.Controls.Add(this._lblTitleRight);
            // 
            // _lblTitleLeft
            // 
            resources.ApplyResources(this._lblTitleLeft, "_lblTitleLeft");
            this._lblTitleLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._lblTitleLeft.Name = "_lblTitleLeft";
            // 
            // _lblTitleRight
            // 
            resources.ApplyResources(this._lblTitleRight, "_lblTitleRight");
            this._lblTitleRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._lblTitleRight.Name = "_lblTitleRight";
            // 
            // ResultView
            // 
            this.Controls.Add(this._verticalSplitContainer);
            resources.ApplyResources(this,"$this");

            this.Name = "ResultView";
            this._panelToHideMenuStrip.ResumeLayout(false);
            this._panelToHideMenuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tbSubnodesPerClone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._tabControl.ResumeLayout(false);
            this._tpSummary.ResumeLayout(false);
            this._tpResults.ResumeLayout(false);
            this._verticalSplitContainer.Panel1.ResumeLayout(false);
            this._verticalSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._verticalSplitContainer)).EndInit();
            this._verticalSplitContainer.ResumeLayout(false);
            this._horizontalSplitContainer.Panel1.ResumeLayout(false);
            this._horizontalSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._horizontalSplitContainer)).EndInit();
            this._horizontalSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region IView Members

        public Icon LargeIcon
        {
            // The same clone icon serves as both the large and the small icon.
            get { return SmallIcon; }
        }

        public string Caption
        {
            get
            {
                return Resources.ResultView_Caption;
            }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public Icon SmallIcon
        {
            get
            {
                // Fetched from Utils on each access rather than cached.
                return Utils.GetIcon(Utils.ICON_CLONE);
            }
        }

        public Control Control
        {
            get { return this; }
        }

        // PRQA S 2511 ++
        public Control[] Panes
        {
            // The view supplies no extra panes.
            get { return null; }
        }
        // PRQA S 2511 --

        public virtual DockingPosition DefaultDockingPosition
        {
            // Opens docked on the right unless the user moves it; the next property allows
            // floating and every dock side, including center.
            get { return DockingPosition.Right; }
        }

        public virtual DockingPosition PossibleDockingPositions
        {
            get { return // PRQA S 3000
                DockingPosition.Float |
                DockingPosition.Right |
                DockingPosition.Left |
                DockingPosition.Bottom |
                DockingPosition.Top |
                DockingPosition.Center;
            } // PRQA S 2006
        }

        public virtual /* PRQA S 2809 */ bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            // No standard command is handled, so ExecuteStandardCommand below is never needed and
            // does nothing.
            return false;
        }

        public virtual /* PRQA S 2809 */ void ExecuteStandardCommand(System.Guid commandGuid)
        {
        }

        public void SetTableModel(SummaryTableModel tableModel)
        {
            // The summary table has no column layout step, because its header is hidden and its
            // widths are left to the control.
            this._ttvSummary.Model = tableModel;
        }

        public void SetTableModel(ResultTableModel tableModel)
        {
            // The model is assigned before SetDefaultColumnWidths, which loops over the columns
            // this model provides; ExpandAll then opens every clone group.
            this._ttvResult.Model = tableModel;
            SetDefaultColumnWidths();
            _ttvResult.ExpandAll();
        }

        public void ShowMinimumMass(int? iMass)
        {
            try
            {
                // With no value, the label is cleared and the slider minimum drops to 0. Otherwise
                // both show the given mass.
                if (!iMass.HasValue)
                {
                    this._lblMinValue.Text = string.Empty;
                    this._tbSubnodesPerClone.Minimum = 0;
                    return;
                }
                else
                {
                    this._lblMinValue.Text = iMass.Value.ToString();
                    this._tbSubnodesPerClone.Minimum = iMass.Value;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowMaximumMass(int? iMass)
        {
            try
            {
                // Same handling as ShowMinimumMass, applied to the slider's upper bound and its
                // label.
                if (!iMass.HasValue)
                {
                    this._lblMaxValue.Text = string.Empty;
                    this._tbSubnodesPerClone.Maximum = 0;
                    return;
                }
                else
                {
                    this._lblMaxValue.Text = iMass.Value.ToString();
                    this._tbSubnodesPerClone.Maximum = iMass.Value;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowMass(int iMass)
        {
            // The flag is raised only around the assignment, so a Scroll raised meanwhile is not
            // sent back as MassChanged. The finally block clears it even if TrackBar rejects a
            // value outside Minimum..Maximum with an exception.
            _bFromController = true;
            try
            {
                this._tbSubnodesPerClone.Value = iMass;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowFilter(string stFilter)
        {
            this._bFromController = true;
            try
            {
                // Setting Text raises TextChanged at once, and the raised flag keeps
                // _tbFilter_TextChanged from sending the controller's own filter back to it.
                this._tbFilter.Text = stFilter;
            }
            finally
            {
                this._bFromController = false;
            }
        }

        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            // Mass switches both the slider and its label, Filter the text box, and CompareClones
            // the compare button; any other position is ignored.
            switch (eEditorPosition)
            {
                case EEditorPosition.Mass:
                    this._tbSubnodesPerClone.Enabled = bEnable;
                    this._lblSubnodesPerClone.Enabled = bEnable;
                    break;
                case EEditorPosition.Filter:
                    this._tbFilter.Enabled = bEnable;
                    break;
                case EEditorPosition.CompareClones:
                    this._btShowSelectedClones.Enabled = bEnable;
                    break;
            }
        }

        public void ShowSelectedClone(EEditorPosition eWhichClone, string stCloneContainingPOU)
        {
            // Sets the title shown above the left or right comparison editor; other positions are
            // ignored.
            switch (eWhichClone)
            {
                case EEditorPosition.ComparisonLeft:
                    _lblTitleLeft.Text = stCloneContainingPOU;
                    break;
                case EEditorPosition.ComparisonRight:
                    _lblTitleRight.Text = stCloneContainingPOU;
                    break;
            }
        }

        public void ShowSelectedClone(EEditorPosition eWhichClone, ITextDocument textDoc, IEnumerable<SourcePositionDescription> positionsToMark)
        {
            // Sends the document and its marks to the editor on the matching side; other positions
            // are ignored.
            switch (eWhichClone)
            {
                case EEditorPosition.ComparisonLeft:
                    ShowSelectedClone(_leftEditor, textDoc, positionsToMark);
                    break;
                case EEditorPosition.ComparisonRight:
                    ShowSelectedClone(_rightEditor, textDoc, positionsToMark);
                    break;
            }
        }

        #endregion

        #region event methods

        void Projects_PrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            // Any switch of the primary project is reported as an unload, whatever the old and new
            // projects are.
            _resultViewListener.ProjectUnloaded();
        }

        private void _ttvResult_SelectionChanged(object sender, EventArgs e)
        {
            // Stays null when nothing is selected, so the controller gets null rather than an
            // empty array.
            ResultNode[] arrGinasSelectedNodes = null;
            int nSelectedNodes = _ttvResult.SelectedNodes.Count;
            if (0 < nSelectedNodes)
            {
                arrGinasSelectedNodes = new ResultNode[nSelectedNodes];
                for (int nCount = 0; nCount < nSelectedNodes; nCount++)
                {
                    TreeTableViewNode selectedNode = _ttvResult.SelectedNodes[nCount];
                    // The as cast leaves a null entry for any model node that is not a ResultNode.
                    arrGinasSelectedNodes[nCount] = _ttvResult.GetModelNode(selectedNode) as ResultNode; // PRQA S 3000
                }
            }
            _resultViewListener.ResultNodesSelected(arrGinasSelectedNodes);
        }

        private void _ttvResult_DoubleClick(object sender, EventArgs e)
        {
            // A double click shows the selected clone through the controller, not through in-place
            // editing.
            _resultViewListener.ShowSelectedClone();
        }

        private void _ttvResult_SizeChanged(object sender, EventArgs e)
        {
            // Only a change in usable width resets the columns, so a height-only resize keeps
            // widths the user has dragged.
            if (_iLastAvailableWidth != AvailableTableWith)
            {
                SetDefaultColumnWidths();
            }
        }

        private void _tbSubnodesPerClone_Scroll(object sender, EventArgs e)
        {
            // Only user scrolling reaches the controller; updates made through ShowMass are held
            // back by the flag.
            if (!this._bFromController)
            {
                _resultViewListener.MassChanged(this._tbSubnodesPerClone.Value);
            }
        }

        private void _tbFilter_TextChanged(object sender, EventArgs e)
        {
            // Same guard as the slider: filter text set through ShowFilter is not reported back.
            if (!this._bFromController)
            {
                _resultViewListener.FilterChanged(this._tbFilter.Text);
            }
        }

        private void _btShowSelectedClones_Click(object sender, EventArgs e)
        {
            // The controller decides which selected clones go to the left and right editors.
            _resultViewListener.CompareSelectedClones();
        }

        public void Close()
        {
            // The frame closes this view, which leads to Dispose and the unsubscription there.
            APEnvironment.Engine.Frame.CloseView(this);
        }

        #endregion
    }
}
