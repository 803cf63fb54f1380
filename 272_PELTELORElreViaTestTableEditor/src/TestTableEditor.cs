namespace PELTELOR.ElreVia.TestTableEditor
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.TestTableObject;

    /// <summary>
    /// editor for the test table object
    /// </summary>
    public partial class TestTableEditor : UserControl, IEditorView, IEditor
    {
        #region fields

        private int _nProjectHandle;
        private Guid _objectGuid;
        private IMetaObject _metaObject;
        /// <summary>
        /// Stays null when ComponentManager.Singleton is null at construction time, and CanUndo,
        /// CanRedo, Undo and Redo read it without a check.
        /// </summary>
        private readonly IUndoManager _undoManager;

        #endregion fields

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TestTableEditor()
        {
            // This must run first, because the Initialize calls below use the child controls it
            // creates, and those fields are null before it.
            this.InitializeComponent();

            // An undo manager is created only when a component manager exists.
            if (ComponentManager.Singleton != null)
                _undoManager = APEnvironment.CreateUndoManager();

            // Each child control gets this editor before any object is set, so it reaches the
            // object only through this editor's accessors and events.
            _testTableInformationControl.Initialize(this);
            _tableView.Initialize(this);
            _xmlView.Initialize(this);
        }

        #endregion constructor

        #region overrides

        /// <summary>
        /// on load
        /// </summary>
        /// <param name="e">arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The information tab is added first and is selected at index 0 by the designer, so
            // the tabular tab is chosen here to open on the test cases.
            _tabControl.SelectedTab = _tabularEditorTabPage;
        }

        #endregion overrides

        #region interface IEditor

        /// <summary>
        /// compares 2 positions
        /// </summary>
        /// <param name="nPosition1">the first position</param>
        /// <param name="nPosition2">the second position</param>
        /// <returns>0, because it is not needed for this implementation</returns>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // All positions compare as equal.
            return 0;
        }

        /// <summary>
        /// the editor itself
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// gets the current selection
        /// </summary>
        /// <param name="nPosition">returns the position</param>
        /// <param name="nLength">returns the length</param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // No selection is reported: position 0, length 0.
            nPosition = 0;
            nLength = 0;
        }

        /// <summary>
        /// marks the specified position
        /// </summary>
        /// <param name="nPosition">the position to mark</param>
        /// <param name="nLength">the length to mark</param>
        /// <param name="tag">an additional tag</param>
        /// <remarks>in this implementation nothing is to do.</remarks>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// selects the specified position
        /// </summary>
        /// <param name="nPosition">the position to select</param>
        /// <param name="nLength">the length to select</param>
        public void Select(long nPosition, int nLength)
        {
            // Positions of zero or below are ignored, so no tab is changed.
            if (nPosition > 0)
            {
                ITestTableObject testTableObject = GetInstanceToRead();
                // A position whose element part equals the table object's own position belongs to
                // the forces and invariants on the information tab. Any other position is treated
                // as a case or step in the table.
                if (APEnvironment.LMPosition.GetElementPos(nPosition) == testTableObject.Position)
                {
                    // The tab is only assigned when it differs, and it is switched before the
                    // selection is forwarded so the target control is the one shown.
                    if (this._tabControl.SelectedTab != _testInformationTabPage)
                        this._tabControl.SelectedTab = _testInformationTabPage;
                    _testTableInformationControl.Select(nPosition, nLength);
                }
                else
                {
                    if (this._tabControl.SelectedTab != _tabularEditorTabPage)
                        this._tabControl.SelectedTab = _tabularEditorTabPage;
                    _tableView.Select(nPosition, nLength);
                }
            }
        }

        /// <summary>
        /// removes all marks
        /// </summary>
        /// <param name="tag">an additional tag</param>
        /// <remarks>in this implementation nothing is to do.</remarks>
        public void UnmarkAll(object tag)
        {
        }

        #endregion interface IEditor

        #region interface IView

        /// <summary>
        /// indicates if the object can execute the specified standard command
        /// </summary>
        /// <param name="commandGuid">the command to execute</param>
        /// <returns>true, way command can be execute, false if not</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Each query is answered by the properties below, which ask the table view and the
            // information control.
            if (commandGuid == Guids.EditCopy)
                return this.CanCopy;
            else if (commandGuid == Guids.EditCut)
                return this.CanCut;
            else if (commandGuid == Guids.EditPaste)
                return this.CanPaste;
            else if (commandGuid == Guids.EditDelete)
                return this.CanDelete;
            else if (commandGuid == Guids.EditRedo)
                return this.CanRedo;
            else if (commandGuid == Guids.EditUndo)
                return this.CanUndo;

            // Unknown commands report false, and ExecuteStandardCommand ignores them.
            return false;
        }

        /// <summary>
        /// gets the title of this view for the window caption
        /// </summary>
        public string Caption
        {
            get
            {
                // The object name is read only outside the designer and after SetObject has given
                // a guid. Otherwise the control's Text is used.
                if (!this.DesignMode && _objectGuid != Guid.Empty)
                    return this.GetObjectToRead().Name;
                return this.Text;
            }
        }

        /// <summary>
        /// gets the internal control of this view, which is displayed to the user
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// gets the default docking position
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// gets the description for the view
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.TestTableObjectEditor; }
        }

        /// <summary>
        /// executes the specified standard command
        /// </summary>
        /// <param name="commandGuid">the command to execute</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditCopy)
                this.Copy();
            else if (commandGuid == Guids.EditCut)
                this.Cut();
            else if (commandGuid == Guids.EditPaste)
                this.Paste();
            else if (commandGuid == Guids.EditDelete)
                this.Delete();
            else if (commandGuid == Guids.EditRedo)
                this.Redo();
            else if (commandGuid == Guids.EditUndo)
                this.Undo();
        }

        /// <summary>
        /// gets the large icon for the view of the object
        /// </summary>
        public Icon LargeIcon
        {
            get { return Properties.Resources.TestTableLogo; }
        }

        /// <summary>
        /// gets the panes in the view
        /// </summary>
        public Control[] Panes
        {
            // This view has no extra panes.
            get { return null; }
        }

        /// <summary>
        /// gets the possible docking positions
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            //all parts of the enumeration are a bit-field, so we can use "Or" with different values
            get { return DockingPosition.Bottom | DockingPosition.Document | DockingPosition.Left
                | DockingPosition.Right | DockingPosition.Top | DockingPosition.Window; }
        }

        /// <summary>
        /// gets the small icon for the view of the object
        /// </summary>
        public Icon SmallIcon
        {
            get { return Properties.Resources.TestTableLogo; }
        }
        #endregion interface IView

        #region public get methods

        /// <summary>
        /// gets the editable meta object for this editor
        /// </summary>
        /// <returns>the object if succeeded, otherwise null</returns>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // A cached read-only object is replaced by the editable one, while an editable
                // object already held is reused. On any exception null is returned and the cached
                // object stays unchanged.
                if (_metaObject == null || !_metaObject.IsToModify)//gets the editable object
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                return _metaObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// get the editable instance
        /// </summary>
        /// <returns></returns>
        internal ITestTableObject GetInstanceToModify()
        {
            IMetaObject metaObject = this.GetObjectToModify();
            // The cast throws if the meta object holds something that is not an ITestTableObject.
            return (metaObject == null) ? null : (ITestTableObject)metaObject.Object;
        }

        /// <summary>
        /// gets the read only meta object for this editor
        /// </summary>
        /// <returns>the object if succeeded, otherwise null</returns>
        public IMetaObject GetObjectToRead()
        {
            // Only fetches when nothing is cached. After GetObjectToModify this returns the
            // editable object, so reads see edits that are not yet saved.
            if (_metaObject == null)//gets the object only for reading
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

            return _metaObject;
        }

        /// <summary>
        /// get the instance to read
        /// </summary>
        /// <returns></returns>
        internal ITestTableObject GetInstanceToRead()
        {
            IMetaObject metaObject = this.GetObjectToRead();
            return (metaObject == null) ? null : (ITestTableObject)metaObject.Object;
        }

        /// <summary>
        /// gets the object guid
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// gets the handle of the project of which the object is a part of
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
        #endregion public get methods

        #region public operations

        /// <summary>
        /// event to indicate, if the reloading of the object started
        /// </summary>
        internal event EventHandler<EventArgs> Reloading;

        /// <summary>
        /// reloads the editor
        /// </summary>
        public void Reload()
        {
            // Only a read-only cache is dropped. An editable object is kept, so its unsaved
            // changes survive a reload. Listeners are notified afterwards to refresh from the
            // object.
            if (_metaObject != null && !_metaObject.IsToModify)
                _metaObject = null;

            if (this.Reloading != null)
                Reloading(this, EventArgs.Empty);
        }

        /// <summary>
        /// event to indicate, if the editor should save the object
        /// </summary>
        internal event EventHandler<EventArgs> Saving;

        /// <summary>
        /// saves the object
        /// </summary>
        /// <param name="bCommit">parameter indicates if the saving should be commited</param>
        public void Save(bool bCommit)
        {
            // Nothing is stored unless an editable object is held.
            if (_metaObject != null && _metaObject.IsToModify)//objects has to be saved
            {
                // Saving handlers run before SetObject, so changes they make to the object are
                // part of what is stored.
                if (this.Saving != null)
                    Saving(this, EventArgs.Empty);

                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                // The cache is cleared, so the next access fetches the object again from the
                // object manager.
                _metaObject = null;
            }
        }

        /// <summary>
        /// event is generated, before the object is setted.
        /// </summary>
        internal event EventHandler<ObjectEventArgs> ObjectSetting;

        /// <summary>
        /// event is generated, if the object is setted.
        /// </summary>
        internal event EventHandler<ObjectEventArgs> ObjectSet;

        /// <summary>
        /// sets the object, for which the editor should be opened
        /// </summary>
        /// <param name="nProjectHandle">the handle of the project of which this object is a part of</param>
        /// <param name="objectGuid">the guid of the object</param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The same arguments instance is passed to both ObjectSetting and ObjectSet.
            ObjectEventArgs eventArgs = new ObjectEventArgs(nProjectHandle, objectGuid, -1);

            // ObjectSetting is raised while the handle, guid and cache still belong to the
            // previous object.
            if (this.ObjectSetting != null)
                this.ObjectSetting(this, eventArgs);

            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // The cache is cleared so the read below fetches the new object instead of returning
            // the old one.
            _metaObject = null;
            // The object is loaded before ObjectSet, so its handlers find it cached.
            GetObjectToRead();

            if (this.ObjectSet != null)
                this.ObjectSet(this, eventArgs);
        }

        /// <summary>
        /// indicates if this is the same object
        /// </summary>
        /// <param name="obj">the other object</param>
        /// <returns>true, if the other object is the same object, else false</returns>
        public override bool Equals(object obj)
        {
            // Two editors are equal when they edit the same object in the same project, even if
            // they are distinct instances.
            if (this == obj)
                return true;

            TestTableEditor editor = obj as TestTableEditor;
            if (editor == null)
                return false;

            return _nProjectHandle == editor._nProjectHandle &&
                _objectGuid == editor._objectGuid;
        }

        /// <summary>
        /// gets a hash code for this editor
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This combines the same two fields that Equals compares, so equal editors give equal
            // hash codes.
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }
        #endregion public operations

        #region internal operations

        /// <summary>
        /// adds the test step to the model
        /// </summary>
        /// <param name="nParentPosition"></param>
        /// <param name="testStep"></param>
        internal void AddTestStepToModel(long nParentPosition,
                                           ITestStep testStep)
        {
            // These model methods only forward to the table view, which keeps its display in step
            // with changes to the object.
            _tableView.AddTestStep(nParentPosition,
                                           testStep);
        }

        /// <summary>
        /// adds the test case to the model
        /// </summary>
        /// <param name="nParentPos"></param>
        /// <param name="testCase"></param>
        internal void AddTestCaseToModel(long nParentPos,
                                              ITestCase testCase)
        {
            _tableView.AddTestCase(nParentPos,
                                                               testCase);
        }

        /// <summary>
        /// adds the test case group to the model
        /// </summary>
        /// <param name="nParentPos"></param>
        /// <param name="group"></param>
        internal void AddTestCaseGroupToModel(long nParentPos,
                                              ITestCaseGroup group)
        {
            _tableView.AddTestCaseGroup(nParentPos,
                                                               group);
        }

        /// <summary>
        /// inserts the test step in the model
        /// </summary>
        /// <param name="nParentPos"></param>
        /// <param name="nIndex"></param>
        /// <param name="testStep"></param>
        internal void InsertTestStepFromModel(long nParentPos,
                                                 int nIndex,
                                                 ITestStep testStep)
        {
            _tableView.InsertTestStep(nParentPos,
                                             nIndex,
                                             testStep);
        }

        /// <summary>
        /// inserts a test case in the model
        /// </summary>
        /// <param name="nParentPos"></param>
        /// <param name="nIndex"></param>
        /// <param name="testCase"></param>
        internal void InsertTestCaseToModel(long nParentPos,
                                         int nIndex,
                                         ITestCase testCase)
        {
            _tableView.InsertTestCase(nParentPos,
                                         nIndex,
                                         testCase);
        }

        /// <summary>
        /// inserts a test case group in the model
        /// </summary>
        /// <param name="nParentPos"></param>
        /// <param name="nIndex"></param>
        /// <param name="group"></param>
        internal void InsertTestCaseGroupToModel(long nParentPos,
                                         int nIndex,
                                         ITestCaseGroup group)
        {
            _tableView.InsertTestCaseGroup(nParentPos,
                                           nIndex,
                                           group);

        }

        /// <summary>
        /// remove the element at the position
        /// from the table view
        /// </summary>
        /// <param name="nPosition"></param>
        internal void RemoveElementFromModel(long nPosition)
        {
            _tableView.RemoveElement(nPosition);
        }

        /// <summary>
        /// updated the element from the model 
        /// </summary>
        /// <param name="nPosition"></param>
        internal void UpdateElementOfModel(long nPosition)
        {
            _tableView.UpdateElement(nPosition);
        }

        #endregion internal operations

        #region Standard Commands


        /// <summary>
        /// indicates if the object can redo
        /// </summary>
        private bool CanRedo
        {
            get { return _undoManager.CanRedo; }
        }

        /// <summary>
        /// indicates if the object, can undo
        /// </summary>
        private bool CanUndo
        {
            get { return _undoManager.CanUndo; }
        }

        /// <summary>
        /// indicates that the copy operation can be executed
        /// </summary>
        private bool CanCopy
        {
            // Either child can satisfy the query. When both can, Copy, Paste and Delete use the
            // table view first.
            get { return _tableView.CanCopy || _testTableInformationControl.CanCopy; }
        }

        /// <summary>
        /// indicates that the paste operation can be executed
        /// </summary>
        private bool CanPaste
        {
            get { return _tableView.CanPaste || _testTableInformationControl.CanPaste; }
        }

        /// <summary>
        /// indicates that the cut operation can be executed
        /// </summary>
        private bool CanCut
        {
            // Cut requires both a possible copy and a possible delete.
            get { return CanCopy && CanDelete; }
        }

        /// <summary>
        /// indicates that the delete operation can be executed
        /// </summary>
        private bool CanDelete
        {
            get { return _tableView.CanDelete || _testTableInformationControl.CanDelete; }
        }

        /// <summary>
        /// redo the previous action
        /// </summary>
        private void Redo()
        {
            // Redo and Undo are guarded, so the manager is never asked to step when it has nothing
            // to replay.
            if (this.CanRedo)
                _undoManager.Redo();
        }

        /// <summary>
        /// undo the previous action
        /// </summary>
        private void Undo()
        {
            if (this.CanUndo)
                _undoManager.Undo();
        }

        /// <summary>
        /// copys all selected elements to clipboard
        /// </summary>
        private bool Copy()
        {
            if (_tableView.CanCopy)
                return _tableView.Copy();
            else if(_testTableInformationControl.CanCopy)
                return _testTableInformationControl.Copy();
            else
                return false;


        }

        /// <summary>
        /// copys all selected elements to clipboard  and delete these  afterwards
        /// </summary>
        private void Cut()
        {
            // Delete runs only when the copy reported success, so nothing is removed that did not
            // reach the clipboard.
            if (Copy())
                Delete();
        }

        /// <summary>
        /// paste all elements from clipboard
        /// </summary>
        private void Paste()
        {
            if (_tableView.CanPaste)
                _tableView.Paste();
            else if(_testTableInformationControl.CanPaste)
                _testTableInformationControl.Paste();
        }

        /// <summary>
        /// delete all selected elements
        /// </summary>
        private void Delete()
        {
            if (_tableView.CanDelete)
                _tableView.Delete();
            else if(_testTableInformationControl.CanDelete)
                _testTableInformationControl.Delete();
        }

        /// <summary>
        /// the undo manager
        /// </summary>
        internal IUndoManager UndoManager
        {
            get { return _undoManager; }
        }

        #endregion Standard Commands

        #region control functions

        internal void AddForceToModel(IAssignment assign)
        {
            // The generator is a shared singleton visitor. Accept fills its CellData, which is
            // read straight away before another visit overwrites it.
            CellDataGenerator generator = CellDataGenerator.Singleton;
            assign.Accept(generator);
            // The as-cast yields null when the assignment produced cell data of another type, and
            // that null is passed on to the model.
            InputCellData inputData = generator.CellData as InputCellData;
            _testTableInformationControl.ForcesModel.AddNode(assign.Position, 
                                                             inputData);

        }

        internal void InsertForceToModel(int nIndex, IAssignment assign)
        {
            CellDataGenerator generator = CellDataGenerator.Singleton;
            assign.Accept(generator);
            InputCellData inputData = generator.CellData as InputCellData;
            // The force is inserted at nIndex in the forces model together with its position.
            _testTableInformationControl.ForcesModel.InsertNode(nIndex, assign.Position, inputData);
        }

        internal void RemoveForceFromModel(int nIndex)
        {
            // The forces model is addressed by index here, not by element position.
            _testTableInformationControl.ForcesModel.RemoveNode(nIndex);
        }

        internal void UpdateForceInModel(int nIndex, InputCellData data)
        {
            _testTableInformationControl.ForcesModel.UpdateNode(nIndex, data);
        }

        internal void AddInvariantToModel(ICheckVariable checkVar)
        {
            CellDataGenerator generator = CellDataGenerator.Singleton;
            checkVar.Accept(generator);
            // The as-cast yields null when the check variable produced cell data of another type.
            CheckCellData checkData = generator.CellData as CheckCellData;
            _testTableInformationControl.InvariantsModel.AddNode(checkVar.Position,
                                                                 checkData);
        }

        internal void InsertInvariantToModel(int nIndex, ICheckVariable checkVar)
        {
            CellDataGenerator generator = CellDataGenerator.Singleton;
            checkVar.Accept(generator);
            CheckCellData checkData = generator.CellData as CheckCellData;
            _testTableInformationControl.InvariantsModel.InsertNode(nIndex, checkVar.Position, checkData);
        }

        internal void RemoveInvariantFromModel(int nIndex)
        {
            // The invariants model is addressed by index here, not by element position.
            _testTableInformationControl.InvariantsModel.RemoveNode(nIndex);
        }

        internal void UpdateInvariantInModel(int nIndex, CheckCellData data)
        {
            _testTableInformationControl.InvariantsModel.UpdateNode(nIndex, data);
        }
        #endregion control functions

        #region properties

        /// <summary>
        /// the table view
        /// </summary>
        internal PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView TableView
        {
            get { return _tableView; }
        }
        #endregion properties
    }
}
