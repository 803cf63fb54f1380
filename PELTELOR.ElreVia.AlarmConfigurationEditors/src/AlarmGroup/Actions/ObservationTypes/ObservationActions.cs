// Written for this build: part of 116's own code that was not shipped: the actions that change a setting of the selected alarm's observation (from its detail view).
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
    /// <summary>Sets a setting of the observation of the row's alarm; the view's detail fields and the row follow. Undo sets the old value.</summary>
    internal abstract class ObservationAction<TObservation, TValue> : AbstractAlarmTreeTableNodeAction, IUndoableAction where TObservation : class
    {
        readonly TValue _old;
        readonly TValue _new;

        protected ObservationAction(AlarmTreeTableNode node, TValue oldValue, TValue newValue, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, (int)Common.AlarmColumn.Detail, model, listener)
        {
            _old = oldValue;
            _new = newValue;
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, _old, _new); }
        }

        protected abstract void Set(TObservation observation, TValue value);

        protected abstract void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, TValue value);

        object Apply(TValue value)
        {
            IAlarm groupAlarm = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            TObservation observation = _node.Alarm.ObservationType as TObservation;
            if (observation != null)
                Set(observation, value);
            TObservation groupObservation = groupAlarm == null ? null : groupAlarm.ObservationType as TObservation;
            if (groupObservation != null && groupObservation != observation)
                Set(groupObservation, value);
            Show(_alarmGroupObjectEditorModelListener, _node.Alarm.ObservationType.Type, value);
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return EditorPosition;
        }

        public object Undo() { return Apply(_old); }

        public object Redo() { return Apply(_new); }

        /// <summary>Whether an action is due: an observation and a row (the group can be changed), and another value.</summary>
        protected static bool IsDue(object observation, AlarmTreeTableNode node, object oldValue, object newValue)
        {
            if (observation == null || node == null || node.Alarm == null)
                return false;
            if (oldValue is string || newValue is string || (oldValue == null && newValue == null))
                return ((oldValue as string) ?? string.Empty) != ((newValue as string) ?? string.Empty);
            return !Equals(oldValue, newValue);
        }
    }

    internal sealed class ChangeObservedExpressionAction : ObservationAction<IExpressionObservation, string>
    {
        ChangeObservedExpressionAction(AlarmTreeTableNode node, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, stOld, stNew, model, listener) { }

        internal static IUndoableAction CreateAction(IExpressionObservation observation, AlarmTreeTableNode node, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return IsDue(observation, node, observation == null ? null : observation.Expression, stNew) ? new ChangeObservedExpressionAction(node, observation.Expression, stNew, model, listener) : null;
        }

        protected override void Set(IExpressionObservation observation, string value) { observation.Expression = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, string value) { listener.ObservedExpressionChanged(type, value); }
    }

    internal sealed class ChangeSingleComparisonAction : ObservationAction<ISingleComparisonObservation, Operator>
    {
        ChangeSingleComparisonAction(AlarmTreeTableNode node, Operator opOld, Operator opNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, opOld, opNew, model, listener) { }

        internal static IUndoableAction CreateAction(ISingleComparisonObservation observation, AlarmTreeTableNode node, OperatorAdapter op, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return op != null && IsDue(observation, node, observation == null ? (object)null : observation.Comparison, op.Operator) ? new ChangeSingleComparisonAction(node, observation.Comparison, op.Operator, model, listener) : null;
        }

        protected override void Set(ISingleComparisonObservation observation, Operator value) { observation.Comparison = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, Operator value) { listener.CompareOperatorChanged(type, OperatorAdapter.CreateInstance(value)); }
    }

    internal sealed class ChangeExpressionToCompareAction : ObservationAction<ISingleComparisonObservation, string>
    {
        ChangeExpressionToCompareAction(AlarmTreeTableNode node, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, stOld, stNew, model, listener) { }

        internal static IUndoableAction CreateAction(ISingleComparisonObservation observation, AlarmTreeTableNode node, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return IsDue(observation, node, observation == null ? null : observation.ExpressionToCompare, stNew) ? new ChangeExpressionToCompareAction(node, observation.ExpressionToCompare, stNew, model, listener) : null;
        }

        protected override void Set(ISingleComparisonObservation observation, string value) { observation.ExpressionToCompare = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, string value) { listener.CompareExpressionChanged(type, value); }
    }

    internal sealed class ChangeHysteresisAction : ObservationAction<IHysteresisSupportingObservation, string>
    {
        ChangeHysteresisAction(AlarmTreeTableNode node, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, stOld, stNew, model, listener) { }

        internal static IUndoableAction CreateAction(IHysteresisSupportingObservation observation, AlarmTreeTableNode node, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return IsDue(observation, node, observation == null ? null : observation.Hysteresis, stNew) ? new ChangeHysteresisAction(node, observation.Hysteresis, stNew, model, listener) : null;
        }

        protected override void Set(IHysteresisSupportingObservation observation, string value) { observation.Hysteresis = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, string value) { listener.HysteresisExpressionChanged(type, value); }
    }

    internal sealed class ChangeLowerBoundComparisonAction : ObservationAction<IAreaObservation, Operator>
    {
        ChangeLowerBoundComparisonAction(AlarmTreeTableNode node, Operator opOld, Operator opNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, opOld, opNew, model, listener) { }

        internal static IUndoableAction CreateAction(IAreaObservation observation, AlarmTreeTableNode node, OperatorAdapter op, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return op != null && IsDue(observation, node, observation == null ? (object)null : observation.ComparisonLowerBound, op.Operator) ? new ChangeLowerBoundComparisonAction(node, observation.ComparisonLowerBound, op.Operator, model, listener) : null;
        }

        protected override void Set(IAreaObservation observation, Operator value) { observation.ComparisonLowerBound = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, Operator value) { listener.LowerBoundOperatorChanged(type, OperatorAdapter.CreateInstance(value)); }
    }

    internal sealed class ChangeUpperBoundComparisonAction : ObservationAction<IAreaObservation, Operator>
    {
        ChangeUpperBoundComparisonAction(AlarmTreeTableNode node, Operator opOld, Operator opNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, opOld, opNew, model, listener) { }

        internal static IUndoableAction CreateAction(IAreaObservation observation, AlarmTreeTableNode node, OperatorAdapter op, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return op != null && IsDue(observation, node, observation == null ? (object)null : observation.ComparisonUpperBound, op.Operator) ? new ChangeUpperBoundComparisonAction(node, observation.ComparisonUpperBound, op.Operator, model, listener) : null;
        }

        protected override void Set(IAreaObservation observation, Operator value) { observation.ComparisonUpperBound = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, Operator value) { listener.UpperBoundOperatorChanged(type, OperatorAdapter.CreateInstance(value)); }
    }

    internal sealed class ChangeLowerBoundExpressionAction : ObservationAction<IAreaObservation, string>
    {
        ChangeLowerBoundExpressionAction(AlarmTreeTableNode node, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, stOld, stNew, model, listener) { }

        internal static IUndoableAction CreateAction(IAreaObservation observation, AlarmTreeTableNode node, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return IsDue(observation, node, observation == null ? null : observation.LowerBound, stNew) ? new ChangeLowerBoundExpressionAction(node, observation.LowerBound, stNew, model, listener) : null;
        }

        protected override void Set(IAreaObservation observation, string value) { observation.LowerBound = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, string value) { listener.LowerBoundExpressionChanged(type, value); }
    }

    internal sealed class ChangeUpperBoundExpressionAction : ObservationAction<IAreaObservation, string>
    {
        ChangeUpperBoundExpressionAction(AlarmTreeTableNode node, string stOld, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, stOld, stNew, model, listener) { }

        internal static IUndoableAction CreateAction(IAreaObservation observation, AlarmTreeTableNode node, string stNew, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            return IsDue(observation, node, observation == null ? null : observation.UpperBound, stNew) ? new ChangeUpperBoundExpressionAction(node, observation.UpperBound, stNew, model, listener) : null;
        }

        protected override void Set(IAreaObservation observation, string value) { observation.UpperBound = value; }

        protected override void Show(IAlarmGroupObjectEditorModelListener listener, ObservationType type, string value) { listener.UpperBoundExpressionChanged(type, value); }
    }
}
