// Written for this build: part of 116's own code that was not shipped: the compare's nodes of the lists of an alarm group and an alarm class (alarms, notification actions, display options).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    /// <summary>The title of a list: its members are compared by their keys; taking over an insertion or a deletion changes the object's list.</summary>
    internal abstract class ListDiffNode : TitledDiffNode, IDiffGenericListNode
    {
        protected ListDiffNode(string stTitle, Icon icon)
            : base(stTitle, icon)
        {
        }

        public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            foreach (IDiffGenericListMemberNode deletion in deletions)
                Delete(obj, deletion);
            foreach (IDiffGenericListMemberNode insertion in insertions)
                Insert(obj, insertion);
        }

        protected abstract void Insert(IObject obj, IDiffGenericListMemberNode node);

        protected abstract void Delete(IObject obj, IDiffGenericListMemberNode node);
    }

    /// <summary>The alarms of the group.</summary>
    internal sealed class AlarmsDiffNode : ListDiffNode
    {
        internal AlarmsDiffNode()
            : base(Strings.AlarmGroupObject_Name, null)
        {
        }

        protected override void Insert(IObject obj, IDiffGenericListMemberNode node)
        {
            AlarmDiffNode alarmNode = node as AlarmDiffNode;
            IAlarmGroupObject group = obj as IAlarmGroupObject;
            if (alarmNode != null && group != null && group.GetAlarm(alarmNode.Alarm.ID) == null)
                group.AddAlarm(alarmNode.Alarm is ICloneable ? (IAlarm)((ICloneable)alarmNode.Alarm).Clone() : alarmNode.Alarm);
        }

        protected override void Delete(IObject obj, IDiffGenericListMemberNode node)
        {
            AlarmDiffNode alarmNode = node as AlarmDiffNode;
            IAlarmGroupObject group = obj as IAlarmGroupObject;
            IAlarm alarm = alarmNode == null || group == null ? null : group.GetAlarm(alarmNode.Alarm.ID);
            if (alarm != null)
                group.RemoveAlarm(alarm);
        }
    }

    /// <summary>An alarm, compared by its id.</summary>
    internal sealed class AlarmDiffNode : TitledDiffNode
    {
        int _nVirtualIndex;

        internal AlarmDiffNode(int nIndex, IAlarm alarm)
            : base(alarm.ID, AlarmGroup.TableModels.AlarmTreeTableModel.DetermineIcon(alarm.ObservationType))
        {
            _nVirtualIndex = nIndex;
            Alarm = alarm;
        }

        internal IAlarm Alarm { get; }

        public override int VirtualIndex
        {
            get { return _nVirtualIndex; }
            set { _nVirtualIndex = value; }
        }
    }

    /// <summary>The kind of an alarm's observation (its settings are its children).</summary>
    internal sealed class AlarmObservationTypeDiffNode : TitledDiffNode
    {
        internal AlarmObservationTypeDiffNode(IObservationType observation, IAlarmAssignmentDescription assignmentDescription)
            : base(Strings.AlarmTableObservationType_Title, null)
        {
            Observation = observation;
        }

        internal IObservationType Observation { get; }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            AlarmObservationTypeDiffNode other2 = other as AlarmObservationTypeDiffNode;
            return other2 != null && (Observation == null ? other2.Observation == null : other2.Observation != null && Observation.Type == other2.Observation.Type);
        }
    }

    /// <summary>The title of latch variable n (from 3).</summary>
    internal sealed class AdditionalLatchVariableDiffNode : TitledDiffNode
    {
        internal AdditionalLatchVariableDiffNode(int nWhich, Icon icon)
            : base(string.Format(Strings.CompareAlarmLatchVar_Text, nWhich), icon)
        {
        }
    }

    /// <summary>The notification actions of the class.</summary>
    internal sealed class AlarmNotificationActionsDiffNode : ListDiffNode
    {
        internal AlarmNotificationActionsDiffNode()
            : base(Strings.NotificationTableNotifiable_Title, null)
        {
        }

        protected override void Insert(IObject obj, IDiffGenericListMemberNode node)
        {
            AlarmNotificationActionDiffNode actionNode = node as AlarmNotificationActionDiffNode;
            IAlarmClassObject alarmClass = obj as IAlarmClassObject;
            if (actionNode != null && alarmClass != null)
                alarmClass.InsertNotificationAction(Math.Min(Math.Max(node.VirtualIndex, 0), alarmClass.NotificationActions.Length), actionNode.Action is ICloneable ? (IAlarmNotificationAction)((ICloneable)actionNode.Action).Clone() : actionNode.Action);
        }

        protected override void Delete(IObject obj, IDiffGenericListMemberNode node)
        {
            AlarmNotificationActionDiffNode actionNode = node as AlarmNotificationActionDiffNode;
            IAlarmClassObject alarmClass = obj as IAlarmClassObject;
            if (actionNode != null && alarmClass != null && actionNode.Index < alarmClass.NotificationActions.Length)
                alarmClass.RemoveNotificationActionAt(actionNode.Index);
        }
    }

    /// <summary>A notification action, compared by its notifiable's name and details.</summary>
    internal sealed class AlarmNotificationActionDiffNode : TitledDiffNode
    {
        int _nVirtualIndex;

        internal AlarmNotificationActionDiffNode(int nIndex, IAlarmNotificationAction action)
            : base(Text(action), null)
        {
            Index = nIndex;
            _nVirtualIndex = nIndex;
            Action = action;
        }

        static string Text(IAlarmNotificationAction action)
        {
            if (action.Executable == null)
                return string.Empty;
            try
            {
                return action.Executable.Name + ": " + action.Executable.Details;
            }
            catch (IncompleteConfigurationException)
            {
                return action.Executable.Name;
            }
        }

        internal int Index { get; }

        internal IAlarmNotificationAction Action { get; }

        public override int VirtualIndex
        {
            get { return _nVirtualIndex; }
            set { _nVirtualIndex = value; }
        }
    }

    /// <summary>The kind of a notification action's notifiable (its settings are its children).</summary>
    internal sealed class AlarmNotifiableTypeDiffNode : TitledDiffNode
    {
        internal AlarmNotifiableTypeDiffNode(IAlarmNotifiable notifiable, INotificationActionAssignmentDescription assignmentDescription)
            : base(notifiable == null ? string.Empty : notifiable.Name, AlarmClass.TableModels.AlarmNotificationTreeTableModel.DetermineIcon(notifiable))
        {
        }
    }

    /// <summary>The display options of the states.</summary>
    internal sealed class DisplayOptionsDiffNode : ListDiffNode
    {
        internal DisplayOptionsDiffNode()
            : base(Strings.DisplayModeTableAlarmState_Title, null)
        {
        }

        protected override void Insert(IObject obj, IDiffGenericListMemberNode node)
        {
            DisplayOptionDiffNode optionNode = node as DisplayOptionDiffNode;
            IAlarmClassObject alarmClass = obj as IAlarmClassObject;
            if (optionNode != null && alarmClass != null)
                alarmClass.SetDisplayOptions(optionNode.State, optionNode.DisplayOptions is ICloneable ? (IDisplayOptions)((ICloneable)optionNode.DisplayOptions).Clone() : optionNode.DisplayOptions);
        }

        protected override void Delete(IObject obj, IDiffGenericListMemberNode node)
        {
            DisplayOptionDiffNode optionNode = node as DisplayOptionDiffNode;
            IAlarmClassObject alarmClass = obj as IAlarmClassObject;
            if (optionNode != null && alarmClass != null)
                alarmClass.RemoveDisplayOptions(optionNode.State);
        }
    }

    /// <summary>The display options of a state, compared by the state.</summary>
    internal sealed class DisplayOptionDiffNode : TitledDiffNode
    {
        internal DisplayOptionDiffNode(AlarmState state, IDisplayOptions displayOptions)
            : base(Common.Utils.GetAlarmStateName(state), null)
        {
            State = state;
            DisplayOptions = displayOptions;
        }

        internal AlarmState State { get; }

        internal IDisplayOptions DisplayOptions { get; }

        public override int VirtualIndex
        {
            get { return (int)State; }
            set { }
        }
    }
}
