// Written for this build: part of 101's own code that was not shipped (a notification action of an alarm class).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{6D2F8A10-C47B-4E95-B3A8-59E1F0C27D46}")]
    public class AlarmNotificationAction : GenericObject2, IAlarmNotificationAction, ICloneable
    {
        List<AlarmStateTransition> _relevantTransitions = new List<AlarmStateTransition>();
        IAlarmStateGraph _stateGraph;

        public AlarmNotificationAction()
            : this(AcknowledgeMethod.NoMultiple)
        {
        }

        public AlarmNotificationAction(AcknowledgeMethod acknowledgeMethod)
        {
            _stateGraph = new AlarmStateGraph(acknowledgeMethod);
        }

        [DefaultSerialization("Executable")]
        public IAlarmNotifiable Executable { get; set; }

        [DefaultSerialization("Deactivation")]
        public string Deactivation { get; set; }

        public IAlarmStateGraph StateGraph
        {
            get { return _stateGraph; }
        }

        [DefaultSerialization("AcknowledgeMethod")]
        int StoredAcknowledgeMethod
        {
            get { return (int)_stateGraph.AcknowledgeMethod; }
            set { _stateGraph = new AlarmStateGraph((AcknowledgeMethod)value); }
        }

        [DefaultSerialization("RelevantTransitions")]
        int[] StoredRelevantTransitions
        {
            get { return _relevantTransitions.Select(t => (int)t).ToArray(); }
            set { _relevantTransitions = (value ?? new int[0]).Select(t => (AlarmStateTransition)t).ToList(); }
        }

        public bool IsRelevantTransition(AlarmStateTransition transition)
        {
            return _relevantTransitions.Contains(transition);
        }

        public void AddRelevantTransition(AlarmStateTransition transition)
        {
            if (!_stateGraph.Transitions.Contains(transition))
                throw new ArgumentException("The state graph has no such transition.", "transition");
            if (!_relevantTransitions.Contains(transition))
                _relevantTransitions.Add(transition);
        }

        public void RemoveRelevantTransition(AlarmStateTransition transition)
        {
            _relevantTransitions.Remove(transition);
        }

        public override object Clone()
        {
            AlarmNotificationAction clone = (AlarmNotificationAction)MemberwiseClone();
            clone._relevantTransitions = new List<AlarmStateTransition>(_relevantTransitions);
            clone.Executable = Executable is ICloneable ? (IAlarmNotifiable)((ICloneable)Executable).Clone() : Executable;
            return clone;
        }
    }

    [TypeGuid("{A8C3F5E1-0D74-4B29-96EA-3B5D8F21C07E}")]
    public class AlarmNotificationActionFactory : IAlarmNotificationActionFactory
    {
        public IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod)
        {
            return new AlarmNotificationAction(acknowledgeMethod);
        }
    }
}
