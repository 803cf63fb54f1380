// Written for this build: part of 101's own code that was not shipped (the remote alarms object).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    [TypeGuid("{8E4C0F71-B3D2-4A96-9F05-6C1A7E28D3B9}")]
    public class RemoteAlarmsObject : GenericObject2, IRemoteAlarmsObject, ICloneable
    {
        List<IRemoteDevice> _devices = new List<IRemoteDevice>();

        public IMetaObject MetaObject { get; set; }

        public IRemoteDevice[] RemoteDevices
        {
            get { return _devices.ToArray(); }
        }

        public IRemoteDevice InsertRemoteDevice(int nIndex, string stName, IRemoteAlarmConfigInfo info)
        {
            var device = new RemoteDevice { Name = stName };
            if (info != null)
            {
                device.AlarmConfiguration.Application = info.Application;
                device.AlarmConfiguration.AlarmsTransCountVar = info.AlarmsTransCountVar;
                device.AlarmConfiguration.AlarmsStorageCountVar = info.AlarmsStorageCountVar;
            }
            _devices.Insert(Math.Max(0, Math.Min(nIndex, _devices.Count)), device);
            return device;
        }

        public void RemoveRemoteDevice(int nIndex)
        {
            _devices.RemoveAt(nIndex);
        }

        public override object Clone()
        {
            RemoteAlarmsObject clone = (RemoteAlarmsObject)MemberwiseClone();
            clone._devices = _devices.Select(d => (IRemoteDevice)((RemoteDevice)d).Copy()).ToList();
            return clone;
        }
    }

    public class RemoteDevice : IRemoteDevice
    {
        public string Name { get; set; }

        public IRemoteAlarmConfiguration AlarmConfiguration { get; } = new RemoteAlarmConfiguration();

        internal RemoteDevice Copy()
        {
            var copy = new RemoteDevice { Name = Name };
            IRemoteAlarmConfiguration source = AlarmConfiguration, target = copy.AlarmConfiguration;
            target.Application = source.Application;
            target.AlarmsTransCountVar = source.AlarmsTransCountVar;
            target.AlarmsStorageCountVar = source.AlarmsStorageCountVar;
            target.CountLatchVariables = source.CountLatchVariables;
            target.CountAlarmMessages = source.CountAlarmMessages;
            foreach (IRemoteAlarmClass cls in source.AlarmClasses)
                target.AddAlarmClass(cls.Name, cls.MappedLocalAlarmClass);
            foreach (IRemoteAlarmGroup grp in source.AlarmGroups)
                target.AddAlarmGroup(grp.Name, grp.CountAlarms);
            return copy;
        }
    }

    public class RemoteAlarmConfiguration : IRemoteAlarmConfiguration, IRemoteAlarmConfigInfo
    {
        readonly List<IRemoteAlarmClass> _classes = new List<IRemoteAlarmClass>();
        readonly List<IRemoteAlarmGroup> _groups = new List<IRemoteAlarmGroup>();

        public string Application { get; set; }

        public string AlarmsTransCountVar { get; set; }

        public string AlarmsStorageCountVar { get; set; }

        public int CountLatchVariables { get; set; } = 2;

        public int CountAlarmMessages { get; set; } = 1;

        public IRemoteAlarmClass[] AlarmClasses
        {
            get { return _classes.ToArray(); }
        }

        public IRemoteAlarmGroup[] AlarmGroups
        {
            get { return _groups.ToArray(); }
        }

        public IRemoteAlarmClass AddAlarmClass(string stName, string stMappedLocalAlarmClass)
        {
            var cls = new RemoteAlarmClass { Name = stName, MappedLocalAlarmClass = stMappedLocalAlarmClass };
            _classes.Add(cls);
            return cls;
        }

        public IRemoteAlarmGroup AddAlarmGroup(string stName, int nCountAlarms)
        {
            var grp = new RemoteAlarmGroup { Name = stName, CountAlarms = nCountAlarms };
            _groups.Add(grp);
            return grp;
        }

        public void RemoveAlarmClass(string stName)
        {
            _classes.RemoveAll(c => c.Name == stName);
        }

        public void RemoveAlarmGroup(string stName)
        {
            _groups.RemoveAll(g => g.Name == stName);
        }
    }

    public class RemoteAlarmClass : IRemoteAlarmClass
    {
        public string Name { get; set; }

        public string MappedLocalAlarmClass { get; set; }
    }

    public class RemoteAlarmGroup : IRemoteAlarmGroup
    {
        public string Name { get; set; }

        public int CountAlarms { get; set; }
    }
}
