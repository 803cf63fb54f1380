// Written for this build: part of 101's own code that was not shipped (the alarm group object).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm group: its alarms in their order, the text list of their messages (by reference), its storage (by reference).</summary>
    [TypeGuid("{C1D74E28-6A93-4B0F-A5E2-84F0B9D3A617}")]
    public class AlarmGroupObject : GenericObject2, IAlarmGroupObject3, ICloneable
    {
        List<IAlarm> _alarms = new List<IAlarm>();

        public AlarmGroupObject()
        {
            AlarmGroupTextLists.EnsureListening();
        }

        public IMetaObject MetaObject { get; set; }

        /// <summary>Given when the group is added to a project (<see cref="AlarmGroupTextLists"/>): one more than the highest of the project's groups.</summary>
        public uint InternalID { get; set; }

        [DefaultSerialization("InternalID")]
        long StoredInternalID { get { return InternalID; } set { InternalID = (uint)value; } }

        [DefaultSerialization("Deactivation")]
        public string Deactivation { get; set; }

        [DefaultSerialization("TextListReference")]
        public ObjectReference TextListReference { get; set; } = new ObjectReference();

        [DefaultSerialization("AlarmStorageReference")]
        public ObjectReference AlarmStorageReference { get; set; } = new ObjectReference();

        [DefaultSerialization("Alarms")]
        public IAlarm[] Alarms
        {
            get { return _alarms.ToArray(); }
            set { _alarms = new List<IAlarm>(value ?? new IAlarm[0]); }
        }

        public IAlarm GetAlarm(string stID)
        {
            return _alarms.FirstOrDefault(a => a.ID == stID);
        }

        public void AddAlarm(IAlarm alarm)
        {
            if (alarm == null)
                throw new ArgumentNullException("alarm");
            _alarms.Add(alarm);
        }

        public void RemoveAlarm(IAlarm alarm)
        {
            // the same instance, else the alarm of the same id
            if (!_alarms.Remove(alarm) && alarm != null)
            {
                IAlarm sameID = GetAlarm(alarm.ID);
                if (sameID != null)
                    _alarms.Remove(sameID);
            }
        }

        int ProjectHandle
        {
            get { return MetaObject == null ? -1 : MetaObject.ProjectHandle; }
        }

        public ITextListObject TextList
        {
            get
            {
                if (!TextListReference.IsSet)
                    throw new TextListNotFoundException(string.Empty);
                ITextListObject textList = TextListReference.Resolve<ITextListObject>(ProjectHandle);
                if (textList == null)
                    throw new TextListNotFoundException(TextListReference.Name);
                return textList;
            }
        }

        public void SetTextList(ITextListObject textList)
        {
            TextListReference.Set(textList);
        }

        public IAlarmStorageObject GetAlarmStorage(int nProjectHandle)
        {
            if (!AlarmStorageReference.IsSet)
                return null;
            IAlarmStorageObject storage = AlarmStorageReference.Resolve<IAlarmStorageObject>(nProjectHandle);
            if (storage == null)
                throw new AlarmStorageNotFoundException(AlarmStorageReference.Name);
            return storage;
        }

        public void SetAlarmStorage(IAlarmStorageObject alarmStorage)
        {
            AlarmStorageReference.Set(alarmStorage);
        }

        public override object Clone()
        {
            AlarmGroupObject clone = (AlarmGroupObject)MemberwiseClone();
            clone._alarms = _alarms.Select(a => a is ICloneable ? (IAlarm)((ICloneable)a).Clone() : a).ToList();
            clone.TextListReference = new ObjectReference { ObjectGuid = TextListReference.ObjectGuid, Name = TextListReference.Name };
            clone.AlarmStorageReference = new ObjectReference { ObjectGuid = AlarmStorageReference.ObjectGuid, Name = AlarmStorageReference.Name };
            return clone;
        }
    }
}
