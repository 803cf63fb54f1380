// Written for this build: part of 116's own code that was not shipped: the undoable actions on the alarm group itself (deactivation, storage, text list).
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
    internal sealed class ChangeDeactivationAction : AbstractAction, IUndoableAction
    {
        readonly string _stOld;
        readonly string _stNew;

        internal ChangeDeactivationAction(string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(model, listener)
        {
            _stOld = stOld;
            _stNew = stNew;
        }

        public string Description
        {
            get { return string.Format("{0}: {1} -> {2}", Strings.AlarmTableDeactivation_Title, _stOld, _stNew); }
        }

        object Set(string stDeactivation)
        {
            _alarmGroupObjectModel.AlarmGroupObjectToModify.Deactivation = stDeactivation;
            _alarmGroupObjectEditorModelListener.DeactivationChanged(stDeactivation);
            return EditorPosition.Deactivation;
        }

        public object Undo() { return Set(_stOld); }

        public object Redo() { return Set(_stNew); }
    }

    internal sealed class ChangeAlarmStorageAction : AbstractAction, IUndoableAction
    {
        readonly IAlarmStorageObject _old;
        readonly IAlarmStorageObject _new;

        internal ChangeAlarmStorageAction(IAlarmStorageObject oldStorage, IAlarmStorageObject newStorage, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(model, listener)
        {
            _old = oldStorage;
            _new = newStorage;
        }

        public string Description
        {
            get { return Strings.CompareArchiving_Text; }
        }

        object Set(IAlarmStorageObject storage)
        {
            _alarmGroupObjectModel.AlarmGroupObjectToModify.SetAlarmStorage(storage);
            _alarmGroupObjectEditorModelListener.StorageObjectChanged(storage);
            return EditorPosition.StorageProvider;
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }
    }

    internal sealed class ChangeTextListAction : AbstractAction, IUndoableAction
    {
        readonly ITextListObject _old;
        readonly ITextListObject _new;

        internal ChangeTextListAction(ITextListObject oldTextList, ITextListObject newTextList, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(model, listener)
        {
            _old = oldTextList;
            _new = newTextList;
        }

        public string Description
        {
            get { return Strings.CompareTextlist_Text; }
        }

        object Set(ITextListObject textList)
        {
            ((IAlarmGroupObject2)_alarmGroupObjectModel.AlarmGroupObjectToModify).SetTextList(textList);
            ITextListAdapter adapter = textList == null ? (ITextListAdapter)new NonExistingTextListAdapter(string.Empty) : new DefaultTextListAdapter(textList);
            _alarmGroupObjectModel.TextListAdapter = adapter;
            _alarmGroupObjectEditorModelListener.SetTextListName(adapter);
            _alarmGroupObjectEditorModelListener.SetTableModel(_alarmGroupObjectModel.AlarmTreeTableModel);
            return EditorPosition.Name;
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }
    }
}
