// Written for this build: part of 116's own code that was not shipped: the compare's nodes of a remote device's alarm classes and groups.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.TargetEditors
{
    /// <summary>The nodes below a remote device find the device's configuration in the object by the device's name.</summary>
    internal static class RemoteAlarmsNodeUtilities
    {
        /// <summary>The configuration of the device above the node (in the given object); null when there is none.</summary>
        internal static IRemoteAlarmConfiguration FindConfiguration(IDiffGenericContentProviderBase provider, IDiffGenericNode node, IObject obj)
        {
            RemoteAlarmsDiffContentProvider contentProvider = provider as RemoteAlarmsDiffContentProvider;
            IRemoteAlarmsObject remoteAlarms = obj as IRemoteAlarmsObject;
            if (contentProvider == null || remoteAlarms == null)
                return null;
            IDiffGenericNode current = node;
            while (current != null)
            {
                IDiffGenericNodePair parent = contentProvider.GetParentNode(current);
                current = parent == null ? null : parent.Left ?? parent.Right;
                RemoteDeviceDiffNode deviceNode = current as RemoteDeviceDiffNode;
                if (deviceNode != null)
                {
                    IRemoteDevice device = remoteAlarms.RemoteDevices.FirstOrDefault(d => d.Name == deviceNode.RemoteDevice.Name);
                    return device == null ? null : device.AlarmConfiguration;
                }
            }
            return null;
        }
    }

    /// <summary>A value of a remote configuration; taken over, it is written into the configuration of the same device in the object.</summary>
    abstract class ValueDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericNodeWithSimpleValue
    {
        protected readonly IDiffGenericModificationsTable _modificationsTable;

        protected ValueDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable)
            : base(provider)
        {
            _modificationsTable = modificationsTable;
        }

        public abstract object Value { get; }

        public void AssignValue(IObject modifiableObject, object value)
        {
            IRemoteAlarmConfiguration configuration = RemoteAlarmsNodeUtilities.FindConfiguration(_provider, this, modifiableObject);
            if (configuration != null)
                Assign(configuration, value);
        }

        protected abstract void Assign(IRemoteAlarmConfiguration configuration, object value);

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            ValueDiffNode other2 = other as ValueDiffNode;
            return other2 != null && other2.GetType() == GetType() && Equals(Value, other2.Value);
        }
    }

    sealed class AlarmConfigCountLatchVariablesNode : ValueDiffNode
    {
        readonly int _nCount;

        internal AlarmConfigCountLatchVariablesNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, int nCount)
            : base(provider, modificationsTable)
        {
            _nCount = nCount;
        }

        public override object Value { get { return _nCount; } }

        public override string GetString() { return string.Format(Strings.RemoteAlarmsCountLatchVariables_Text, _nCount); }

        protected override void Assign(IRemoteAlarmConfiguration configuration, object value) { configuration.CountLatchVariables = (int)value; }
    }

    sealed class AlarmConfigCountAlarmMessagesNode : ValueDiffNode
    {
        readonly int _nCount;

        internal AlarmConfigCountAlarmMessagesNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, int nCount)
            : base(provider, modificationsTable)
        {
            _nCount = nCount;
        }

        public override object Value { get { return _nCount; } }

        public override string GetString() { return string.Format(Strings.RemoteAlarmsCountMessages_Text, _nCount); }

        protected override void Assign(IRemoteAlarmConfiguration configuration, object value) { configuration.CountAlarmMessages = (int)value; }
    }

    /// <summary>The local alarm class a remote class is shown as.</summary>
    sealed class AlarmClassMapToLocalNode : ValueDiffNode
    {
        readonly string _stLocalAlarmClass;

        internal AlarmClassMapToLocalNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string stLocalAlarmClass)
            : base(provider, modificationsTable)
        {
            _stLocalAlarmClass = stLocalAlarmClass;
        }

        public override object Value { get { return _stLocalAlarmClass; } }

        public override string GetString() { return string.Format(Strings.RemoteAlarmsMappedTo_Text, _stLocalAlarmClass); }

        /// <summary>The class above this node (in the object) gets the local class.</summary>
        protected override void Assign(IRemoteAlarmConfiguration configuration, object value)
        {
            RemoteAlarmsDiffContentProvider contentProvider = (RemoteAlarmsDiffContentProvider)_provider;
            IDiffGenericNodePair parent = contentProvider.GetParentNode(this);
            RemoteAlarmClassDiffNode classNode = parent == null ? null : (parent.Left ?? parent.Right) as RemoteAlarmClassDiffNode;
            IRemoteAlarmClass cls = classNode == null ? null : configuration.AlarmClasses.FirstOrDefault(c => c.Name == classNode.RemoteAlarmClass.Name);
            if (cls != null)
                cls.MappedLocalAlarmClass = (string)value;
        }
    }

    sealed class AlarmGroupCountAlarmsNode : ValueDiffNode
    {
        readonly int _nCount;

        internal AlarmGroupCountAlarmsNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, int nCount)
            : base(provider, modificationsTable)
        {
            _nCount = nCount;
        }

        public override object Value { get { return _nCount; } }

        public override string GetString() { return string.Format(Strings.RemoteAlarmsCountAlarms_Text, _nCount); }

        /// <summary>The group above this node (in the object) gets the count.</summary>
        protected override void Assign(IRemoteAlarmConfiguration configuration, object value)
        {
            RemoteAlarmsDiffContentProvider contentProvider = (RemoteAlarmsDiffContentProvider)_provider;
            IDiffGenericNodePair parent = contentProvider.GetParentNode(this);
            RemoteAlarmGroupDiffNode groupNode = parent == null ? null : (parent.Left ?? parent.Right) as RemoteAlarmGroupDiffNode;
            IRemoteAlarmGroup grp = groupNode == null ? null : configuration.AlarmGroups.FirstOrDefault(g => g.Name == groupNode.RemoteAlarmGroup.Name);
            if (grp != null)
                grp.CountAlarms = (int)value;
        }
    }

    /// <summary>A list of a remote configuration (its classes or groups): inserting or deleting a member changes that list of the same device in the object.</summary>
    abstract class RemoteListDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericListNode
    {
        readonly string _stTitle;

        protected RemoteListDiffNode(IDiffGenericContentProviderBase provider, string stTitle)
            : base(provider)
        {
            _stTitle = stTitle;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other != null && other.GetType() == GetType();
        }

        public override string GetString()
        {
            return _stTitle;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            IRemoteAlarmConfiguration configuration = RemoteAlarmsNodeUtilities.FindConfiguration(_provider, this, obj);
            if (configuration == null)
                return;
            foreach (IDiffGenericListMemberNode deletion in deletions)
                Delete(configuration, deletion);
            foreach (IDiffGenericListMemberNode insertion in insertions)
                Insert(configuration, insertion);
        }

        protected abstract void Insert(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node);

        protected abstract void Delete(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node);
    }

    sealed class RemoteAlarmClassesDiffNode : RemoteListDiffNode
    {
        internal RemoteAlarmClassesDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider, Strings.RemoteAlarmsClasses_Text)
        {
        }

        protected override void Insert(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node)
        {
            RemoteAlarmClassDiffNode classNode = node as RemoteAlarmClassDiffNode;
            if (classNode != null && !configuration.AlarmClasses.Any(c => c.Name == classNode.RemoteAlarmClass.Name))
                configuration.AddAlarmClass(classNode.RemoteAlarmClass.Name, classNode.RemoteAlarmClass.MappedLocalAlarmClass);
        }

        protected override void Delete(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node)
        {
            RemoteAlarmClassDiffNode classNode = node as RemoteAlarmClassDiffNode;
            if (classNode != null)
                configuration.RemoveAlarmClass(classNode.RemoteAlarmClass.Name);
        }
    }

    sealed class RemoteAlarmGroupsDiffNode : RemoteListDiffNode
    {
        internal RemoteAlarmGroupsDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider, Strings.RemoteAlarmsGroups_Text)
        {
        }

        protected override void Insert(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node)
        {
            RemoteAlarmGroupDiffNode groupNode = node as RemoteAlarmGroupDiffNode;
            if (groupNode != null && !configuration.AlarmGroups.Any(g => g.Name == groupNode.RemoteAlarmGroup.Name))
                configuration.AddAlarmGroup(groupNode.RemoteAlarmGroup.Name, groupNode.RemoteAlarmGroup.CountAlarms);
        }

        protected override void Delete(IRemoteAlarmConfiguration configuration, IDiffGenericListMemberNode node)
        {
            RemoteAlarmGroupDiffNode groupNode = node as RemoteAlarmGroupDiffNode;
            if (groupNode != null)
                configuration.RemoveAlarmGroup(groupNode.RemoteAlarmGroup.Name);
        }
    }

    /// <summary>A class of the remote configuration, compared by its name (a new name taken over renames it).</summary>
    sealed class RemoteAlarmClassDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericNodeWithSimpleValue
    {
        readonly IDiffGenericModificationsTable _modificationsTable;

        internal RemoteAlarmClassDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IRemoteAlarmClass remoteAlarmClass)
            : base(provider, Utils.GetIcon("AlarmClassSmall"))
        {
            _modificationsTable = modificationsTable;
            RemoteAlarmClass = remoteAlarmClass;
        }

        internal IRemoteAlarmClass RemoteAlarmClass { get; }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            RemoteAlarmClassDiffNode other2 = other as RemoteAlarmClassDiffNode;
            return other2 != null && other2.RemoteAlarmClass.Name == RemoteAlarmClass.Name;
        }

        public override string GetString() { return RemoteAlarmClass.Name; }

        public object Value { get { return RemoteAlarmClass.Name; } }

        public void AssignValue(IObject modifiableObject, object value)
        {
            IRemoteAlarmConfiguration configuration = RemoteAlarmsNodeUtilities.FindConfiguration(_provider, this, modifiableObject);
            IRemoteAlarmClass cls = configuration == null ? null : configuration.AlarmClasses.FirstOrDefault(c => c.Name == RemoteAlarmClass.Name);
            if (cls != null)
                cls.Name = (string)value;
        }
    }

    /// <summary>A group of the remote configuration, compared by its name (a new name taken over renames it).</summary>
    sealed class RemoteAlarmGroupDiffNode : AbstractRemoteAlarmsListMemberDiffNode, IDiffGenericNodeWithSimpleValue
    {
        readonly IDiffGenericModificationsTable _modificationsTable;

        internal RemoteAlarmGroupDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IRemoteAlarmGroup remoteAlarmGroup)
            : base(provider, Utils.GetIcon("AlarmGroupSmall"))
        {
            _modificationsTable = modificationsTable;
            RemoteAlarmGroup = remoteAlarmGroup;
        }

        internal IRemoteAlarmGroup RemoteAlarmGroup { get; }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            RemoteAlarmGroupDiffNode other2 = other as RemoteAlarmGroupDiffNode;
            return other2 != null && other2.RemoteAlarmGroup.Name == RemoteAlarmGroup.Name;
        }

        public override string GetString() { return RemoteAlarmGroup.Name; }

        public object Value { get { return RemoteAlarmGroup.Name; } }

        public void AssignValue(IObject modifiableObject, object value)
        {
            IRemoteAlarmConfiguration configuration = RemoteAlarmsNodeUtilities.FindConfiguration(_provider, this, modifiableObject);
            IRemoteAlarmGroup grp = configuration == null ? null : configuration.AlarmGroups.FirstOrDefault(g => g.Name == RemoteAlarmGroup.Name);
            if (grp != null)
                grp.Name = (string)value;
        }
    }
}
