/*
 * Shows programs and global variable lists as rows with check boxes and turns each check change
 * into a register or unregister call for a non-redundant area: a row being checked is
 * unregistered, and a row being unchecked is registered. The rows come from
 * RegisteredVariablesTreeTableModel, which the tab either reloads whole or updates item by item.
 * While the control has a window handle, it listens to the object manager for added, modified and
 * removed objects and to the redundancy object for changes to default areas. Calls to
 * _editorFrame.GetRedundancyObject pass true before changing the object and false when only
 * reading it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Utilities;

using ErrorProvider = System.Windows.Forms.ErrorProvider;
using Resources = PELTELOR.ElreVia.Redundancy.Properties.Resources;

namespace PELTELOR.ElreVia.Redundancy
{
    public class RegisteredVariablesTab : UserControl

    {
        /// <summary>
        /// Width in pixels of the strip at the left edge of a row's caption that
        /// OnAreasViewMouseDown treats as the check box.
        /// </summary>
        private const int ICON_WIDTH = 20;

        private IRedundancyEditorFrame _editorFrame;
        private RegisteredVariablesTreeTableModel _areasModel;
        private IContainer components;
        private TreeTableView _areasView;
        private CheckBox _selectAllCheckBox;
        private Button _deleteAllButton;
        private Button _addDefaultButton;
        private Button _deleteDefaultButton;

        public RegisteredVariablesTab(IRedundancyEditorFrame editorFrame)
        {                    
            InitializeComponent();
            _editorFrame = editorFrame;
            // The model receives the view as well as the frame, and it is attached only after
            // InitializeComponent has created _areasView.
            _areasModel = new RegisteredVariablesTreeTableModel(_editorFrame, _areasView);
            _areasView.Model = _areasModel;
            
            // The default-area buttons start hidden; their click handlers stay wired, so showing a
            // button brings its action back.
            _addDefaultButton.Hide();
            _deleteDefaultButton.Hide();
            _deleteAllButton.Hide();
        }

        /// <summary>
        /// Splits the view width minus 5 pixels evenly over the columns with integer division; a
        /// 405-pixel view with 2 columns gives each column 200 pixels.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Adjust the columns to the size
            for (int i = 0; i < _areasView.Columns.Count; i++)
                _areasView.Columns[i].Width = (_areasView.Width - 5) / _areasView.Columns.Count;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Reloads before subscribing, and each subscription made here is undone in
            // OnHandleDestroyed, so a recreated handle does not leave duplicate handlers.
            _areasModel.Reload();
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);

            // The default-area handler is attached only if the frame returns a redundancy object
            // at this point.
            IRedundancyObject editable = _editorFrame.GetRedundancyObject(false);
            if (editable != null)
                editable.DefaultNonRedundantAreasChanged += OnDefaultNonRedundantAreasChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
            
            // Any exception from the frame during teardown is swallowed so that
            // base.OnHandleDestroyed still runs.
            try
            {
                IRedundancyObject editable = _editorFrame.GetRedundancyObject(false);
                if (editable != null)
                    editable.DefaultNonRedundantAreasChanged -= OnDefaultNonRedundantAreasChanged;
            }
            catch { }

            base.OnHandleDestroyed(e);
        }

        private void OnDefaultNonRedundantAreasChanged(object sender, EventArgs e)
        {
            // A change to the default areas rebuilds the whole model instead of a single row.
            _areasModel.Reload();
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Only global variable lists and POUs that pass IsPLCPRG are considered; the object
            // then becomes a row only if its GUID appears in any of the four program or GVL lists
            // of the redundancy object.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (metaObject.Object is IGVLObject || (metaObject.Object is IPOUObject && IsPLCPRG(metaObject.Object)))
            {
                IRedundancyObject rdObj = _editorFrame.GetRedundancyObject(false);
                LList<Guid> objects = new LList<Guid>();
                objects.AddRange(rdObj.GetLocalPrograms());
                objects.AddRange(rdObj.GetGlobalPrograms());
                objects.AddRange(rdObj.GetLocalGVLs());
                objects.AddRange(rdObj.GetGlobalGVLs());
                if (objects.Contains(e.ObjectGuid))
                {
                    _areasModel.AddItem(e.ProjectHandle, e.ObjectGuid);
                }
            }
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Every top-level row whose node carries the modified object's GUID is refreshed by
            // its index in the view's node collection.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            if (metaObject.Object is IGVLObject || (metaObject.Object is IPOUObject && IsPLCPRG(metaObject.Object)))
            {
                foreach (TreeTableViewNode node in _areasView.Nodes)
                {
                    if ((_areasView.GetModelNode(node) as RegisteredVariablesTreeTableNode).ObjGuid == e.ObjectGuid)
                        _areasModel.ModifyItem(_areasView.Nodes.IndexOf(node));
                }
            }
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Clears the removed object's registration on the first object in the same project
            // whose type implements IRedundancyObject, then drops its row; the row is removed even
            // when no such object is found.
            if (e.MetaObject.Object is IGVLObject || (e.MetaObject.Object is IPOUObject && IsPLCPRG(e.MetaObject.Object)))
            {
                // Get all objects of e.MetaObject.ProjectHandle
                // Get the one that has ObjectType = typeof(IRedundancyObject)
                // Call IRedundancyObject.UnregisterNonRedundantArea() on it
                // Call _areasModel.RemoveItem(e.MetaObject.ObjectGuid)

                Guid[] allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(e.MetaObject.ProjectHandle);
                IMetaObjectStub allObjectStub = null;
                IMetaObject redundancyObject = null;

                foreach (Guid guid in allObjectGuids)
                {
                    allObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.MetaObject.ProjectHandle, guid);
                    if (typeof(IRedundancyObject).IsAssignableFrom(allObjectStub.ObjectType))
                    {
                        // The object is fetched for modification, and the loop stops at the first
                        // match.
                        redundancyObject = APEnvironment.ObjectMgr.GetObjectToModify(allObjectStub.ProjectHandle, guid);
                        break;
                    }
                }

                if (redundancyObject != null)
                {
                    try
                    {
                        (redundancyObject.Object as IRedundancyObject).UnregisterNonRedundantArea(e.MetaObject.ObjectGuid);
                    }
                    finally
                    {
                        // Committing in finally writes the redundancy object back through
                        // SetObject even when the unregister call throws.
                        if (redundancyObject != null && redundancyObject.IsToModify)
                            APEnvironment.ObjectMgr.SetObject(redundancyObject, true, null);
                    }
                }
                _areasModel.RemoveItem(e.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Reads the POU's declaration snippet, scans it token by token and returns true only when
        /// the first operator token is Operator.ESym_Paren_O; a null snippet gives false.
        /// </summary>
        private static bool IsPLCPRG(IObject obj)
        {
            IPOUObject pou = obj as IPOUObject;
            if (obj == null)
                return false;
            
            string stDeclText = ((ILanguageModelSnippetProvider) pou.Interface).GetDeclarationSnippet();

            if (stDeclText != null)
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclText, false, false, false, false);
                IToken tok;
                Operator op = 0;

                while (scanner.GetNext(out tok) != TokenType.EOF)
                    if (tok.Type == TokenType.Operator)
                    {
                        op = scanner.GetOperator(tok);
                        break;
                    }
                return op == Operator.ESym_Paren_O;
            }

            return false;
        }


        #region Public Methods
        internal IRedundancyEditorFrame EditorFrame
        {
            get { return _editorFrame; }
        }

        /// <summary>
        /// Lets other code rebuild the rows from the redundancy object.
        /// </summary>
        internal void Reload()
        {
            _areasModel.Reload();
        }
        #endregion
        
        #region Event Handlers

        /// <summary>
        /// Toggles a row only for clicks inside the ICON_WIDTH strip at the left of its caption
        /// cell. With the caption at X = 40, clicks at X = 40 to 59 toggle and X = 60 does not.
        /// Clicks on a read-only view do nothing.
        /// </summary>
        private void OnAreasViewMouseDown(object sender, MouseEventArgs e)
        {
            if (_areasView.ReadOnly)
                return;
            
            //get node under mouse
            TreeTableViewNode node = _areasView.GetNodeAt(e.X, e.Y);
            RegisteredVariablesTreeTableNode areaNode = _areasView.GetModelNode(node) as RegisteredVariablesTreeTableNode;

            if (areaNode != null)
            {
                IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);
                Rectangle treeTableViewNodeRectangle = node.GetBounds(0, CellBoundsPortion.Caption);
                Rectangle checkBoxRectangle = new Rectangle(treeTableViewNodeRectangle.X, treeTableViewNodeRectangle.Y, ICON_WIDTH, treeTableViewNodeRectangle.Height);
                if (checkBoxRectangle.Contains(e.X, e.Y))
                {
                    // bValue is the new check state; true unregisters the area and false registers
                    // it.
                    bool bValue = !areaNode.Checked;
                    areaNode.Checked = bValue;

                    try 
                    {
                        _areasView.BeginUpdate();
                        // When the clicked row is part of the selection, the new state goes to
                        // every selected row; otherwise it goes only to the clicked row.
                        // BeginUpdate and EndUpdate in try/finally make sure drawing always
                        // resumes.
                        if (node.Selected)
                        {
                            // set variables
                            foreach (TreeTableViewNode n in _areasView.SelectedNodes)
                            {
                                RegisteredVariablesTreeTableNode rdNode = _areasView.GetModelNode(n) as RegisteredVariablesTreeTableNode;
                                if (rdNode != null)
                                {
                                    if (!bValue)
                                        redObj.RegisterNonRedundantArea(rdNode.ObjGuid);
                                    else
                                        redObj.UnregisterNonRedundantArea(rdNode.ObjGuid);

                                    _areasModel.SetCheck(rdNode, bValue);
                                }
                            }
                        }
                        else
                        {
                            if (!bValue)
                                redObj.RegisterNonRedundantArea(areaNode.ObjGuid);
                            else
                                redObj.UnregisterNonRedundantArea(areaNode.ObjGuid);

                            _areasModel.SetCheck(areaNode, bValue);
                        }
                    }
                    finally
                    {
                        _areasView.EndUpdate();
                    }
                    
                }
            }
        }

        /// <summary>
        /// Applies the select-all box's state to every top-level row, with the same mapping as a
        /// single click: checked unregisters and unchecked registers.
        /// </summary>
        private void OnSelAllCheckedChanged(object sender, EventArgs e)
        {
            ITreeTableNode treeNode;
            RegisteredVariablesTreeTableNode areaNode;
            IRedundancyObject redObj = _editorFrame.GetRedundancyObject(true);

            foreach (TreeTableViewNode node in _areasView.Nodes)
            {
                treeNode = _areasView.GetModelNode(node);
                areaNode = treeNode as RegisteredVariablesTreeTableNode;

                if (!_selectAllCheckBox.Checked)
                    redObj.RegisterNonRedundantArea(areaNode.ObjGuid);
                else
                    redObj.UnregisterNonRedundantArea(areaNode.ObjGuid);
                
                _areasModel.SetCheck(treeNode, _selectAllCheckBox.Checked);
            }
        }

        /// <summary>
        /// Works only on the first selected row. It treats the object as GlobalGVL if its stub type
        /// implements IGVLObject and as Program otherwise. It removes the object from the default
        /// areas only if it is registered there under that name and type, fetching the redundancy
        /// object with true just before the change.
        /// </summary>
        private void OnDeleteDefaultButtonClick(object sender, EventArgs e)
        {
            if (_areasView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = _areasView.SelectedNodes[0];
                RegisteredVariablesTreeTableNode treeNode = _areasView.GetModelNode(node) as RegisteredVariablesTreeTableNode;
                IRedundancyObject editable = _editorFrame.GetRedundancyObject(false);

                if (editable != null)
                {
                    IMetaObjectStub metastub = APEnvironment.ObjectMgr.GetMetaObjectStub(treeNode.ProjectHandle, treeNode.ObjGuid);
                    ObjectType objType = typeof(IGVLObject).IsAssignableFrom(metastub.ObjectType) ? ObjectType.GlobalGVL : ObjectType.Program;

                    if (editable.IsDefaultNonRedundantArea(metastub.Name, objType))
                    {
                        editable = _editorFrame.GetRedundancyObject(true);
                        editable.UnregisterDefaultNonRedundantArea(metastub.Name, objType);
                        _areasModel.Reload();
                    }
                }
            }
        }

        private void OnAddDefaultButtonClick(object sender, EventArgs e)
        {
            Guid projectHandle = ((IObject) _editorFrame.GetRedundancyObject(false)).MetaObject.ParentObjectGuid;
            RegisterNonRedundantObjectDialog dlg = new RegisterNonRedundantObjectDialog();
            dlg.Text = Resources.DialogNameRegisterNonRedundantObject;
            
            // The redundancy object is changed and the rows reloaded only when the dialog closes
            // with OK.
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                _editorFrame.GetRedundancyObject(true).RegisterDefaultNonRedundantArea(dlg.ObjectName, dlg.ObjectType);
                _areasModel.Reload();
            }
        }

        private void OnDeleteAllButtonClick(object sender, EventArgs e)
        {
            // Removes every default non-redundant area, then rebuilds the rows.
            _editorFrame.GetRedundancyObject(true).UnregisterAllDefaultNonRedundantAreas();
            _areasModel.Reload();
        }   
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Leaves _areasView.Model null; the constructor assigns the model after this method
        /// returns.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RegisteredVariablesTab));
            this._areasView = new TreeTableView();
            this._selectAllCheckBox = new CheckBox();
            this._deleteAllButton = new Button();
            this._addDefaultButton = new Button();
            this._deleteDefaultButton = new Button();
            this.SuspendLayout();
            // 
            // _areasView
            // 
            this._areasView.AllowColumnReorder = false;
            resources.ApplyResources(this._areasView, "_areasView");
            this._areasView.AutoRestoreSelection = false;
            this._areasView.BackColor = SystemColors.Window;
            this._areasView.BorderStyle = BorderStyle.Fixed3D;
            this._areasView.DoNotShrinkColumnsAutomatically = false;
            this._areasView.ForceFocusOnClick = false;
            this._areasView.GridLines = false;
            this._areasView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._areasView.ImmediateEdit = false;
            this._areasView.Indent = 20;
            this._areasView.KeepColumnWidthsAdjusted = false;
            this._areasView.Model = null;
            this._areasView.MultiSelect = true;
            this._areasView.Name = "_areasView";
            this._areasView.NoSearchStrings = false;
            this._areasView.OpenEditOnDblClk = false;
            this._areasView.ReadOnly = false;
            this._areasView.Scrollable = true;
            this._areasView.ShowLines = true;
            this._areasView.ShowPlusMinus = false;
            this._areasView.ShowRootLines = false;
            this._areasView.SmallImageList = null;
            this._areasView.ToggleOnDblClk = false;
            this._areasView.MouseDown += new MouseEventHandler(this.OnAreasViewMouseDown);
            // 
            // _selectAllCheckBox
            // 
            resources.ApplyResources(this._selectAllCheckBox, "_selectAllCheckBox");
            this._selectAllCheckBox.Name = "_selectAllCheckBox";
            this._selectAllCheckBox.UseVisualStyleBackColor = true;
            this._selectAllCheckBox.CheckedChanged += new EventHandler(this.OnSelAllCheckedChanged);
            // 
            // _deleteAllButton
            // 
            resources.ApplyResources(this._deleteAllButton, "_deleteAllButton");
            this._deleteAllButton.Name = "_deleteAllButton";
            this._deleteAllButton.UseVisualStyleBackColor = true;
            this._deleteAllButton.Click += new EventHandler(this.OnDeleteAllButtonClick);
            // 
            // _addDefaultButton
            // 
            resources.ApplyResources(this._addDefaultButton, "_addDefaultButton");
            this._addDefaultButton.Name = "_addDefaultButton";
            this._addDefaultButton.UseVisualStyleBackColor = true;
            this._addDefaultButton.Click += new EventHandler(this.OnAddDefaultButtonClick);
            // 
            // _deleteDefaultButton
            // 
            resources.ApplyResources(this._deleteDefaultButton, "_deleteDefaultButton");
            this._deleteDefaultButton.Name = "_deleteDefaultButton";
            this._deleteDefaultButton.UseVisualStyleBackColor = true;
            this._deleteDefaultButton.Click += new EventHandler(this.OnDeleteDefaultButtonClick);
            // 
            // RegisteredVariablesTab
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._deleteAllButton);
            this.Controls.Add(this._deleteDefaultButton);
            this.Controls.Add(this._addDefaultButton);
            this.Controls.Add(this._selectAllCheckBox);
            this.Controls.Add(this._areasView);
            this.MinimumSize = new Size(500, 200);
            this.Name = "RegisteredVariablesTab";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
