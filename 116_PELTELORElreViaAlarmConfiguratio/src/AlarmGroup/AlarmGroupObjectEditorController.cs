/*
 * Acts as the controller between an alarm group editor view and the alarm group object. View
 * callbacks arrive through IAlarmGroupObjectEditorViewListener, and each requested change is
 * checked against CanApplyChange and a modifiable object, then wrapped in an undoable action;
 * results go back to the view through the model listener given to the constructor. SetObject and
 * LoadObjectForEditing resolve the text list adapter, alarm classes, storage objects and text
 * lists, and build the alarm tree table model. That model's AlarmAdded and AlarmChanged events are
 * routed by column into action factories. Object manager, text list row and project structure
 * events keep the cached lists and the adapter current, and UnregisterEventHandler removes these
 * subscriptions once.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>
    /// Serves as the view listener the editor view calls back into and as the
    /// IAlarmGroupObjectModel the undoable actions receive as "this". Outgoing view updates all go
    /// through _alarmGroupObjectEditorModelListener.
    /// </summary>
    internal sealed class AlarmGroupObjectEditorController : AlarmObjectEditorController, IAlarmGroupObjectEditorViewListener, IAlarmGroupObjectModel
    {
        #region members

        /// <summary>
        /// Receives every update pushed to the view. It is the same listener handed to the base
        /// constructor, and the action objects created here get it as well.
        /// </summary>
        private IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener = null;
        /// <summary>
        /// Stays null until CreateAlarmsTableModel runs, so ReloadAlarmClasses and DetachFromModel
        /// check it before use. Members such as SelectAll, SortingChanged and PasteFromClipboard
        /// assume it already exists.
        /// </summary>
        private AlarmTreeTableModel _alarmTreeTableModel = null;
        /// <summary>
        /// Holds the row indices last reported by the view or set by SelectAll, not alarm objects.
        /// SelectedNodes maps them to tree nodes on each access, so they must stay valid indices
        /// into the sentinel's children.
        /// </summary>
        private int[] _selectedAlarms = null;
        /// <summary>
        /// Holds the observation types the factory reports as supported. It is fetched once in the
        /// constructor and handed to every table model built later.
        /// </summary>
        private IObservationType[] _possibleObservationTypes;
        /// <summary>
        /// Holds the result of DetermineAlarmClasses, which is null when the project has no
        /// non-template alarm classes.
        /// </summary>
        private IAlarmClassObject[] _alarmClasses = null;
        /// <summary>
        /// Is refreshed as a side effect of DetermineStorageObjects and exposed through
        /// AlarmStorageObjects. It is null when no storage objects are found.
        /// </summary>
        private IAlarmStorageObject[] _alarmStorageObjects = null;
        /// <summary>
        /// Is either a DefaultTextListAdapter around the group's text list or a
        /// NonExistingTextListAdapter that keeps only the missing list's name. Several event
        /// handlers replace it and then push it to the view again.
        /// </summary>
        private ITextListAdapter _textListAdapter = null;
        /// <summary>
        /// Is reset and reseeded from the parseable alarm IDs each time CreateAlarmsTableModel
        /// builds a table. Actions reach it through AlarmIDGenerator.
        /// </summary>
        private LocalUniqueIdGenerator _alarmIDGenerator = new LocalUniqueIdGenerator();
        /// <summary>
        /// Guards UnregisterEventHandler, so the constructor's subscriptions are removed at most
        /// once even though both disposal and the finalizer call it.
        /// </summary>
        private bool _bEventHandlerRegistered = false;
        /// <summary>
        /// Is fetched on the first SetObject call and reused after that. UnregisterEventHandler
        /// clears it once its Changed handler is removed.
        /// </summary>
        private IProjectStructure _projectStructure = null;

        /// <summary>
        /// These defaults of two latch variables and one message column apply until
        /// CreateAlarmsTableModel reads the real counts from the first alarm's column lookup. An
        /// empty alarm list leaves whatever values were there before.
        /// </summary>
        private int _iCountLatchVariables = 2;
        private int _iCountMessageIDs = 1;

        /// <summary>
        /// Is cleared and set by DetachFromTextlistChangedEvent and AttachToTextlistChangedEvent.
        /// OnObjectMgr_ObjectModified checks it, so that a modified text list rebuilds the adapter
        /// only while the controller is attached.
        /// </summary>
        private bool _xAttachedToTextlistChangedEvent = true;

        #endregion members


        #region construction and destruction

        /// <summary>
        /// Only the undo, object-modified and text-list-row subscriptions are made here. The
        /// project structure subscription, which drives the added and removed handlers, waits until
        /// SetObject knows the project handle.
        /// </summary>
        internal AlarmGroupObjectEditorController(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(alarmGroupObjectEditorModelListener)
        {
            _alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;

            // Redo and undo share one handler, which moves the view focus to the editor position
            // an action returns.
            _undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
            _undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);

            IObservationTypeFactory observationTypeFactory = APEnvironment.CreateObservationTypeFactory();
            _possibleObservationTypes = observationTypeFactory.SupportedInstances;

            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged += new TextListRowEventHandler(OnTextListRowChanged);

            // Records that the three subscriptions above exist, so UnregisterEventHandler knows to
            // remove them.
            _bEventHandlerRegistered = true;
        }

        /// <summary>
        /// Runs only if PresentationLayerDisposed did not already unregister. The flag and the null
        /// check inside UnregisterEventHandler make a second call do nothing.
        /// </summary>
        ~AlarmGroupObjectEditorController()
        {
            UnregisterEventHandler();
        }

        /// <summary>
        /// Removes the undo handlers, the table model handlers, the object manager handler and the
        /// text list row handler, but only while the flag is set. The project structure handler is
        /// removed separately, so it is released even after the flag was cleared.
        /// </summary>
        private void UnregisterEventHandler()
        {
            if (_bEventHandlerRegistered)
            {
                _undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
                _undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);

                // Detaches from the current table model, if one was built, so its AlarmAdded and
                // AlarmChanged events no longer reach this controller.
                DetachFromModel();

                APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
                APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= new TextListRowEventHandler(OnTextListRowChanged);
                _bEventHandlerRegistered = false;
            }

            if (null != _projectStructure)
            {
                _projectStructure.Changed -= new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
                _projectStructure = null;
            }
        }

        /// <summary>
        /// Is reached only through ProjectStructure_OnProjectChanged for added nodes. It reloads
        /// whichever cached list the new object's type belongs to and stops at the first type that
        /// matches.
        /// </summary>
        private void OnObjectMgr_ObjectAdded(int iProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);

            if (typeof(IAlarmClassObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                ReloadAlarmClasses();
                return;
            }

            if (typeof(IAlarmStorageObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                LoadStorageObjects();
                return;
            }

            if (typeof(ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                //if a textlist with the required name has now been added to the application, we need
                //to update the TextListAdapter
                if (!_textListAdapter.Available && _textListAdapter.TechnicalName.Equals(metaObjectStub.Name))
                {
                    //get the new textlist
                    IMetaObject tlMo = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                    // Is a read-only object, which is enough to build a display adapter.
                    ITextListObject newTl = (ITextListObject)tlMo.Object;

                    //create the new adapter...
                    _textListAdapter = new DefaultTextListAdapter(newTl);
                    _alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
                    // The table model is set again after the adapter changes, so the view redraws
                    // its cells against the new text list.
                    _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
                }

                // Runs for any added text list, matching or not, so the selectable list of names
                // always includes the new object.
                LoadTextlists();
            }
        }

        /// <summary>
        /// Adapts the object manager event signature to the overload below, which the project
        /// structure handler also calls directly.
        /// </summary>
        private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            OnObjectMgr_ObjectModified(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Reloads the alarm classes, the text list data or the storage objects, depending on the
        /// type of the modified object. Alarm class and storage changes need no further checks,
        /// since both lists are rebuilt from the project.
        /// </summary>
        private void OnObjectMgr_ObjectModified(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

            if (typeof(IAlarmClassObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                ReloadAlarmClasses();
                return;
            }

            if (typeof(ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                try
                {
                    // The TextList getter can throw TextListNotFoundException when the group's
                    // list is missing. The catch below swallows it, so the LoadTextlists call that
                    // follows still runs.
                    ITextListObject tl = this.AlarmGroupObjectToRead.TextList;
                    Guid tlObjectGuid = tl.MetaObject.ObjectGuid;
                    int tlProjectHandle = tl.MetaObject.ProjectHandle;

                    // The adapter is rebuilt only for the group's own text list, matched by
                    // project handle and object GUID, and only while attached to text list
                    // changes.
                    if (tl.MetaObject.ProjectHandle == nProjectHandle && tlObjectGuid.Equals(objectGuid) && _xAttachedToTextlistChangedEvent)
                    {
                        //Textlink doesn't affect binary date. -> Textlist object may be openen for read only.
                        //to source changes of a textlist we need to reload the adapter
                        tl = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(tlProjectHandle, tlObjectGuid).Object;
                        _textListAdapter = new DefaultTextListAdapter(tl);
                        _alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
                        _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
                    }
                }
                catch (TextListNotFoundException)
                {
                    ;
                }

                LoadTextlists();
                return;
            }

            if (typeof(IAlarmStorageObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                LoadStorageObjects();
                return;
            }
        }

        /// <summary>
        /// Is reached only through ProjectStructure_OnProjectChanged for removed nodes. The object
        /// type and name come from the project node, since the removed object may no longer be
        /// loadable.
        /// </summary>
        private void OnObjectMgr_ObjectRemoved (System.Type objectType, int iProjectHandle, Guid objectGuid, string objectName)
        {
            if (typeof(IAlarmClassObject).IsAssignableFrom(objectType))
            {
                ReloadAlarmClasses();
                return;
            }

            if (typeof(ITextListObject).IsAssignableFrom(objectType))
            {
                bool renew = false;

                try
                {
                    ITextListObject tl = this.AlarmGroupObjectToRead.TextList;
                    // When the removed object is the group's own list, matched by handle and GUID,
                    // the adapter becomes a NonExistingTextListAdapter that keeps the removed
                    // object's name for display.
                    if ((null != tl) && (tl.MetaObject.ProjectHandle == iProjectHandle))
                    {
                        if (tl.MetaObject.ObjectGuid.Equals(objectGuid))
                        {
                            _textListAdapter = new NonExistingTextListAdapter(objectName);
                            renew = true;
                        }
                    }
                }
                catch (TextListNotFoundException exc)
                {
                    // A group whose text list can no longer be resolved also gets a non-existing
                    // adapter, here named after the list the exception reports.
                    renew = true;
                    _textListAdapter = new NonExistingTextListAdapter(exc.TextListName);
                }

                if (renew)
                {
                    _alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
                    _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
                }

                LoadTextlists();
                return;
            }

            if (typeof(IAlarmStorageObject).IsAssignableFrom(objectType))
            {
                // The storage list is reloaded first, so the view's choices no longer contain the
                // removed object before the group's own storage is checked.
                LoadStorageObjects();

                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToRead;
                IAlarmStorageObject alarmStorageObject = null;
                try
                {
                    // Resolves the group's storage inside the project being edited. A missing
                    // storage only leaves alarmStorageObject null, which skips the clearing step.
                    alarmStorageObject = alarmGroupObject.GetAlarmStorage(_nProjectHandle);
                }
                catch (AlarmStorageNotFoundException)
                {
                    ;
                }

                if ((null != alarmStorageObject) && (alarmStorageObject.MetaObject.ProjectHandle == iProjectHandle))
                {
                    if (alarmStorageObject.MetaObject.ObjectGuid.Equals(objectGuid))
                    {
                        // Passing null goes through StorageObjectChanged. With a modifiable
                        // object, this records an undoable change from the current storage to
                        // none; otherwise the view is reset to the stored value.
                        StorageObjectChanged(null); //clear the view
                    }
                }
            }
        }

        /// <summary>
        /// Processes each change in the batch in order and dispatches it by action to the added,
        /// removed or modified handler. The view may therefore be refreshed several times for one
        /// event.
        /// </summary>
        private void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
        {
            for (int i = 0; i < e.Changes.Length; i++)
            {
                IPSNode node = e.Changes[i].AffectedNode;

                switch (e.Changes[i].Action)
                {
                    case PSChangeAction.Added:
                        {
                            this.OnObjectMgr_ObjectAdded(node.ProjectHandle, node.ObjectGuid);
                        }
                        break;

                    case PSChangeAction.Removed:
                        {
                            this.OnObjectMgr_ObjectRemoved(node.ObjectType, node.ProjectHandle, node.ObjectGuid, node.GetName(false));
                        }
                        break;

                    case PSChangeAction.Modified:
                        {
                            this.OnObjectMgr_ObjectModified(node.ProjectHandle, node.ObjectGuid);
                        }
                        break;

                    // Other change actions are ignored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pushes the storage list to the view first and then the group's current storage. A
        /// storage that cannot be resolved is reported as an error at the storage provider position
        /// instead.
        /// </summary>
        private void LoadStorageObjects ()
        {
            IAlarmStorageObject[] alarmStorageObjects = DetermineStorageObjects();
            _alarmGroupObjectEditorModelListener.SetStorageObjects(alarmStorageObjects);

            IAlarmStorageObject alarmStorage = null;
            try
            {
                alarmStorage = this.AlarmGroupObjectToRead.GetAlarmStorage(_nProjectHandle);
                _alarmGroupObjectEditorModelListener.StorageObjectChanged(alarmStorage);
            }
            catch (AlarmStorageNotFoundException exc)
            {
                HandleAlarmStorageNotFoundException(exc);
            }
        }

        /// <summary>
        /// Builds one DefaultTextListAdapter per project text list, sorts them by Name, and sends
        /// them as the view's choices. When no text lists exist the choices are left unchanged, but
        /// the current adapter is always sent.
        /// </summary>
        private void LoadTextlists ()
        {
            ITextListObject[] textlists = DetermineTextlists();
            if (null != textlists)
            {
                List<DefaultTextListAdapter> textListAdapters = new List<DefaultTextListAdapter>();
                for (int i = 0; i < textlists.Length; i++)
                {
                    textListAdapters.Add(new DefaultTextListAdapter(textlists[i]));
                }

                textListAdapters.Sort(new DefaultTextListAdapterComparer());

                ITextListAdapter[] textListAdaptersArray = textListAdapters.ToArray();
                _alarmGroupObjectEditorModelListener.SetTextListNames(textListAdaptersArray);
            }

            _alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);
        }

        /// <summary>
        /// The cache is always refreshed. The table model and view are updated only once a table
        /// model exists, because before that point CreateAlarmsTableModel will pick up the new
        /// classes itself.
        /// </summary>
        private void ReloadAlarmClasses ()
        {
            _alarmClasses = DetermineAlarmClasses();
            if (null != _alarmTreeTableModel)
            {
                _alarmTreeTableModel.SetAlarmClasses(_alarmClasses);
                _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
            }
        }

        /// <summary>
        /// Only row changes in columns 0 and 1 matter here. Any other column is ignored.
        /// </summary>
        private void OnTextListRowChanged(object sender, TextListRowChangedEventArgs e)
        {
            if (0 == e.ColumnIndex || 1 == e.ColumnIndex)
            {
                bool renew = false;

                try
                {
                    ITextListObject tl = this.AlarmGroupObjectToRead.TextList;
                    Guid tlObjectGuid = tl.MetaObject.ObjectGuid;
                    int tlProjectHandle = tl.MetaObject.ProjectHandle;

                    // Reacts only to rows of the group's own text list, matched by project handle
                    // and object GUID.
                    if (tlProjectHandle == e.ProjectHandle && tlObjectGuid.Equals(e.ObjectGuid))
                    {
                        //the concerning textlist has been modified...
                        //update the textlist-editor if it is opened.
                        IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews();
                        if (null != editorViews)
                        {
                            bool found = false;
                            int i = 0;

                            // Scans the open editor views for the first one editing this text
                            // list. i stops at the match, so editorViews[i] below is that editor.
                            while (!found && (i < editorViews.Length))
                            {
                                if (editorViews[i].Editor.ObjectGuid.Equals(tlObjectGuid) &&
                                    (editorViews[i].Editor.ProjectHandle == tlProjectHandle))
                                {
                                    found = true;
                                }
                                else
                                {
                                    i++;
                                }
                            }

                            if (found)
                            {
                                // The open editor saves first, so the reload that follows reads
                                // its pending edits and not the last stored state.
                                editorViews[i].Editor.Save(true); //commits intermediate state into textlist-object (ImplicitModifying - without undo)
                            }
                        }

                        //reload the adapter...
                        tl = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(tlProjectHandle, tlObjectGuid).Object;
                        _textListAdapter = new DefaultTextListAdapter(tl);
                        renew = true;
                    }
                }
                catch (TextListNotFoundException exc)
                {
                    // A missing text list is shown as a non-existing adapter with an error at the
                    // name position. renew stays false, so the table model is not set again.
                    _textListAdapter = new NonExistingTextListAdapter(exc.TextListName);
                    string stErrMsg = String.Format(Strings.TextListNotFound_Error, exc.TextListName);
                    AddErrorMessage(stErrMsg, EditorPosition.Name);
                }

                if (renew)
                {
                    // Only the table model is set again here, so the cells pick up the changed
                    // texts. SetTextListName is not called.
                    _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
                }
            }
        }

        #endregion construction and destruction


        #region IAlarmGroupObjectEditorViewListener Member

        /// <summary>
        /// Clears the flag before unsubscribing, so OnObjectMgr_ObjectModified also stops
        /// rebuilding the adapter while detached.
        /// </summary>
        public void DetachFromTextlistChangedEvent()
        {
            _xAttachedToTextlistChangedEvent = false;
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= new TextListRowEventHandler(OnTextListRowChanged);
        }

        /// <summary>
        /// Sets the flag and subscribes the row handler again. Each call adds another subscription,
        /// so calls should pair with DetachFromTextlistChangedEvent.
        /// </summary>
        public void AttachToTextlistChangedEvent()
        {
            _xAttachedToTextlistChangedEvent = true;
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged += new TextListRowEventHandler(OnTextListRowChanged);
        }

        /// <summary>
        /// Blocks edits while the base class is reloading (_bDuringReload) and when no readable
        /// object is available. Most view callbacks return without effect when it is false.
        /// </summary>
        private bool CanApplyChange
        {
            get
            {
                return (!_bDuringReload) && (null != this.AlarmGroupObjectToRead);
            }
        }

        /// <summary>
        /// Maps the selected row indices to top-level tree nodes and drops the empty nodes. It
        /// returns null, never an empty array, when nothing real is selected. For example, if rows
        /// 0 and 3 are selected and row 3 is the empty row, only node 0 is returned.
        /// </summary>
        private AlarmTreeTableNode[] SelectedNodes
        {
            get
            {
                AlarmTreeTableNode[] nodes = null;

                if ((null != _selectedAlarms) && (0 != _selectedAlarms.Length))
                {
                    List<AlarmTreeTableNode> newNodes = new List<AlarmTreeTableNode>();
                    for (int i = 0; i < _selectedAlarms.Length; i++)
                    {
                        AlarmTreeTableNode node =
                            (AlarmTreeTableNode)_alarmTreeTableModel.Sentinel.GetChild(_selectedAlarms[i]);
                        if (!node.IsEmpty)
                        {
                            newNodes.Add(node);
                        }
                    }

                    if (0 < newNodes.Count)
                    {
                        nodes = newNodes.ToArray();
                    }
                }

                return nodes;
            }
        }

        /// <summary>
        /// Yields an observation type only when exactly one non-empty node is selected. Multiple
        /// selections, or no selection, give null.
        /// </summary>
        private IObservationType SelectedObservationType
        {
            get
            {
                AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;
                IObservationType observationType = null;
                if ((null != selectedNodes) && (1 == selectedNodes.Length))
                {
                    observationType = selectedNodes[0].Alarm.ObservationType;
                }

                return observationType;
            }
        }

        /// <summary>
        /// Gathers every alarm class object in the project and narrows them with
        /// FilterMyApplicationOrPoolObjects. When none are left, it reports an error and returns
        /// null; otherwise it returns the classes that are not template objects, which may be an
        /// empty array.
        /// </summary>
        private IAlarmClassObject[] DetermineAlarmClasses()
        {
            IAlarmClassObject[] alarmClasses = null;

            List<IObject> alarmClassObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_nProjectHandle, typeof(IAlarmClassObject)); 
            alarmClassObjects = FilterMyApplicationOrPoolObjects(alarmClassObjects);
            if (0 == alarmClassObjects.Count)
            {
                AddErrorMessage(Strings.NoAlarmClasses_Error, 0);
            }
            else
            {
                List<IAlarmClassObject> filteredAlarmClasses = new List<IAlarmClassObject>();
                for (int i = 0; i < alarmClassObjects.Count; i++)
                {
                    if (!(alarmClassObjects[i] is IAlarmClassTemplateObject))
                    {
                        filteredAlarmClasses.Add((IAlarmClassObject)alarmClassObjects[i]);
                    }
                }

                alarmClasses = filteredAlarmClasses.ToArray();
            }

            return alarmClasses;
        }

        /// <summary>
        /// Also writes the result into _alarmStorageObjects, so AlarmStorageObjects reflects the
        /// latest lookup. It returns null when the filter leaves no storage objects.
        /// </summary>
        private IAlarmStorageObject[] DetermineStorageObjects()
        {
            _alarmStorageObjects = null;

            List<IObject> storageObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_nProjectHandle, typeof(IAlarmStorageObject));
            storageObjects = FilterMyApplicationOrPoolObjects(storageObjects);
            if (0 != storageObjects.Count)
            {
                _alarmStorageObjects = new IAlarmStorageObject[storageObjects.Count];
                for (int i = 0; i < storageObjects.Count; i++)
                {
                    _alarmStorageObjects[i] = (IAlarmStorageObject)storageObjects[i];
                }
            }

            return _alarmStorageObjects;
        }

        /// <summary>
        /// Returns the filtered text list objects of the project, or null when none remain.
        /// LoadTextlists then leaves the view's choice list as it was.
        /// </summary>
        private ITextListObject[] DetermineTextlists()
        {
            ITextListObject[] textlists = null;

            List<IObject> textlistObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(_nProjectHandle, typeof(ITextListObject));
            textlistObjects = FilterMyApplicationOrPoolObjects(textlistObjects);
            if (0 != textlistObjects.Count)
            {
                textlists = new ITextListObject[textlistObjects.Count];
                for (int i = 0; i < textlistObjects.Count; i++)
                {
                    textlists[i] = (ITextListObject)textlistObjects[i];
                }
            }

            return textlists;
        }

        /// <summary>
        /// Anything the base class allows wins. Delete, copy and cut need at least one selected
        /// non-empty node, while paste only needs some selected row, which may be the empty row.
        /// Select all is always available.
        /// </summary>
        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (base.CanExecuteStandardCommand(commandGuid))
            {
                return true;
            }
            else if ((Common.Guids.EDIT_DELETE == commandGuid) || (Common.Guids.EDIT_COPY == commandGuid) ||
                (Common.Guids.EDIT_CUT == commandGuid))
            {
                return (null != SelectedNodes);
            }
            else if (Common.Guids.EDIT_PASTE == commandGuid)
            {
                return ((null != _selectedAlarms) && (0 != _selectedAlarms.Length));
            }
            else if (Common.Guids.EDIT_SELECT_ALL == commandGuid)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base command runs first. Cut copies the selection before deleting it, so the
        /// clipboard holds the alarms that are then removed.
        /// </summary>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            base.ExecuteStandardCommand(commandGuid);

            if (Common.Guids.EDIT_DELETE == commandGuid)
            {
                Delete();
            }
            else if(Common.Guids.EDIT_COPY == commandGuid)
            {
                CopyToClipboard();
            }
            else if(Common.Guids.EDIT_CUT == commandGuid)
            {
                CopyToClipboard();
                Delete();
            }
            else if(Common.Guids.EDIT_PASTE == commandGuid)
            {
                PasteFromClipboard();
            }
            else if (Common.Guids.EDIT_SELECT_ALL == commandGuid)
            {
                SelectAll();
            }
        }

        /// <summary>
        /// The base call sets the project handle, application GUID and meta object used below. The
        /// four IntelliSense setups give the deactivation, digital, numeric and any-type
        /// observation fields their input assistants for that application.
        /// </summary>
        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            base.SetObject(nProjectHandle, objectGuid);

            _alarmGroupObjectEditorModelListener.InitializeIntellisenseDeactivationAlarmGroup(
                _nProjectHandle,
                _applObjectGuid,
                InputAssistantHelper.DeactivationExpressionInputAssistant,
                InputAssistantHelper.DeactivationExpressionIntelliSense);

            _alarmGroupObjectEditorModelListener.InitializeIntellisenseDigitalObservation(
                _nProjectHandle,
                _applObjectGuid,
                InputAssistantHelper.DigitalObservationExpressionInputAssistant,
                InputAssistantHelper.DigitalObservationExpressionIntelliSense);

            _alarmGroupObjectEditorModelListener.InitializeIntellisenseNumericObservation(
                _nProjectHandle, 
                _applObjectGuid, 
                InputAssistantHelper.NumericLimitExpressionInputAssistant,
                InputAssistantHelper.NumericLimitExpressionIntelliSense);

            _alarmGroupObjectEditorModelListener.InitializeIntellisenseAnyTypeObservation(
                _nProjectHandle, 
                _applObjectGuid, 
                InputAssistantHelper.AnyTypeExpressionInputAssistant,
                InputAssistantHelper.AnyTypeExpressionIntelliSense);

            // A group whose text list is missing still opens, with a non-existing adapter and an
            // error at the name position.
            try
            {
                ITextListObject tl = this.AlarmGroupObjectToRead.TextList;
                _textListAdapter = new DefaultTextListAdapter(tl);
            }
            catch (TextListNotFoundException exc)
            {
                _textListAdapter = new NonExistingTextListAdapter(exc.TextListName);
                string stErrMsg = String.Format(Strings.TextListNotFound_Error, exc.TextListName);
                AddErrorMessage(stErrMsg, EditorPosition.Name);
            }

            _alarmGroupObjectEditorModelListener.SetTextListName(_textListAdapter);

            if (null == _projectStructure) //= weder einmal das Projekt-Structure-Objekt holen noch ein zweites mal einhaengen...
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
            }
            else
            {
                _projectStructure.Changed -= new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
            }

            // The handler is removed and added again, so that repeated SetObject calls leave
            // exactly one subscription on the structure first fetched.
            if (null != _projectStructure)
            {
                _projectStructure.Changed += new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
            }
        }

        /// <summary>
        /// Does nothing when the text is unchanged. Without a modifiable object, the view is reset
        /// to the stored deactivation; otherwise the old and new values go into an undoable
        /// ChangeDeactivationAction.
        /// </summary>
        public void DeactivationChanged(string stDeactivation)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToRead;
                if (alarmGroupObject.Deactivation != stDeactivation)
                {
                    IAlarmGroupObject alarmGroupObjectModify = this.AlarmGroupObjectToModify;
                    if (null == alarmGroupObjectModify)
                    {
                        _alarmGroupObjectEditorModelListener.DeactivationChanged(alarmGroupObject.Deactivation);
                    }
                    else
                    {
                        IUndoableAction changeDeactivationAction = new Actions.ChangeDeactivationAction(
                            alarmGroupObjectModify.Deactivation, 
                            stDeactivation, 
                            this,
                            _alarmGroupObjectEditorModelListener);

                        ExecuteUndoableAction(changeDeactivationAction);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the new row indices and then refreshes the detail view. Unless exactly one
        /// non-empty node is selected, the detail view is reset to an undefined sub-object.
        /// </summary>
        public void SelectedAlarmsChanged(int[] selection)
        {
            _selectedAlarms = selection;

            IObservationType observationType = this.SelectedObservationType;
            if (null == observationType)
            {
                _alarmGroupObjectEditorModelListener.ActivateDetailView(SubObject.SubObjectUndefined, null);
            }
            else
            {
                Actions.Alarm.ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(observationType, _alarmGroupObjectEditorModelListener);
            }
        }

        /// <summary>
        /// Treats two nulls as equal and any null versus non-null pair as a change; two non-null
        /// values are compared with Equals. A change without a modifiable object resets the view to
        /// the stored storage, or null if it could not be resolved.
        /// </summary>
        public void StorageObjectChanged(IAlarmStorageObject storageObject)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroup = this.AlarmGroupObjectToRead;
                IAlarmStorageObject alarmStorage = null;
                try
                {
                    alarmStorage = alarmGroup.GetAlarmStorage(_nProjectHandle);
                }
                catch (AlarmStorageNotFoundException exc)
                {
                    HandleAlarmStorageNotFoundException(exc);
                }

                if (((null == alarmStorage) && (null != storageObject)) ||
                    ((null != alarmStorage) && (null == storageObject)) ||
                    ((null != alarmStorage) && (null != storageObject) && (!alarmStorage.Equals(storageObject))))
                {
                    IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                    if (null == alarmGroupObject)
                    {
                        _alarmGroupObjectEditorModelListener.StorageObjectChanged(alarmStorage);
                    }
                    else
                    {
                        IUndoableAction changeAlarmStorageAction = new Actions.ChangeAlarmStorageAction(
                            alarmStorage, 
                            storageObject, 
                            this,
                            _alarmGroupObjectEditorModelListener);

                        ExecuteUndoableAction(changeAlarmStorageAction);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the adapter's text list object with the group's current list, using the same
        /// null rules as StorageObjectChanged. Without a modifiable object, the view is reset only
        /// when the group still has a list; with one, an undoable ChangeTextListAction records the
        /// switch.
        /// </summary>
        public void TextListChanged(ITextListAdapter textListAdapter)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroup = this.AlarmGroupObjectToRead;
                ITextListObject newTextlist = textListAdapter.TextListObject;
                ITextListObject textlist = null;
                try
                {
                    textlist = alarmGroup.TextList;
                }
                catch(TextListNotFoundException)
                {
                    ;
                }

                if (((null == textlist) && (null != newTextlist)) ||
                    ((null != textlist) && (null == newTextlist)) ||
                    ((null != textlist) && (null != newTextlist) && (!textlist.Equals(newTextlist))))
                {
                    IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                    if (null == alarmGroupObject)
                    {
                        if (null != textlist)
                        {
                            DefaultTextListAdapter defaultAdapter = new DefaultTextListAdapter(textlist);
                            _alarmGroupObjectEditorModelListener.SetTextListName(defaultAdapter);
                        }
                    }
                    else
                    {
                        IUndoableAction changeTextlistAction = new Actions.ChangeTextListAction(
                            textlist,
                            newTextlist,
                            this,
                            _alarmGroupObjectEditorModelListener);

                        ExecuteUndoableAction(changeTextlistAction);
                    }
                }
            }
        }

        /// <summary>
        /// Called with 0 by CreateAlarmsTableModel, so a newly built table always starts sorted by
        /// its first column.
        /// </summary>
        public void SortingChanged(int iSortColumn)
        {
            _alarmTreeTableModel.SortByColumn(iSortColumn);
        }


        #region IAlarmGroupObjectModel members - expression

        /// <summary>
        /// The observation and node come from DetermineExpressionUndoableParameters and may both be
        /// null when the selection does not fit. The action factory receives them as they are. The
        /// observationType argument is not used; the type is read from the selection instead.
        /// </summary>
        public void ObservedExpressionChanged(ObservationType observationType, string stExpression)
        {
            AlarmTreeTableNode selectedNode = null;

            IExpressionObservation expressionObservation;
            DetermineExpressionUndoableParameters(out expressionObservation, out selectedNode);

            IUndoableAction observationTypesExpressionChanged = Actions.ObservationTypes.ChangeObservedExpressionAction.CreateAction(
                expressionObservation,
                selectedNode,
                stExpression,
                this,
                _alarmGroupObjectEditorModelListener);
            ExecuteUndoableAction(observationTypesExpressionChanged);
        }

        #endregion


        #region IAlarmGroupObjectModel members - single comparison

        /// <summary>
        /// Like the other observation callbacks, it resolves the single-comparison observation and
        /// node from the current selection and runs the action the factory builds from them.
        /// </summary>
        public void CompareOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            AlarmTreeTableNode selectedNode = null;
            IUndoableAction changeObservationTypesCompareOperatorAction = null;
            ISingleComparisonObservation singleComparisonObservation;
            DetermineSingleComparisonUndoableParameters(out singleComparisonObservation, out selectedNode);
            changeObservationTypesCompareOperatorAction = Actions.ObservationTypes.ChangeSingleComparisonAction.CreateAction(singleComparisonObservation, selectedNode, operatorAdapter, this, _alarmGroupObjectEditorModelListener);
            ExecuteUndoableAction(changeObservationTypesCompareOperatorAction);
        }

        public void CompareExpressionChanged(ObservationType observationType, string stExpression)
        {
            AlarmTreeTableNode selectedNode = null;
            IUndoableAction changeObservationTypesCompareExpressionAction = null;
            ISingleComparisonObservation singleComparisonObservation;
            DetermineSingleComparisonUndoableParameters(out singleComparisonObservation, out selectedNode);
            changeObservationTypesCompareExpressionAction = Actions.ObservationTypes.ChangeExpressionToCompareAction.CreateAction(singleComparisonObservation, selectedNode, stExpression, this, _alarmGroupObjectEditorModelListener);
            ExecuteUndoableAction(changeObservationTypesCompareExpressionAction);
        }

        #endregion


        #region IAlarmGroupObjectModel members - hysteresis

        /// <summary>
        /// Resolves a hysteresis-supporting observation from the selection before building the
        /// change action.
        /// </summary>
        public void HysteresisExpressionChanged(ObservationType observationType, string stExpression)
        {
            AlarmTreeTableNode selectedNode = null;

            IHysteresisSupportingObservation hysteresisSupportingObservation;
            DetermineHysteresisUndoableParameters(out hysteresisSupportingObservation, out selectedNode);

            IUndoableAction observationTypesHysteresisChanged = Actions.ObservationTypes.ChangeHysteresisAction.CreateAction(
                hysteresisSupportingObservation,
                selectedNode,
                stExpression,
                this,
                _alarmGroupObjectEditorModelListener);
            ExecuteUndoableAction(observationTypesHysteresisChanged);
        }

        #endregion


        #region IAlarmGroupObjectModel members - area

        /// <summary>
        /// The four area-bound callbacks all resolve an IAreaObservation and the selected node in
        /// the same way. They differ only in which bound, and which operator or expression, the
        /// action changes.
        /// </summary>
        public void LowerBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            AlarmTreeTableNode selectedNode = null;

            IAreaObservation areaObservation;
            DetermineAreaUndoableParameters(out areaObservation, out selectedNode);

            IUndoableAction observationTypesLowerBoundComparisonChanged = Actions.ObservationTypes.ChangeLowerBoundComparisonAction.CreateAction(
                areaObservation,
                selectedNode, 
                operatorAdapter,
                this,
                _alarmGroupObjectEditorModelListener);

            ExecuteUndoableAction(observationTypesLowerBoundComparisonChanged);
        }

        public void LowerBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
            AlarmTreeTableNode selectedNode = null;

            IAreaObservation areaObservation;
            DetermineAreaUndoableParameters(out areaObservation, out selectedNode);

            IUndoableAction observationTypesLowerBoundExpressionChanged = Actions.ObservationTypes.ChangeLowerBoundExpressionAction.CreateAction(
                areaObservation,
                selectedNode,
                stExpression,
                this,
                _alarmGroupObjectEditorModelListener);

            ExecuteUndoableAction(observationTypesLowerBoundExpressionChanged);
        }

        public void UpperBoundOperatorChanged(ObservationType observationType, OperatorAdapter operatorAdapter)
        {
            AlarmTreeTableNode selectedNode = null;

            IAreaObservation areaObservation;
            DetermineAreaUndoableParameters(out areaObservation, out selectedNode);

            IUndoableAction observationTypesUpperBoundComparisonChanged = Actions.ObservationTypes.ChangeUpperBoundComparisonAction.CreateAction(
                areaObservation,
                selectedNode, 
                operatorAdapter,
                this,
                _alarmGroupObjectEditorModelListener);

            ExecuteUndoableAction(observationTypesUpperBoundComparisonChanged);
        }

        public void UpperBoundExpressionChanged(ObservationType observationType, string stExpression)
        {
            AlarmTreeTableNode selectedNode = null;

            IAreaObservation areaObservation;
            DetermineAreaUndoableParameters(out areaObservation, out selectedNode);

            IUndoableAction observationTypesUpperBoundExpressionChanged = Actions.ObservationTypes.ChangeUpperBoundExpressionAction.CreateAction(
                areaObservation,
                selectedNode,
                stExpression,
                this,
                _alarmGroupObjectEditorModelListener);

            ExecuteUndoableAction(observationTypesUpperBoundExpressionChanged);
        }

        #endregion

        /// <summary>
        /// The base cleanup runs first, then this controller's subscriptions are removed, so the
        /// finalizer later finds nothing left to detach.
        /// </summary>
        public override void PresentationLayerDisposed()
        {
            base.PresentationLayerDisposed();
            UnregisterEventHandler();
        }

        #endregion

        #region IAlarmGroupObjectModel Member

        public IAlarmStorageObject[] AlarmStorageObjects
        {
            get
            {
                return _alarmStorageObjects;
            }
        }

        /// <summary>
        /// Asks the user first, with No as the default answer. A latch variable is added only on
        /// Yes, and only when edits are allowed and a modifiable object exists.
        /// </summary>
        public void AddLatchVariable()
        {
            PromptResult pr = APEnvironment.MessageService.Prompt(Strings.AddLatchVariable_Message, PromptChoice.YesNo, PromptResult.No, "AddLatchVariable_Message");
            if (pr == PromptResult.Yes)
            {
                if (this.CanApplyChange)
                {
                    IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                    if (null != alarmGroupObject)
                    {
                        IUndoableAction addLatchVariableAction = new Actions.AddLatchVariableAction(this,
                            _alarmGroupObjectEditorModelListener);
                        ExecuteUndoableAction(addLatchVariableAction);
                    }
                }
            }
        }

        /// <summary>
        /// Index values 0 to 2 are refused, so only latch variables after the third can be removed.
        /// </summary>
        public void RemoveLatchVariable(int iSelectedLatchVarIndex)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                if ((null != alarmGroupObject) &&
                    (2 < iSelectedLatchVarIndex))
                {

                    IUndoableAction removeLatchVariable = new Actions.RemoveLatchVariableAction(this,
                        _alarmGroupObjectEditorModelListener, iSelectedLatchVarIndex);

                    ExecuteUndoableAction(removeLatchVariable);
                }
            }
        }

        /// <summary>
        /// Adds a message column through an undoable action, under the same edit and
        /// modifiable-object checks as the other structural changes.
        /// </summary>
        public void AddMessage()
        {
            if(this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                if(null != alarmGroupObject)
                {
                    IUndoableAction addMessage = new Actions.AddMessageAction(
                        this,
                        _alarmGroupObjectEditorModelListener);

                    ExecuteUndoableAction(addMessage);
                }
            }
        }

        /// <summary>
        /// Index values 0 and 1 are refused, so the first two message entries cannot be removed.
        /// </summary>
        public void RemoveMessage(int iSelectedMessageIndex)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                if ((null != alarmGroupObject) &&
                    (2 <= iSelectedMessageIndex))
                {

                    IUndoableAction removeMessage = new Actions.RemoveMessageAction(this,
                        _alarmGroupObjectEditorModelListener, 
                        iSelectedMessageIndex);

                    ExecuteUndoableAction(removeMessage);
                }
            }
        }

        /// <summary>
        /// The cast succeeds only when exactly one node is selected, so selectedNodes[0] is that
        /// node whenever this branch runs. If the cast fails or edits are blocked, selectedNode
        /// stays null.
        /// </summary>
        private void DetermineExpressionUndoableParameters(
            out IExpressionObservation expressionObservation,
            out AlarmTreeTableNode selectedNode)
        {
            expressionObservation = this.SelectedObservationType as IExpressionObservation;
            selectedNode = null;

            if ((null != expressionObservation) && this.CanApplyChange)
            {
                AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;
                selectedNode = selectedNodes[0];
            }
        }

        /// <summary>
        /// Follows the same rule as the expression variant: the node is filled in only for a single
        /// selection whose type supports single comparison, and only while edits are allowed.
        /// </summary>
        private void DetermineSingleComparisonUndoableParameters(
            out ISingleComparisonObservation singleComparisonObservation,
            out AlarmTreeTableNode selectedNode)
        {
            singleComparisonObservation = this.SelectedObservationType as ISingleComparisonObservation;
            selectedNode = null;

            if ((null != singleComparisonObservation) && this.CanApplyChange)
            {
                AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;
                selectedNode = selectedNodes[0];
            }
        }

        private void DetermineHysteresisUndoableParameters(
            out IHysteresisSupportingObservation hysteresisSupportingObservation,
            out AlarmTreeTableNode selectedNode)
        {
            hysteresisSupportingObservation = this.SelectedObservationType as 
                IHysteresisSupportingObservation;
            selectedNode = null;

            if ((null != hysteresisSupportingObservation) && this.CanApplyChange)
            {
                AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;
                selectedNode = selectedNodes[0];
            }
        }

        private void DetermineAreaUndoableParameters(
            out IAreaObservation areaObservation,
            out AlarmTreeTableNode selectedNode)
        {
            areaObservation = this.SelectedObservationType as IAreaObservation;
            selectedNode = null;

            if ((null != areaObservation) && this.CanApplyChange)
            {
                AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;
                selectedNode = selectedNodes[0];
            }
        }

        /// <summary>
        /// Hands over both the raw row indices and the resolved non-empty nodes. Without a
        /// modifiable object, nothing is deleted.
        /// </summary>
        private void Delete()
        {
            if (null != this.GetObjectToModify())
            {
                IUndoableAction deleteAlarmTreeTableNodeAction = new Actions.Alarm.DeleteAlarmTreeTableNodeAction(_selectedAlarms, SelectedNodes, this, _alarmGroupObjectEditorModelListener);
                ExecuteUndoableAction(deleteAlarmTreeTableNodeAction);
            }
        }

        /// <summary>
        /// Selects every row index, including empty ones; for a RowCount of 3 the selection becomes
        /// 0, 1 and 2. The view is then told to select all.
        /// </summary>
        private void SelectAll()
        {
            int iCount = _alarmTreeTableModel.RowCount;
            _selectedAlarms = new int[iCount];
            for (int i = 0; i < iCount; i++)
            {
                _selectedAlarms[i] = i;
            }

            _alarmGroupObjectEditorModelListener.SelectAll();
        }

        private bool CanPaste()
        {
            bool bCanPaste = IsClipboardDataOfFormat("Alarms");
            return bCanPaste;
        }

        /// <summary>
        /// Copies the alarms of the selected non-empty nodes together with the group's text list.
        /// The text list is null when it is missing or the object is not an alarm group. The wait
        /// cursor is reset in the finally block even if copying fails.
        /// </summary>
        private void CopyToClipboard()
        {
            AlarmTreeTableNode[] nodes = this.SelectedNodes;
            if (null != nodes)
            {
                IAlarm[] selectedObjects = new IAlarm[nodes.Length];
                for (int i = 0; i < nodes.Length; i++)
                {
                    selectedObjects[i] = nodes[i].Alarm;
                }

                try
                {
                    _alarmGroupObjectEditorModelListener.ShowWaitCursor(true);

                    ITextListObject textlist = null;
                    IAlarmGroupObject alarmGroup = _metaObject.Object as IAlarmGroupObject;
                    if (null != alarmGroup)
                    {
                        try
                        {
                            textlist = alarmGroup.TextList;
                        }
                        catch (TextListNotFoundException)
                        {
                            ;
                        }
                    }

                    AlarmClipboardData data =
                        new AlarmClipboardData(selectedObjects, textlist);
                    CopyToClipboard(data);
                }
                finally
                {
                    _alarmGroupObjectEditorModelListener.ShowWaitCursor(false);
                }
            }
        }

        /// <summary>
        /// Inserts the clipboard alarms through one undoable action, and the wait cursor is always
        /// reset. With no single selection the insertion point is the last row index and insertion
        /// is not after it; with exactly one selected node it goes after that node. For 5 rows and
        /// no selection: position 4, not after, and the selection is cleared afterwards because 5
        /// is greater than 1.
        /// </summary>
        private void PasteFromClipboard()
        {
            try
            {
                _alarmGroupObjectEditorModelListener.ShowWaitCursor(true);

                IClipboardData clipboardData = GetFromClipboard("Alarms");
                if (null != clipboardData)
                {
                    AlarmClipboardData alarmClipboardData = clipboardData as AlarmClipboardData;
                    if ((null != alarmClipboardData) && (null != alarmClipboardData.Alarms))
                    {
                        // Defaults to RowCount minus 1 and is replaced below when exactly one node
                        // is selected.
                        int iInsertionFocalWhere = _alarmTreeTableModel.RowCount - 1;
                        bool bInsertAfterFocalPoint = false;

                        bool bClearSelectionAfterInsertion = (1 < _alarmTreeTableModel.RowCount);
                        AlarmTreeTableNode[] nodes = this.SelectedNodes;
                        if ((null != nodes) && (1 == nodes.Length))
                        {
                            //only one element is selected at the moment...
                            bInsertAfterFocalPoint = true;
                            iInsertionFocalWhere = SelectedNodes[0].GetIndex(SelectedNodes[0]);
                        }

                        IUndoableAction pasteAlarms = new Actions.Alarm.InsertAlarmTreeTableNodeAction(
                            alarmClipboardData.Alarms, alarmClipboardData.TextList, iInsertionFocalWhere, bInsertAfterFocalPoint, bClearSelectionAfterInsertion, this, _alarmGroupObjectEditorModelListener);
                        ExecuteUndoableAction(pasteAlarms);
                    }
                }
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.ShowWaitCursor(false);
            }
        }

        /// <summary>
        /// Is used as the view's user input callback and ignores the character it is given. It
        /// returns true when no modifiable object can be obtained, which the view receives as its
        /// answer.
        /// </summary>
        private bool IsEditableObjectNotAvailable(char c)
        {
            bool bEditable = (null == this.AlarmGroupObjectToModify);
            return bEditable;
        }

        /// <summary>
        /// Asserts in debug builds that a readable meta object exists. The cast throws if the
        /// object is not an alarm group.
        /// </summary>
        public IAlarmGroupObject AlarmGroupObjectToRead
        {
            get
            {
                IMetaObject metaObject = GetObjectToRead();
                System.Diagnostics.Debug.Assert(null != metaObject);
                IAlarmGroupObject alarmGroupObjectRead = (IAlarmGroupObject)metaObject.Object;

                return alarmGroupObjectRead;
            }
        }

        /// <summary>
        /// The alarm classes must be loaded before CreateAlarmsTableModel, which passes
        /// _alarmClasses into the new table model. Storage and text list data are sent to the view
        /// before the table is built.
        /// </summary>
        protected override void LoadObjectForEditing()
        {
            _alarmClasses = DetermineAlarmClasses();
            LoadStorageObjects();
            LoadTextlists();

            IImagePoolSearcher imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
            imagePoolSearcher.Initialize(_nProjectHandle, _applObjectGuid, true);
            AlarmTreeTableModel.ImagePoolSearcher = imagePoolSearcher;

            IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToRead;

            _alarmGroupObjectEditorModelListener.DeactivationChanged(alarmGroupObject.Deactivation);

            IAlarm[] alarms = alarmGroupObject.Alarms;
            CreateAlarmsTableModel(alarms);

            // The view checks input through IsEditableObjectNotAvailable from now on.
            _alarmGroupObjectEditorModelListener.SetUserInputCallback(new UserInputCallback(IsEditableObjectNotAvailable));
        }

        /// <summary>
        /// Is called on load and can also be called from elsewhere in the assembly to rebuild the
        /// table for a new alarm array. It builds a new table model each time and attaches to its
        /// events.
        /// </summary>
        internal void CreateAlarmsTableModel(IAlarm[] alarms)
        {
            if ((null != alarms) && (0 < alarms.Length))
            {
                // The latch variable and message column counts come from the first alarm only. All
                // alarms in the group are expected to share that column layout.
                IAlarmColumnLookup2 lookup = Common.Utils.GetAlarmColumnLookup(alarms[0]);
                _iCountLatchVariables = lookup.CountLatchVariables;
                _iCountMessageIDs = lookup.CountMessageColumns;

            }

            _alarmTreeTableModel = new AlarmTreeTableModel(_possibleObservationTypes, _alarmClasses, alarms, this,
                _alarmGroupObjectEditorModelListener,
                _nProjectHandle, _applObjectGuid, _metaObject.ObjectGuid,
                InputAssistantHelper.DeactivationExpressionInputAssistant,
                InputAssistantHelper.DeactivationExpressionIntelliSense,
                InputAssistantHelper.LatchVariableInputAssistant,
                InputAssistantHelper.LatchVariableIntelliSense);

            SortingChanged(0);
            _alarmGroupObjectEditorModelListener.SetTableModel(_alarmTreeTableModel);
            AttachToModel();

            // The ID generator is reseeded with every alarm ID that parses as a long. For the IDs
            // "12", "abc" and "7", the values 12 and 7 are marked used and "abc" is skipped.
            _alarmIDGenerator.Reset();
            if (alarms != null)
            {
                for (int i = 0; i < alarms.Length; i++)
                {
                    long id;
                    if (long.TryParse(alarms[i].ID, out id))
                    {
                        _alarmIDGenerator.Use(id);
                    }
                }
            }
        }

        /// <summary>
        /// Results that are not an EditorPosition leave the focus unchanged.
        /// </summary>
        private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
        {
            if(e.Result is EditorPosition)
            {
                EditorPosition position = (EditorPosition)e.Result;
                _alarmGroupObjectEditorModelListener.SetFocus(position);
            }
        }
        
        /// <summary>
        /// Any exception while getting a modifiable object is swallowed and reported as null.
        /// Callers take null as "not editable" and either reset the view or do nothing.
        /// </summary>
        public IAlarmGroupObject AlarmGroupObjectToModify
        {
            get
            {
                IAlarmGroupObject alarmGroupObject = null;

                try
                {
                    IMetaObject metaObject = GetObjectToModify();
                    if (null != metaObject)
                    {
                        alarmGroupObject = (IAlarmGroupObject)metaObject.Object;
                    }
                }
                catch
                {
                    ;
                }

                return alarmGroupObject;
            }
        }

        public AlarmTreeTableModel AlarmTreeTableModel
        {
            get
            {
                return _alarmTreeTableModel;
            }
        }

        public ITextListAdapter TextListAdapter
        {
            get
            {
                return _textListAdapter;
            }
            set
            {
                _textListAdapter = value;
            }
        }

        public IUniqueIdGenerator AlarmIDGenerator
        {
            get
            {
                return _alarmIDGenerator;
            }
        }

        /// <summary>
        /// Parses each alarm ID the same way CreateAlarmsTableModel does and skips IDs that do not
        /// parse. The result is null when the group has no alarm array and empty when no ID parses.
        /// </summary>
        public long [] AlreadyUsedAlarmIDs
        {
            get
            {
                long[] nUsedIds = null;
                IAlarm[] alarms = this.AlarmGroupObjectToRead.Alarms;
                if (null != alarms)
                {
                    List<long> lUsedIds = new List<long>();
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        long id;
                        if (long.TryParse(alarms[i].ID, out id))
                        {
                            lUsedIds.Add(id);
                        }
                    }

                    nUsedIds = lUsedIds.ToArray();
                }

                return nUsedIds;
            }
        }

        public IAlarmClassObject[] AlarmClasses
        {
            get
            {
                return _alarmClasses;
            }
        }

        public int CountLatchVariables
        {
            get
            {
                return _iCountLatchVariables;
            }
            set
            {
                _iCountLatchVariables = value;
            }
        }

        public int CountMessages
        {
            get
            {
                return _iCountMessageIDs;
            }
            set
            {
                _iCountMessageIDs = value;
            }
        }

        #endregion


        #region event details - attach and detach methods

        /// <summary>
        /// Routes the model's add and change events to OnAlarmAdded and OnAlarmChanged, which turn
        /// them into undoable actions.
        /// </summary>
        private void AttachToModel()
        {
            _alarmTreeTableModel.AlarmAdded +=
                new AlarmTreeTableModel.AlarmEventHandler(OnAlarmAdded);
            _alarmTreeTableModel.AlarmChanged +=
                new AlarmTreeTableModel.AlarmEventHandler(OnAlarmChanged);
        }

        private void DetachFromModel()
        {
            if (null != _alarmTreeTableModel)
            {
                _alarmTreeTableModel.AlarmAdded -=
                    new AlarmTreeTableModel.AlarmEventHandler(OnAlarmAdded);
                _alarmTreeTableModel.AlarmChanged -=
                    new AlarmTreeTableModel.AlarmEventHandler(OnAlarmChanged);
            }
        }

        /// <summary>
        /// Only runs with a modifiable object. When column 1, the observation type column, was
        /// filled in for a node that has an alarm, the detail view is switched to match that
        /// observation type.
        /// </summary>
        private void OnAlarmAdded(AlarmTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != this.AlarmGroupObjectToModify)
            {
                IUndoableAction addAlarmTreeTableNodeAction = new Actions.Alarm.AddAlarmTreeTableNodeAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
                ExecuteUndoableAction(addAlarmTreeTableNodeAction);

                if ((1 == iCol) && (null != node.Alarm))
                {
                    Actions.Alarm.ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(node.Alarm.ObservationType, _alarmGroupObjectEditorModelListener);
                }
            }
        }

        /// <summary>
        /// Columns 0 to 5 map to fixed actions: ID, observation type, detail, deactivation, alarm
        /// class and message. Higher columns are resolved through the alarm's column lookup. A
        /// column that matches nothing leaves undoableAction null, so no action is run.
        /// </summary>
        private void OnAlarmChanged(AlarmTreeTableNode node, int iRow, int iCol, object value)
        {
            IUndoableAction undoableAction = null;
            switch (iCol)
            {
                case 0:
                    undoableAction = Actions.Alarm.ChangeAlarmIDTreeTableNodeAction.CreateAction(node, iCol, value, this, _alarmGroupObjectEditorModelListener);
                    break;

                case 1:
                    undoableAction = Actions.Alarm.ChangeAlarmObservationTypeTreeTableNodeAction.CreateAction(
                        node, 
                        iCol, 
                        value,
                        this,
                        _alarmGroupObjectEditorModelListener);
                    break;

                case 2:
                    undoableAction = Actions.Alarm.ChangeAlarmDetailTreeTableNodeAction.CreateAction(
                        node,
                        iCol,
                        value,
                        this,
                        _alarmGroupObjectEditorModelListener);
                    break;

                case 4:
                    undoableAction = Actions.Alarm.ChangeAlarmClassTreeTableNodeAction.CreateAction(
                        node,
                        iCol,
                        value,
                        this,
                        _alarmGroupObjectEditorModelListener);
                    break;

                case 5:
                    undoableAction = Actions.Alarm.ChangeAlarmMessageTreeTableNodeAction.CreateAction(
                        node,
                        iCol,
                        value,
                        this,
                        _alarmGroupObjectEditorModelListener);
                    break;

                case 3:
                    undoableAction = Actions.Alarm.ChangeAlarmDeactivationTreeTableNodeAction.CreateAction(
                        node,
                        iCol,
                        value,
                        this,
                        _alarmGroupObjectEditorModelListener);
                    break;

                default:
                    {
                        // Looks up the min pending time and priority columns for this alarm's
                        // layout. Latch variable and additional message columns are recognised by
                        // the lookup, which also reports their index within their own group.
                        IAlarmColumnLookup2 lookup = Common.Utils.GetAlarmColumnLookup(node.Alarm);
                        int iMinPendingTimeColumnIndex = lookup.GetColumnIndex(AlarmProperty.MINPENDINGTIME);
                        int iHigherPrioAlarmColumnIndex = lookup.GetColumnIndex(AlarmProperty.PRIORITY);
                        int iLatchVariableIndex = -1;
                        int iMessageColumnIndex = -1;

                        if (iCol == iMinPendingTimeColumnIndex)
                        {
                            undoableAction = Actions.Alarm.ChangeAlarmMinPendingTimeTreeTableNodeAction.CreateAction(
                                node,
                                iCol, 
                                value,
                                this,
                                _alarmGroupObjectEditorModelListener);
                        }
                        else if (lookup.IsLatchVariable(iCol, out iLatchVariableIndex))
                        {
                            // The latch variable index is narrowed to a byte.
                            undoableAction = Actions.Alarm.ChangeAlarmLatchVariableTreeTableNodeAction.CreateAction(
                                node,
                                iCol,
                                value,
                                (System.Byte)iLatchVariableIndex,
                                this,
                                _alarmGroupObjectEditorModelListener);
                        }
                        else if (iCol == iHigherPrioAlarmColumnIndex)
                        {
                            undoableAction = Actions.Alarm.ChangeHigherPrioAlarmTreeTableNodeAction.CreateAction(
                                node,
                                iCol,
                                value,
                                this,
                                _alarmGroupObjectEditorModelListener);
                        }
                        else if(lookup.IsMessageColumn(iCol, out iMessageColumnIndex))
                        {
                            undoableAction = Actions.Alarm.ChangeAlarmAdditionalMessageTreeTableNodeAction.CreateAction(
                                node,
                                iCol,
                                iMessageColumnIndex,
                                value,
                                this,
                                _alarmGroupObjectEditorModelListener);
                        }
                    }
                    break;
            }

            if (null != undoableAction)
            {
                ExecuteUndoableAction(undoableAction);
            }
        }

        /// <summary>
        /// Formats the missing storage's name into the error text, logs it at the storage provider
        /// position, and shows the same text in the view.
        /// </summary>
        private void HandleAlarmStorageNotFoundException(AlarmStorageNotFoundException asnfex)
        {
            string stErrMsg = String.Format(Strings.AlarmStorageNotFound_Error, asnfex.AlarmStorageName);
            AddErrorMessage(stErrMsg, EditorPosition.StorageProvider);
            _alarmGroupObjectEditorModelListener.StorageObjectNotFound(stErrMsg);
        }

        #endregion

        /// <summary>
        /// Maps the focused control name to an editor position, using the single selected
        /// observation type. The deactivation control works without a selection; any other control
        /// or type keeps UndefinedSubObject, and nothing is selected. The first matching interface
        /// wins, in the order shown.
        /// </summary>
        public override void FocusGot(string stControl, int iCaretPosition)
        {
            EditorPosition pos = EditorPosition.UndefinedSubObject;
            IObservationType observationType = this.SelectedObservationType;
            IChangeObservation changeObservation = observationType as IChangeObservation;
            IDigitalObservation digitalObservation = observationType as IDigitalObservation;
            IUpperLimitObservation upperLimitObservation = observationType as IUpperLimitObservation;
            ILowerLimitObservation lowerLimitObservation = observationType as ILowerLimitObservation;
            IOutOfAreaObservation outOfAreaObservation = observationType as IOutOfAreaObservation;
            IForbiddenAreaObservation forbiddenAreaObservation = observationType as IForbiddenAreaObservation;

            if ("_deactivationControl".Equals(stControl))
            {
                pos = EditorPosition.Deactivation;
            }
            else if (null != changeObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionChangeObservation;
                }
            }
            else if (null != digitalObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionDigitalObservation;
                }
                else if ("_tbCompareWith".Equals(stControl))
                {
                    pos = EditorPosition.CompareWithDigitalObservation;
                }
            }
            else if (null != upperLimitObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionUpperLimitObservation;
                }
                else if ("_tbCompareWith".Equals(stControl))
                {
                    pos = EditorPosition.CompareWithUpperLimitObservation;
                }
                else if ("_tbHysteresis".Equals(stControl))
                {
                    pos = EditorPosition.HysteresisUpperLimitObservation;
                }
            }
            else if (null != lowerLimitObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionLowerLimitObservation;
                }
                else if ("_tbCompareWith".Equals(stControl))
                {
                    pos = EditorPosition.CompareWithLowerLimitObservation;
                }
                else if ("_tbHysteresis".Equals(stControl))
                {
                    pos = EditorPosition.HysteresisLowerLimitObservation;
                }
            }
            else if (null != outOfAreaObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionOutOfAreaObservation;
                }
                else if ("_tbLowerBound".Equals(stControl))
                {
                    pos = EditorPosition.LowerBoundOutOfAreaObservation;
                }
                else if ("_tbUpperBound".Equals(stControl))
                {
                    pos = EditorPosition.UpperBoundOutOfAreaObservation;
                }
                else if ("_tbHysteresis".Equals(stControl))
                {
                    pos = EditorPosition.HysteresisOutOfAreaObservation;
                }
            }
            else if (null != forbiddenAreaObservation)
            {
                if ("_tbExpression".Equals(stControl))
                {
                    pos = EditorPosition.ExpressionForbiddenAreaObservation;
                }
                else if ("_tbLowerBound".Equals(stControl))
                {
                    pos = EditorPosition.LowerBoundForbiddenAreaObservation;
                }
                else if ("_tbUpperBound".Equals(stControl))
                {
                    pos = EditorPosition.UpperBoundForbiddenAreaObservation;
                }
                else if ("_tbHysteresis".Equals(stControl))
                {
                    pos = EditorPosition.HysteresisForbiddenAreaObservation;
                }
            }

            if (EditorPosition.UndefinedSubObject != pos)
            {
                // Deactivation uses its position value directly. Observation fields OR their
                // position with an embedded-element position built from the hash of the selected
                // alarm's ID and column 2, the column OnAlarmChanged treats as the detail column.
                long nCaretPosition = 0;
                if (EditorPosition.Deactivation == pos)
                {
                    nCaretPosition = (long)pos;
                }
                else
                {
                    IAlarm alarm = this.SelectedNodes[0].Alarm;
                    EditorPosition nEmbeddedElementIndex = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Embedded, alarm.ID.GetHashCode(), (System.Byte)2);
                    nCaretPosition = (long)(pos | nEmbeddedElementIndex);
                }
                _alarmGroupObjectEditorModelListener.SetSelection(nCaretPosition, 0);
            }
        }

        /// <summary>
        /// A caret inside the observation value column is passed on to FocusGot(string, int) for
        /// the field under the caret. Any other column selects that column of the first selected
        /// alarm, through a position built from the alarm ID's hash and the column index.
        /// </summary>
        public override void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition)
        {
            IEditorPositionCalculator2 EPC = APEnvironment.EditorPositionCalculator;
            AlarmTreeTableNode[] selectedNodes = this.SelectedNodes;

            if ((null != selectedNodes) && (0 != selectedNodes.Length))
            {
                IAlarm alarm = selectedNodes[0].Alarm;
                IAlarmColumnLookup lookup = Common.Utils.GetAlarmColumnLookup(alarm);
                AlarmProperty property = lookup.GetProperty(iColumn);
                if ((AlarmProperty.OBSERVATIONVALUE == property) && (0 <= iCaretPosition))
                {
                    IObservationType observationType = this.SelectedObservationType;
                    IChangeObservation changeObservation = observationType as IChangeObservation;
                    IDigitalObservation digitalObservation = observationType as IDigitalObservation;
                    IUpperLimitObservation upperLimitObservation = observationType as IUpperLimitObservation;
                    ILowerLimitObservation lowerLimitObservation = observationType as ILowerLimitObservation;
                    IOutOfAreaObservation inOutOfAreaObservation = observationType as IOutOfAreaObservation;
                    IForbiddenAreaObservation inForbiddenAreaObservation = observationType as IForbiddenAreaObservation;

                    string details = null;
                    try
                    {
                        // An observation whose configuration is incomplete is searched as an empty
                        // details string.
                        details = ((IConfigurable)observationType).Details;
                    }
                    catch (IncompleteConfigurationException)
                    {
                        details = String.Empty;
                    }

                    if (null != changeObservation)
                    {
                        FocusGot("_tbExpression", iCaretPosition);
                    }
                    else if (null != digitalObservation)
                    {
                        // Positions at or after the end of the matched operator select the compare
                        // field, and positions at or before its start select the expression field.
                        // A caret on the operator itself selects nothing. The same rule is used
                        // for the upper and lower limit branches.
                        int iFirstComparePosition = 0;
						int iSecondComparePosition = 0;
						if (Common.Utils.FindOperator(details, out iFirstComparePosition, out iSecondComparePosition, new string[] { " = ", " <> " }))
						{
							if (iSecondComparePosition <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
							}
							else if (iCaretPosition <= iFirstComparePosition)
							{
								FocusGot("_tbExpression", iCaretPosition);
							}
						}
                    }
                    else if (null != upperLimitObservation)
                    {
                        int iFirstComparePosition = 0;
						int iSecondComparePosition = 0;
						if (Common.Utils.FindOperator(details, out iFirstComparePosition, out iSecondComparePosition, new string[] { " > ", " >= " }))
						{
							if (iSecondComparePosition <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
							}
							else if (iCaretPosition <= iFirstComparePosition)
							{
								FocusGot("_tbExpression", iCaretPosition);
							}
						}
                    }
                    else if (null != lowerLimitObservation)
                    {
                        int iFirstComparePosition = 0;
						int iSecondComparePosition = 0;
						if (Common.Utils.FindOperator(details, out iFirstComparePosition, out iSecondComparePosition, new string[] { " < ", " <= " }))
						{
							if (iSecondComparePosition <= iCaretPosition)
							{
								FocusGot("_tbCompareWith", iCaretPosition);
							}
							else if (iCaretPosition <= iFirstComparePosition)
							{
								FocusGot("_tbExpression", iCaretPosition);
							}
						}
                    }
                    else if ((null != inOutOfAreaObservation) || (null != inForbiddenAreaObservation))
                    {
                        // The details are split at " AND " into a left and a right clause, and
                        // each clause is searched for a comparison operator. For example, with the
                        // left operator at 2 to 3, AND at 5 to 10 and the right operator at 12 to
                        // 13 after the offset, caret 1 selects the lower bound, 4 the expression,
                        // 14 the upper bound, and 7 selects nothing.
                        int iFirstAndPosition = 0;
                        int iSecondAndPosition = 0;
                        if (Common.Utils.FindOperator(details, out iFirstAndPosition, out iSecondAndPosition, new string[] { " AND " }))
                        {
                            string leftClause = details.Substring(0, iFirstAndPosition);
                            string rightClause = details.Substring(iSecondAndPosition);

                            int iFirstSingleposition = 0;
                            int iSecondSingleposition = 0;
                            int iThirdSingleposition = 0;
                            int iFourthSingleposition = 0;
                            if (Common.Utils.FindOperator(leftClause, out iFirstSingleposition, out iSecondSingleposition, new string[] { "<", "<=" }) &&
                                Common.Utils.FindOperator(rightClause, out iThirdSingleposition, out iFourthSingleposition, new string[] { "<", "<=" }))
                            {
                                // Offsets the right clause's positions by the end of the AND
                                // match, because they were found in a substring and must be
                                // compared with the caret in the full string.
                                iThirdSingleposition += iSecondAndPosition;
                                iFourthSingleposition += iSecondAndPosition;

                                if (iFourthSingleposition <= iCaretPosition)
                                {
                                    FocusGot("_tbUpperBound", iCaretPosition);
                                }
                                else if ((iSecondAndPosition <= iCaretPosition) && (iCaretPosition <= iThirdSingleposition))
                                {
                                    FocusGot("_tbExpression", iCaretPosition);
                                }
                                else if ((iSecondSingleposition <= iCaretPosition) && (iCaretPosition <= iFirstAndPosition))
                                {
                                    FocusGot("_tbExpression", iCaretPosition);
                                }
                                else if (iCaretPosition <= iFirstSingleposition)
                                {
                                    FocusGot("_tbLowerBound", iCaretPosition);
                                }
                            }
                        }
                    }
                }
                else
                {
                    EditorPosition nEmbeddedElementIndex = EPC.CalculateEditorPosition(EmbeddedSubelement.Embedded, alarm.ID.GetHashCode(), (System.Byte)iColumn);

                    long nCaretPosition = (long)((EditorPosition)nEmbeddedElementIndex);
                    _alarmGroupObjectEditorModelListener.SetSelection(nCaretPosition, 0);
                }
            }
        }

        /// <summary>
        /// Needs a modifiable group and a text list on the current adapter; if either is missing,
        /// it logs an import error and stops. The current text list is dumped to a string, so the
        /// action holds both the old and new text list content along with the old and new alarms.
        /// </summary>
        internal void ImportAlarms(IAlarm[] newAlarms, string stNewTextListContent)
        {
            if (this.CanApplyChange)
            {
                IAlarmGroupObject alarmGroupObject = this.AlarmGroupObjectToModify;
                ITextListObject textListObject = null;

                if ((null != _textListAdapter) && (null != _textListAdapter.TextListObject))
                {
                    textListObject = _textListAdapter.TextListObject;
                }

                if (null == alarmGroupObject)
                {
                    APEnvironment.MessageStorage.AddMessage(Commands.Messages.ImportMessageCategory.Singleton,
                        new Commands.Messages.AlarmImportMessage(Strings.ImportNoEditableAlarmgroupObject_Error,
                        Severity.Error, -1, -1));

                    return;
                }

                if (null == textListObject)
                {
                    APEnvironment.MessageStorage.AddMessage(Commands.Messages.ImportMessageCategory.Singleton,
                        new Commands.Messages.AlarmImportMessage(Strings.ImportNoEditableTextListObject_Error,
                        Severity.Error, -1, -1));

                    return;
                }

                IAlarm[] currentAlarms = alarmGroupObject.Alarms;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.IO.StringWriter writer = new System.IO.StringWriter(sb);
                textListObject.Dump(writer);
                string currentTextListContent = sb.ToString();

                IUndoableAction importAlarmsAction = new Actions.ImportAlarmsAction(
                    currentAlarms, newAlarms, currentTextListContent, stNewTextListContent, this, _alarmGroupObjectEditorModelListener);
                ExecuteUndoableAction(importAlarmsAction);
            }
        }

        /// <summary>
        /// Returns the adapter's text list, re-fetched as a modifiable object if the current one is
        /// read-only. Any failure, or a missing meta object, gives null.
        /// </summary>
        internal ITextListObject TextListObjectToModify
        {
            get
            {
                if ((null != _textListAdapter) && (null != _textListAdapter.TextListObject))
                {
                    try
                    {
                        IMetaObject tlMo = (_textListAdapter.TextListObject).MetaObject;
                        if (null != tlMo)
                        {
                            if (!tlMo.IsToModify)
                            {
                                tlMo = APEnvironment.ObjectMgr.GetObjectToModify(tlMo.ProjectHandle, tlMo.ObjectGuid);
                            }
                            return (ITextListObject)tlMo.Object;
                        }
                        return null;
                    }
                    catch
                    {
                        ;
                    }
                }

                return null;
            }
        }


        #region helper classes

        /// <summary>
        /// Orders adapters by Name with string.CompareTo, which is culture-sensitive, for the
        /// sorted list LoadTextlists sends to the view.
        /// </summary>
        private class DefaultTextListAdapterComparer : IComparer<DefaultTextListAdapter>
        {
            public int Compare(DefaultTextListAdapter x, DefaultTextListAdapter y)
            {
                return x.Name.CompareTo(y.Name);
            }
        }

        #endregion
    }
}
