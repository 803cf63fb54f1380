// Written for this build: part of 101's own code that was not shipped (the alarm storage in a database file).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{B5E07A93-1F4C-4D86-9A2E-F61C3D08B7E4}")]
    public class DatabaseFileAlarmStorageObject : GenericObject2, IDatabaseFileAlarmStorageObject, ICloneable
    {
        public IMetaObject MetaObject { get; set; }

        [DefaultSerialization("SubDirectory")]
        public string SubDirectory { get; set; }

        public IFileLimit FileLimit { get; set; } = new DatabaseFileLimit(RuntimeStorage.FileLimit.NoLimit, 0, StorageSizeUnit.Byte);

        [DefaultSerialization("FileLimitType")]
        int StoredFileLimitType { get { return (int)FileLimit.Type; } set { FileLimit = new DatabaseFileLimit((RuntimeStorage.FileLimit)value, FileLimit.Value, FileLimit.Unit); } }

        [DefaultSerialization("FileLimitValue")]
        long StoredFileLimitValue { get { return (long)FileLimit.Value; } set { FileLimit = new DatabaseFileLimit(FileLimit.Type, (ulong)value, FileLimit.Unit); } }

        [DefaultSerialization("FileLimitUnit")]
        int StoredFileLimitUnit { get { return (int)FileLimit.Unit; } set { FileLimit = new DatabaseFileLimit(FileLimit.Type, FileLimit.Value, (StorageSizeUnit)value); } }

        public override object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>A limit of a storage file: no limit, a number of records or a size (in its unit). It doesn't change; a new limit replaces it.</summary>
    public class DatabaseFileLimit : IFileLimit
    {
        public DatabaseFileLimit(FileLimit type, ulong ulValue, StorageSizeUnit unit)
        {
            Type = type;
            Value = ulValue;
            Unit = unit;
        }

        public FileLimit Type { get; }

        public ulong Value { get; }

        public StorageSizeUnit Unit { get; }
    }
}
