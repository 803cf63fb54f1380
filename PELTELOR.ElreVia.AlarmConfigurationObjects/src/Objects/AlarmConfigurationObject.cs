// Written for this build: part of 101's own code that was not shipped (the alarm configuration object).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm configuration of an application (its alarm classes, groups and storages lie below it).</summary>
    [TypeGuid("{E7C2A95B-4F16-4D38-B0A1-6C9D3E58F274}")]
    public class AlarmConfigurationObject : GenericObject2, IAlarmConfigurationObject, ICloneable
    {
        public IMetaObject MetaObject { get; set; }
    }
}
