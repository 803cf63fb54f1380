// Written for this build: part of 116's own code that was not shipped: the undoable actions from the detail views of a notification action.
using System;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails
{
    /// <summary>Sets a setting of the notifiable of the row's action; the detail view and the row follow. Undo sets the old value.</summary>
    internal abstract class NotifiableValueAction<TNotifiable> : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction where TNotifiable : class
    {
        readonly string _stOld;
        readonly string _stNew;

        protected NotifiableValueAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, node.ColDetails, stNew, model, listener)
        {
            TNotifiable notifiable = Notifiable;
            _bUndoRedoPossible = notifiable != null;
            _stOld = notifiable == null ? null : Get(notifiable);
            _stNew = stNew;
        }

        TNotifiable Notifiable
        {
            get { return _node.AlarmNotificationAction == null ? null : _node.AlarmNotificationAction.Executable as TNotifiable; }
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, _stOld, _stNew); }
        }

        protected abstract string Get(TNotifiable notifiable);

        protected abstract void Set(TNotifiable notifiable, string value);

        protected abstract void Show(string value);

        object Apply(string value)
        {
            if (_bUndoRedoPossible)
            {
                Set(Notifiable, value);
                Show(value);
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
            }
            return _editorPosition;
        }

        public object Undo() { return Apply(_stOld); }

        public object Redo() { return Apply(_stNew); }
    }

    internal sealed class ChangeLValueAction : NotifiableValueAction<IVariableNotifiable>
    {
        internal ChangeLValueAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, stNew, model, listener) { }

        protected override string Get(IVariableNotifiable notifiable) { return notifiable.LValue; }

        protected override void Set(IVariableNotifiable notifiable, string value) { notifiable.LValue = value; }

        protected override void Show(string value) { _alarmClassObjectEditorModelListener.LValueChanged(value); }
    }

    internal sealed class ChangeRValueAction : NotifiableValueAction<IVariableNotifiable>
    {
        internal ChangeRValueAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, stNew, model, listener) { }

        protected override string Get(IVariableNotifiable notifiable) { return notifiable.RValue; }

        protected override void Set(IVariableNotifiable notifiable, string value) { notifiable.RValue = value; }

        protected override void Show(string value) { _alarmClassObjectEditorModelListener.RValueChanged(value); }
    }

    internal sealed class ChangeMessageNotifiableAction : NotifiableValueAction<IMessageNotifiable>
    {
        internal ChangeMessageNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, stNew, model, listener) { }

        protected override string Get(IMessageNotifiable notifiable) { return notifiable.Message; }

        protected override void Set(IMessageNotifiable notifiable, string value) { notifiable.Message = value; }

        protected override void Show(string value) { _alarmClassObjectEditorModelListener.MessageChanged(value); }
    }

    internal sealed class ChangeExecutableNotifiableAction : NotifiableValueAction<IExecuteNotifiable>
    {
        internal ChangeExecutableNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, stNew, model, listener) { }

        protected override string Get(IExecuteNotifiable notifiable) { return notifiable.Executable; }

        protected override void Set(IExecuteNotifiable notifiable, string value) { notifiable.Executable = value; }

        protected override void Show(string value) { _alarmClassObjectEditorModelListener.ExecutableChanged(value); }
    }

    /// <summary>The parameters as the view edits them: one text, separated by blanks (a parameter with blanks in quotes).</summary>
    internal sealed class ChangeParametersNotifiableAction : NotifiableValueAction<IExecuteNotifiable>
    {
        internal ChangeParametersNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stNew, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, stNew, model, listener) { }

        internal static string ToString(string[] parameters)
        {
            if (parameters == null)
                return string.Empty;
            return string.Join(" ", parameters.Select(p => p != null && p.IndexOf(' ') >= 0 ? "\"" + p + "\"" : p ?? string.Empty));
        }

        internal static string[] Parse(string stParameters)
        {
            var parts = new System.Collections.Generic.List<string>();
            var current = new System.Text.StringBuilder();
            bool bQuoted = false, bAny = false;
            foreach (char c in stParameters ?? string.Empty)
            {
                if (c == '"')
                {
                    bQuoted = !bQuoted;
                    bAny = true;
                }
                else if (c == ' ' && !bQuoted)
                {
                    if (bAny)
                        parts.Add(current.ToString());
                    current.Clear();
                    bAny = false;
                }
                else
                {
                    current.Append(c);
                    bAny = true;
                }
            }
            if (bAny)
                parts.Add(current.ToString());
            return parts.ToArray();
        }

        protected override string Get(IExecuteNotifiable notifiable) { return ToString(notifiable.Parameters); }

        protected override void Set(IExecuteNotifiable notifiable, string value) { notifiable.Parameters = Parse(value); }

        protected override void Show(string value) { _alarmClassObjectEditorModelListener.ParametersChanged(value); }
    }

    /// <summary>The value assigned to a component of the additional parameter structure.</summary>
    internal sealed class ChangeAdditionalParameterStructureTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        readonly AdditionalParameterStructureTreeTableNode _node;
        readonly int _nActionRow;
        readonly string _stOld;
        readonly string _stNew;

        internal ChangeAdditionalParameterStructureTreeTableNodeAction(AdditionalParameterStructureTreeTableNode node, int iRow, int nActionRow, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(model, listener)
        {
            _node = node;
            _nActionRow = nActionRow;
            _stOld = node.StructureComponentAssignment.RValue;
            _stNew = value as string;
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, _stOld, _stNew); }
        }

        object Set(string value)
        {
            _node.StructureComponentAssignment.RValue = value;
            _alarmClassObjectModel.AdditionalParameterStructureTreeTableModel.RaiseChanged(_node);
            return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.CallAdditionalParameterTable, _nActionRow, 3);
        }

        public object Undo() { return Set(_stOld); }

        public object Redo() { return Set(_stNew); }
    }
}
