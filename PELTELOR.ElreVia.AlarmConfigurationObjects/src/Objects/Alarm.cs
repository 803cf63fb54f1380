// Written for this build: part of 101's own code that was not shipped (an alarm of an alarm group).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm: latch variables and messages are kept in lists (at least 2 latch variables and 1 message).</summary>
    [TypeGuid("{9A0E47C3-5B21-4D8F-8E63-1F4B7A2C9D05}")]
    public class Alarm : GenericObject2, IAlarm3, ICloneable
    {
        List<string> _latchVariables = new List<string> { null, null };
        // index 0 is message 1, whose id is the alarm's id; the entry stays null
        List<string> _messageIDs = new List<string> { null };

        [DefaultSerialization("ID")]
        public string ID { get; set; }

        [DefaultSerialization("ObservationType")]
        public IObservationType ObservationType { get; set; }

        [DefaultSerialization("Deactivation")]
        public string Deactivation { get; set; }

        [DefaultSerialization("MinPendingTime")]
        public string MinPendingTime { get; set; }

        [DefaultSerialization("HigherPrioAlarm")]
        public string HigherPrioAlarm { get; set; }

        [DefaultSerialization("InternalID")]
        public long InternalID { get; set; }

        [DefaultSerialization("AlarmClass")]
        public ObjectReference AlarmClass { get; set; } = new ObjectReference();

        [DefaultSerialization("LatchVariables")]
        public string[] LatchVariables
        {
            get { return _latchVariables.ToArray(); }
            set { _latchVariables = new List<string>(value ?? new string[0]); while (_latchVariables.Count < 2) _latchVariables.Add(null); }
        }

        [DefaultSerialization("MessageIDs")]
        public string[] MessageIDs
        {
            get { return _messageIDs.ToArray(); }
            set { _messageIDs = new List<string>(value ?? new string[0]); if (_messageIDs.Count == 0) _messageIDs.Add(null); }
        }

        public string LatchVariable1
        {
            get { return _latchVariables[0]; }
            set { _latchVariables[0] = value; }
        }

        public string LatchVariable2
        {
            get { return _latchVariables[1]; }
            set { _latchVariables[1] = value; }
        }

        public IAlarmClassObject GetAlarmClass(int nProjectHandle)
        {
            if (!AlarmClass.IsSet)
                return null;
            IAlarmClassObject alarmClass = AlarmClass.Resolve<IAlarmClassObject>(nProjectHandle);
            if (alarmClass == null)
                throw new AlarmClassNotFoundException(AlarmClass.Name);
            return alarmClass;
        }

        public void SetAlarmClass(IAlarmClassObject alarmClass)
        {
            AlarmClass.Set(alarmClass);
        }

        public int CountMessages
        {
            get { return _messageIDs.Count; }
        }

        public string GetMessageID(int nWhichMessage)
        {
            CheckMessage(nWhichMessage);
            return nWhichMessage == 1 ? ID : _messageIDs[nWhichMessage - 1];
        }

        public void SetMessageID(int nWhichMessage, string stID)
        {
            CheckMessage(nWhichMessage);
            if (nWhichMessage == 1)
                ID = stID;
            else
                _messageIDs[nWhichMessage - 1] = stID;
        }

        public void AddMessage()
        {
            _messageIDs.Add(null);
        }

        public void RemoveMessage(int nWhichMessage)
        {
            CheckMessage(nWhichMessage);
            if (nWhichMessage == 1)
                throw new ArgumentOutOfRangeException("nWhichMessage", "The first message can't be removed.");
            _messageIDs.RemoveAt(nWhichMessage - 1);
        }

        public int CountLatchVariables
        {
            get { return _latchVariables.Count; }
        }

        public string GetLatchVariable(int nWhichLatchVariable)
        {
            CheckLatchVariable(nWhichLatchVariable);
            return _latchVariables[nWhichLatchVariable - 1];
        }

        public void SetLatchVariable(int nWhichLatchVariable, string stLatchVariable)
        {
            CheckLatchVariable(nWhichLatchVariable);
            _latchVariables[nWhichLatchVariable - 1] = stLatchVariable;
        }

        public void AddLatchVariable()
        {
            _latchVariables.Add(null);
        }

        public void RemoveLatchVariable(int nWhichLatchVariable)
        {
            CheckLatchVariable(nWhichLatchVariable);
            if (nWhichLatchVariable <= 2)
                throw new ArgumentOutOfRangeException("nWhichLatchVariable", "The first two latch variables can't be removed.");
            _latchVariables.RemoveAt(nWhichLatchVariable - 1);
        }

        void CheckMessage(int nWhichMessage)
        {
            if (nWhichMessage < 1 || nWhichMessage > _messageIDs.Count)
                throw new ArgumentOutOfRangeException("nWhichMessage");
        }

        void CheckLatchVariable(int nWhichLatchVariable)
        {
            if (nWhichLatchVariable < 1 || nWhichLatchVariable > _latchVariables.Count)
                throw new ArgumentOutOfRangeException("nWhichLatchVariable");
        }

        /// <summary>A copy with its own observation, lists and class reference.</summary>
        public override object Clone()
        {
            Alarm clone = (Alarm)MemberwiseClone();
            clone._latchVariables = new List<string>(_latchVariables);
            clone._messageIDs = new List<string>(_messageIDs);
            clone.AlarmClass = new ObjectReference { ObjectGuid = AlarmClass.ObjectGuid, Name = AlarmClass.Name };
            clone.ObservationType = ObservationType is ICloneable ? (IObservationType)((ICloneable)ObservationType).Clone() : ObservationType;
            return clone;
        }
    }
}
