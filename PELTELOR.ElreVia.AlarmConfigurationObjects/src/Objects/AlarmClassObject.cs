// Written for this build: part of 101's own code that was not shipped (the alarm class object and its template).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{2E94B7D0-5C18-4A63-B0F7-8D41C6E2A953}")]
    public class AlarmClassObject : GenericObject2, IAlarmClassObject, ICloneable
    {
        List<IAlarmNotificationAction> _notificationActions = new List<IAlarmNotificationAction>();
        Dictionary<AlarmState, IDisplayOptions> _displayOptions = new Dictionary<AlarmState, IDisplayOptions>();

        public IMetaObject MetaObject { get; set; }

        public byte Priority { get; set; }

        [DefaultSerialization("Priority")]
        int StoredPriority { get { return Priority; } set { Priority = (byte)value; } }

        [DefaultSerialization("Archiving")]
        public bool Archiving { get; set; }

        [DefaultSerialization("AcknowledgeMethod")]
        public AcknowledgeMethod AcknowledgeMethod { get; set; } = AcknowledgeMethod.NoMultiple;

        [DefaultSerialization("AcknowledgeSeparately")]
        public bool AcknowledgeSeparately { get; set; }

        [DefaultSerialization("NotificationActions")]
        public IAlarmNotificationAction[] NotificationActions
        {
            get { return _notificationActions.ToArray(); }
            set { _notificationActions = new List<IAlarmNotificationAction>(value ?? new IAlarmNotificationAction[0]); }
        }

        [DefaultSerialization("DisplayOptions")]
        Dictionary<int, IDisplayOptions> StoredDisplayOptions
        {
            get { return _displayOptions.ToDictionary(p => (int)p.Key, p => p.Value); }
            set { _displayOptions = (value ?? new Dictionary<int, IDisplayOptions>()).ToDictionary(p => (AlarmState)p.Key, p => p.Value); }
        }

        public void AddNotificationAction(IAlarmNotificationAction action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _notificationActions.Add(action);
        }

        public void InsertNotificationAction(int nIndex, IAlarmNotificationAction action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _notificationActions.Insert(nIndex, action);
        }

        public void RemoveNotificationAction(IAlarmNotificationAction action)
        {
            _notificationActions.Remove(action);
        }

        public void RemoveNotificationActionAt(int nIndex)
        {
            _notificationActions.RemoveAt(nIndex);
        }

        public IDisplayOptions GetDisplayOptions(AlarmState state)
        {
            IDisplayOptions displayOptions;
            return _displayOptions.TryGetValue(state, out displayOptions) ? displayOptions : null;
        }

        public void SetDisplayOptions(AlarmState state, IDisplayOptions displayOptions)
        {
            if (displayOptions == null)
                _displayOptions.Remove(state);
            else
                _displayOptions[state] = displayOptions;
        }

        public void RemoveDisplayOptions(AlarmState state)
        {
            _displayOptions.Remove(state);
        }

        public override object Clone()
        {
            AlarmClassObject clone = (AlarmClassObject)MemberwiseClone();
            clone._notificationActions = _notificationActions.Select(a => a is ICloneable ? (IAlarmNotificationAction)((ICloneable)a).Clone() : a).ToList();
            clone._displayOptions = _displayOptions.ToDictionary(p => p.Key, p => p.Value is ICloneable ? (IDisplayOptions)((ICloneable)p.Value).Clone() : p.Value);
            return clone;
        }
    }

    [TypeGuid("{7F1B0C6A-E358-4D92-A4B7-C0E5F82D1B63}")]
    public class AlarmClassTemplateObject : AlarmClassObject, IAlarmClassTemplateObject
    {
        public IAlarmClassObject CreateAlarmClass()
        {
            var alarmClass = new AlarmClassObject
            {
                Priority = Priority,
                Archiving = Archiving,
                AcknowledgeMethod = AcknowledgeMethod,
                AcknowledgeSeparately = AcknowledgeSeparately,
            };
            var copy = (AlarmClassObject)Clone();
            foreach (IAlarmNotificationAction action in copy.NotificationActions)
                alarmClass.AddNotificationAction(action);
            foreach (AlarmState state in Enum.GetValues(typeof(AlarmState)))
                if (copy.GetDisplayOptions(state) != null)
                    alarmClass.SetDisplayOptions(state, copy.GetDisplayOptions(state));
            return alarmClass;
        }
    }
}
