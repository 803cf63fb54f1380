// Written for this build: part of 116's own code that was not shipped: the change of an alarm's observation type, and how the detail view follows an observation.
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>The alarm gets a new observation of the chosen kind (its expression kept where both have one); undo gives the old one back.</summary>
    internal sealed class ChangeAlarmObservationTypeTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        static readonly Dictionary<ObservationType, SubObject> s_subObjects = new Dictionary<ObservationType, SubObject>
        {
            { ObservationType.Digital, SubObject.ObservationTypeDigital },
            { ObservationType.UpperLimit, SubObject.ObservationTypeUpperLimit },
            { ObservationType.LowerLimit, SubObject.ObservationTypeLowerLimit },
            { ObservationType.OutOfArea, SubObject.ObservationTypeOutOfArea },
            { ObservationType.ForbiddenArea, SubObject.ObservationTypeForbiddenArea },
            { ObservationType.Change, SubObject.ObservationTypeChange }
        };

        readonly IObservationType _old;
        readonly IObservationType _new;

        ChangeAlarmObservationTypeTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IObservationType oldObservation, IObservationType newObservation, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
            : base(node, iCol, model, listener)
        {
            _old = oldObservation;
            _new = newObservation;
        }

        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel model, IAlarmGroupObjectEditorModelListener listener)
        {
            IObservationType chosen = value as IObservationType;
            if (node.Alarm == null || chosen == null || model.AlarmGroupObjectToModify == null)
                return null;
            IObservationType current = node.Alarm.ObservationType;
            if (current != null && current.Type == chosen.Type)
                return null;
            IObservationType newObservation = chosen.NewInstance;
            IExpressionObservation oldExpression = current as IExpressionObservation;
            IExpressionObservation newExpression = newObservation as IExpressionObservation;
            if (oldExpression != null && newExpression != null)
                newExpression.Expression = oldExpression.Expression;
            return new ChangeAlarmObservationTypeTreeTableNodeAction(node, iCol, current, newObservation, model, listener);
        }

        public string Description
        {
            get { return string.Format("{0}: {1} -> {2}", Strings.AlarmTableObservationType_Title, _old == null ? string.Empty : _old.Name, _new.Name); }
        }

        object Set(IObservationType observation)
        {
            IAlarm groupAlarm = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            _node.Alarm.ObservationType = observation;
            if (groupAlarm != null)
                groupAlarm.ObservationType = observation;
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            HandleObservationTypeChanged(observation, _alarmGroupObjectEditorModelListener);
            return EditorPosition;
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }

        /// <summary>Shows the detail view of the observation's kind with its values (none for an observation without details).</summary>
        internal static void HandleObservationTypeChanged(IObservationType observationType, IAlarmGroupObjectEditorModelListener listener)
        {
            SubObject subObject;
            if (observationType == null || !s_subObjects.TryGetValue(observationType.Type, out subObject))
            {
                listener.ActivateDetailView(SubObject.SubObjectUndefined, observationType);
                return;
            }
            listener.ActivateDetailView(subObject, observationType);
            ObservationType type = observationType.Type;
            IExpressionObservation expression = observationType as IExpressionObservation;
            if (expression != null)
                listener.ObservedExpressionChanged(type, expression.Expression);
            ISingleComparisonObservation single = observationType as ISingleComparisonObservation;
            if (single != null)
            {
                listener.SetSupportedOperators(single, OperatorAdapter.CreateInstances(single.SupportedOperators));
                listener.CompareOperatorChanged(type, OperatorAdapter.CreateInstance(single.Comparison));
                listener.CompareExpressionChanged(type, single.ExpressionToCompare);
            }
            IAreaObservation area = observationType as IAreaObservation;
            if (area != null)
            {
                listener.SetSupportedOperators(area, OperatorAdapter.CreateInstances(area.SupportedLowerBoundOperators), OperatorAdapter.CreateInstances(area.SupportedUpperBoundOperators));
                listener.LowerBoundOperatorChanged(type, OperatorAdapter.CreateInstance(area.ComparisonLowerBound));
                listener.LowerBoundExpressionChanged(type, area.LowerBound);
                listener.UpperBoundOperatorChanged(type, OperatorAdapter.CreateInstance(area.ComparisonUpperBound));
                listener.UpperBoundExpressionChanged(type, area.UpperBound);
            }
            IHysteresisSupportingObservation hysteresis = observationType as IHysteresisSupportingObservation;
            if (hysteresis != null)
                listener.HysteresisExpressionChanged(type, hysteresis.Hysteresis);
        }
    }
}
