/*
 * A dockable Windows Forms view in which the user enters or picks a symbol and sees its cross
 * references in a tree table backed by a CrossReferenceModel. Every search, whether from the find
 * button, the input assistant or an outside caller, goes through ShowCrossReferences. That call
 * waits in ExecuteWhenUpToDate until the language model's precompile information is current, then
 * updates the model, the recent-symbol list and the button states. A timer governed by an option
 * polls while an editor has focus and shows references for the current selection. Return and F4
 * are intercepted, and their key-ups are consumed too.
 */
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Menus;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Cross Reference View UserControl
	/// </summary>
	public class CrossReferenceView : UserControl, IView, IKeyHandlingView
    {
        /// <summary>
        /// Key codes whose KeyDown was handled by HandleKeyDown. Because it is a set, auto-repeated
        /// downs of one key leave a single entry, which the first matching key-up removes.
        /// </summary>
        private HashSet<Keys> _keys = new HashSet<Keys>();

        public CrossReferenceView()
        {
            InitializeComponent();
            // The model receives the tree view and this view, so it can only be built after
            // InitializeComponent has created _treeTableView.
            _model = new CrossReferenceModel(_treeTableView, this);
            _treeTableView.Model = _model;
            _treeTableView.DoubleClick += new EventHandler(OnTreeTableViewDoubleClick);
            _comboName.KeyDown += (sender, e) =>
            {
                // Return is suppressed in the combo box itself because HandleKeyDown deals with
                // it, clicking the find button when the combo is the active control.
                e.SuppressKeyPress = e.KeyCode == Keys.Return;
            };
            // This is the Windows Forms timer, so OnAutoUpdate runs on the UI thread; it only
            // ticks while the auto cross-reference option is on.
            _autoUpdateTimer = new Timer();
            _autoUpdateTimer.Interval = AUTO_UPDATE_TIMER_MS;
            _autoUpdateTimer.Tick += new EventHandler(OnAutoUpdate);
            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                _autoUpdateTimer.Start();
            }
            // The handler is removed again in Dispose; otherwise the shared option storage would
            // keep calling into a disposed view.
            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionsChanged);
            // Fills the combo with recent symbols and disables the navigation and print buttons
            // until the model reports items.
            UpdateModel();
            UpdateButtonStates();
        }

        /// <summary>
        /// Runs on every option change, not just the cross-reference one, and re-reads the flag;
        /// calling Start on a running timer or Stop on a stopped one changes nothing.
        /// </summary>
        private void OnOptionsChanged(object sender, OptionEventArgs e)
        {
            if (SmartCodingOptionsHelper.EnableAutoCrossRef)
            {
                _autoUpdateTimer.Start();
            }
            else
            {
                _autoUpdateTimer.Stop();
            }
        }

        /// <summary>
        /// Skips the tick while this view has focus, while it cannot take focus, or while any key
        /// is held down; it acts only when the front editor's control has focus. The updating flag
        /// stops a second tick from entering while one update is still running.
        /// </summary>
        private void OnAutoUpdate(object sender, EventArgs e)
        {
            if (ContainsFocus || !CanFocus || Common.AnyKeyDown())
            {
                return; // avoid deadlocks
            }
            var editor = APEnvironment.Engine.Frame.EditorViewInFront;
            if (editor == null || !editor.Control.ContainsFocus)
            {
                return;
            }
            if (updating)
            {
                return;
            }
            updating = true;
            Common.ShowCrossRefsForCurrentSelection(true);
            updating = false;
        }

        void OnTreeTableViewDoubleClick(object sender, EventArgs e)
        {
            _model.ShowSourceCodePosition();
        }

        /// <summary>
        /// All four buttons share one condition, so navigation, go-to and print are either all
        /// available or all disabled; callers run this after each model update.
        /// </summary>
        void UpdateButtonStates()
        {
            var enable = _model.ItemsFound();
            _btnNext.Enabled = enable;
            _btnPrevious.Enabled = enable;
            _btnGotoSourcePosition.Enabled = enable;
            _btnPrint.Enabled = enable;
        }

        /// <summary>
        /// Rebinds the data source on every call so that symbols searched since the last call show
        /// up in the drop-down.
        /// </summary>
        internal void UpdateModel()
        {
            _comboName.DataSource = CrossReferenceModel.GetRecentSymbols();
        }

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // Returns an empty array, so the view adds no extra panes.
            get { return new Control[] { }; }
        }

        public string Caption
        {
            get { return Strings.CrossRefViewFactoryName; }
        }

        public string Description
        {
            get { return Strings.CrossRefViewFactoryDescription; }
        }

        public System.Drawing.Icon SmallIcon
        {
            // The icon is loaded from an embedded resource by name; LargeIcon returns the same
            // icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is supported, so ExecuteStandardCommand is left empty.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Bottom; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Left | DockingPosition.Right; }
        }

        #endregion

        #region IKeyHandlingView Members

        public bool InterceptKeys
        {
            // Returning true makes the host route key events to HandleKeyDown and HandleKeyUp.
            get { return true; }
        }

        /// <summary>
        /// Return clicks the active button if there is one, clicks go-to-source when the tree has
        /// focus, and otherwise clicks find. For example, with focus in the combo box, Return
        /// searches _comboName.Text. F4 moves to the next item and Shift+F4 to the previous one.
        /// Any other key returns false so the host handles it.
        /// </summary>
        public bool HandleKeyDown(KeyEventArgs key)
        {
            bool isHandled = true;
            switch (key.KeyCode)
            {
                case Keys.Return:
                    Button button;
                    if (ActiveControl is Button)
                    {
                        button = ActiveControl as Button;
                    }
                    else if (ActiveControl == _treeTableView)
                    {
                        button = _btnGotoSourcePosition;
                    }
                    else
                    {
                        button = _btnFindCrossRefs;
                    }
                    button.PerformClick();
                    break;
                case Keys.F4:
                    _model.ShowNext(key.Shift);
                    break;
                default:
                    isHandled = false;
                    break;
            }
            if (isHandled)
            {
                _keys.Add(key.KeyCode);
                this.Select(); // select control, otherwise VS intervenes
                this.Focus();
            }
            return isHandled;
        }

        /// <summary>
        /// Consumes a key-up only if HandleKeyDown handled the matching key-down, so other keys'
        /// releases pass through to the host.
        /// </summary>
        public bool HandleKeyUp(KeyEventArgs key)
        {
            var exists = _keys.Contains(key.KeyCode);
            if (exists)
            {
                _keys.Remove(key.KeyCode);
            }
            return exists;
        }

        #endregion

        void UpdateCrossReferences(string symbol, bool auto)
        {
            // The string overload passes auto straight through, while the symbol overload below
            // passes its negation.
            _model.UpdateCrossReferences(symbol, auto);
            // update UI
            UpdateModel();
            UpdateButtonStates();
        }

        void UpdateCrossReferences(IEnumerable<Tuple<ISignature6, IVariable4>> symbols, bool auto)
        {
            // The second argument is !auto, the opposite sense from the string overload's call.
            _model.UpdateCrossReferencesForSymbols(symbols, !auto);
            // update UI
            UpdateModel();
            UpdateButtonStates();
        }

        /// <summary>
        /// Does nothing when there is no primary project. When the precompile information is stale,
        /// it shows the info panel and checks every 100 ms on a throwaway timer, then hides the
        /// panel and runs the action once the information is up to date. Each call that has to wait
        /// gets its own timer and runs its own action.
        /// </summary>
        void ExecuteWhenUpToDate(Action action)
        {
            var prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                return;
            }
            // get language model manager
            var lmm = APEnvironment.LanguageModelMgr;
            // check for changes
            if (lmm.PrecompileInformationUpToDate == false)
            {
                // show panel if model needs updates
                _panelInfo.Show();
                // Polling from a timer keeps the UI thread free, where a waiting loop would freeze
                // the window and could stop the precompile state from advancing.
                Timer timer = new Timer();
                timer.Interval = 100;
                timer.Tick += new EventHandler((sndr, evt) =>
                {
                    if (lmm.PrecompileInformationUpToDate == true)
                    {
                        _panelInfo.Hide();
                        // The timer is stopped before the action runs, so each waiting call's
                        // action runs only once.
                        timer.Stop();
                        timer = null;
                        action();
                    }
                });
                // don't block the UI thread
                timer.Start();
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Callers outside this class show references through these two overloads; the work runs
        /// now or after the precompile wait, never before it.
        /// </summary>
        internal void ShowCrossReferences(string symbol, bool auto)
        {
            ExecuteWhenUpToDate(() => { UpdateCrossReferences(symbol, auto); });
        }

        internal void ShowCrossReferences(IEnumerable<Tuple<ISignature6, IVariable4>> symbols, bool auto)
        {
            ExecuteWhenUpToDate(() => { UpdateCrossReferences(symbols, auto); });
        }

        void _btnFindCrossRefs_Click(object sender, EventArgs e)
        {
            // Searches whatever text is in the combo, typed or picked from the recent list, as a
            // manual request (auto false).
            ShowCrossReferences(_comboName.Text, false);
        }

        void _btnPrevious_Click(object sender, EventArgs e)
        {
            // true steps backwards, the same direction as Shift+F4 in HandleKeyDown.
            _model.ShowNext(true);
        }

        void _btnNext_Click(object sender, EventArgs e)
        {
            _model.ShowNext(false);
        }

        void _btnGotoSourcePosition_Click(object sender, EventArgs e)
        {
            _model.ShowSourceCodePosition();
        }

        void _btnPrint_Click(object sender, EventArgs e)
        {
            // A print engine is obtained per print and given the whole model.
            var prn = APEnvironment.CreatePrintEngine();
            prn.Print(_model);
        }

        #region display content

        /// <summary>
        /// Opens the input assistant for the primary project's active application with variable,
        /// POU, structured type and instance call categories. A null, empty or blank result, as
        /// when nothing is chosen, starts no search.
        /// </summary>
        void _btnSelectSymbol_Click(object sender, EventArgs e)
        {
            var prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                return;
            }
            var ias = APEnvironment.CreateInputAssistantService();
            IInputAssistantCategory[] categories = new IInputAssistantCategory[] { APEnvironment.CreateVariablesInputAssistantCategory(), 
                                                                                   APEnvironment.CreatePOUsInputAssistantCategory(), 
                                                                                   APEnvironment.CreateStructuredTypesInputAssistantCategory(), 
                                                                                   APEnvironment.CreateInstanceCallsInputAssistantCategory() };
            var result = ias.Invoke(categories, null, null, null, null, null, prj.Handle, prj.ActiveApplication, this);
            if (!string.IsNullOrWhiteSpace(result))
            {
                ShowCrossReferences(result, false);
            }
        }

        #endregion

        /// <summary>
        /// The right-click menu is rebuilt on each click, so its enabled states reflect the tree's
        /// node counts at that moment.
        /// </summary>
        private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                PopupMenu menu = new PopupMenu();
                MenuCommand menuCommandExpandAll = new MenuCommand(Strings.MenuCommandExpandAll, (sdr, args) => { _treeTableView.ExpandAll(); });
                MenuCommand menuCommandCollpaseAll = new MenuCommand(Strings.MenuCommandCollapseAll, (sdr, args) => { _treeTableView.CollapseAll(); });
                MenuCommand menuCommandShowSourcePosition = new MenuCommand(Strings.MenuCommadShowSourcePosition, (sdr, args) => { _model.ShowSourceCodePosition(); });
                // Show-source needs GetNodeCount(true) of at least one; filtering needs
                // GetNodeCount(false) of at least two, so with exactly one node it stays disabled.
                bool ShowSourcePositionEnabled = _treeTableView.GetNodeCount(true)>0;
                menuCommandShowSourcePosition.Enabled = ShowSourcePositionEnabled;
                MenuCommand menuCommandFilterCurrentSymbol = new MenuCommand(Strings.MenuCommandFilterCurrentSymbol, (sdr, args) => { _model.FilterCurrentSelection(); });
                bool FilterCurrentSymbolEnabled = _treeTableView.GetNodeCount(false) > 1;
                menuCommandFilterCurrentSymbol.Enabled = FilterCurrentSymbolEnabled;
                menu.MenuCommands.Add(menuCommandExpandAll);
                menu.MenuCommands.Add(menuCommandCollpaseAll);
                menu.MenuCommands.Add(menuCommandShowSourcePosition);
                menu.MenuCommands.Add(menuCommandFilterCurrentSymbol);
                // The mouse coordinates are relative to the tree view and are converted to screen
                // coordinates for TrackPopup.
                System.Drawing.Point point = new System.Drawing.Point(e.X, e.Y);
                menu.TrackPopup(_treeTableView.PointToScreen(point));
            }
        }

        #region designer stuff

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a newly created delegate works because delegates are compared by target
                // and method.
                APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionsChanged);
                if (_autoUpdateTimer != null)
                {
                    // The timer is stopped and unhooked before it is disposed, so no tick reaches
                    // the view once it is torn down.
                    _autoUpdateTimer.Stop();
                    _autoUpdateTimer.Tick -= new EventHandler(OnAutoUpdate);
                    _autoUpdateTimer.Dispose();
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferenceView));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._lbName = new System.Windows.Forms.Label();
            this._comboName = new System.Windows.Forms.ComboBox();
            this._btnNext = new System.Windows.Forms.Button();
            this._btnPrevious = new System.Windows.Forms.Button();
            this._btnFindCrossRefs = new System.Windows.Forms.Button();
            this._btnGotoSourcePosition = new System.Windows.Forms.Button();
            this._btnPrint = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnSelectSymbol = new System.Windows.Forms.Button();
            this._panelInfo = new System.Windows.Forms.Panel();
            this._lbBackgroundLoadingInfo = new System.Windows.Forms.Label();
            this._panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._treeTableView_MouseUp);
            // 
            // _lbName
            // 
            resources.ApplyResources(this._lbName, "_lbName");
            this._lbName.Name = "_lbName";
            // 
            // _comboName
            // 
            this._comboName.FormattingEnabled = true;
            resources.ApplyResources(this._comboName, "_comboName");
            this._comboName.Name = "_comboName";
            // 
            // _btnNext
            // 
            this._btnNext.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Next;
            resources.ApplyResources(this._btnNext, "_btnNext");
            this._btnNext.Name = "_btnNext";
            this._toolTip.SetToolTip(this._btnNext, resources.GetString("_btnNext.ToolTip"));
            this._btnNext.UseVisualStyleBackColor = true;
            this._btnNext.Click += new System.EventHandler(this._btnNext_Click);
            // 
            // _btnPrevious
            // 
            this._btnPrevious.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Previous;
            resources.ApplyResources(this._btnPrevious, "_btnPrevious");
            this._btnPrevious.Name = "_btnPrevious";
            this._toolTip.SetToolTip(this._btnPrevious, resources.GetString("_btnPrevious.ToolTip"));
            this._btnPrevious.UseVisualStyleBackColor = true;
            this._btnPrevious.Click += new System.EventHandler(this._btnPrevious_Click);
            // 
            // _btnFindCrossRefs
            // 
            this._btnFindCrossRefs.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Go;
            resources.ApplyResources(this._btnFindCrossRefs, "_btnFindCrossRefs");
            this._btnFindCrossRefs.Name = "_btnFindCrossRefs";
            this._toolTip.SetToolTip(this._btnFindCrossRefs, resources.GetString("_btnFindCrossRefs.ToolTip"));
            this._btnFindCrossRefs.UseVisualStyleBackColor = true;
            this._btnFindCrossRefs.Click += new System.EventHandler(this._btnFindCrossRefs_Click);
            // 
            // _btnGotoSourcePosition
            // 
            this._btnGotoSourcePosition.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.GotoSourcePosition;
            resources.ApplyResources(this._btnGotoSourcePosition, "_btnGotoSourcePosition");
            this._btnGotoSourcePosition.Name = "_btnGotoSourcePosition";
            this._toolTip.SetToolTip(this._btnGotoSourcePosition, resources.GetString("_btnGotoSourcePosition.ToolTip"));
            this._btnGotoSourcePosition.UseVisualStyleBackColor = true;
            this._btnGotoSourcePosition.Click += new System.EventHandler(this._btnGotoSourcePosition_Click);
            // 
            // _btnPrint
            // 
            this._btnPrint.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.PrintSmall;
            resources.ApplyResources(this._btnPrint, "_btnPrint");
            this._btnPrint.Name = "_btnPrint";
            this._toolTip.SetToolTip(this._btnPrint, resources.GetString("_btnPrint.ToolTip"));
            this._btnPrint.UseVisualStyleBackColor = true;
            this._btnPrint.Click += new System.EventHandler(this._btnPrint_Click);
            // 
            // _btnSelectSymbol
            // 
            this._btnSelectSymbol.Image = global::PELTELOR.ElreVia.CrossReferenceView.Icons.Search;
            resources.ApplyResources(this._btnSelectSymbol, "_btnSelectSymbol");
            this._btnSelectSymbol.Name = "_btnSelectSymbol";
            this._toolTip.SetToolTip(this._btnSelectSymbol, resources.GetString("_btnSelectSymbol.ToolTip"));
            this._btnSelectSymbol.UseVisualStyleBackColor = true;
            this._btnSelectSymbol.Click += new System.EventHandler(this._btnSelectSymbol_Click);
            // 
            // _panelInfo
            // 
            resources.ApplyResources(this._panelInfo, "_panelInfo");
            this._panelInfo.BackColor = System.Drawing.SystemColors.Info;
            this._panelInfo.Controls.Add(this._lbBackgroundLoadingInfo);
            this._panelInfo.Name = "_panelInfo";
            // 
            // _lbBackgroundLoadingInfo
            // 
            resources.ApplyResources(this._lbBackgroundLoadingInfo, "_lbBackgroundLoadingInfo");
            this._lbBackgroundLoadingInfo.Name = "_lbBackgroundLoadingInfo";
            // 
            // CrossReferenceView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelInfo);
            this.Controls.Add(this._btnSelectSymbol);
            this.Controls.Add(this._btnPrint);
            this.Controls.Add(this._btnGotoSourcePosition);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnPrevious);
            this.Controls.Add(this._btnFindCrossRefs);
            this.Controls.Add(this._comboName);
            this.Controls.Add(this._lbName);
            this.Controls.Add(this._treeTableView);
            this.Name = "CrossReferenceView";
            this._panelInfo.ResumeLayout(false);
            this._panelInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Designer-created controls; InitializeComponent builds them, and their position, size and
        /// text come from the resource file.
        /// </summary>
        private System.ComponentModel.IContainer components;
        TreeTableView _treeTableView;
        System.Windows.Forms.Label _lbName;
        ComboBox _comboName;
        Button _btnFindCrossRefs;
        Button _btnPrevious;
        Button _btnNext;
        Button _btnGotoSourcePosition;
        Button _btnPrint;
        ToolTip _toolTip;
        Button _btnSelectSymbol;
        Panel _panelInfo;
        Label _lbBackgroundLoadingInfo;
        /// <summary>
        /// Auto-update polling interval in milliseconds.
        /// </summary>
        internal const int AUTO_UPDATE_TIMER_MS = 500; // 500 ms
        /// <summary>
        /// Created in the constructor and used by every handler and button in the view.
        /// </summary>
        private CrossReferenceModel _model;
        private Timer _autoUpdateTimer;
        /// <summary>
        /// Re-entrancy guard set only around the auto-update call in OnAutoUpdate.
        /// </summary>
        private bool updating;
    }
}
