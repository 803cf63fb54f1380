/*
 * Holds the name and GUID of one bus task for an axis group and exposes both read-only through
 * IDiaAxisGroupTask. Only the name field carries serialization, deep-duplication and empty-string
 * default attributes; the GUID field has none.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.FenlaRex.AxisGroup.Itf;


    [TypeGuid("{BD374BBB-0367-4C00-8D4F-47D6655156E1}")]
    [StorageVersion("1.0.0.1")]
    [System.Diagnostics.DebuggerDisplay("Tasks, BusTask={BusTaskName}")]
    internal class AxisGroupBusTask : GenericObject2, IDiaAxisGroupTask
    {
        [DefaultSerialization("BusTaskName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue("")]
        [StorageVersion("1.0.0.1")]
        private string _stBusTaskName;
        private Guid _busTaskGuid;

        public AxisGroupBusTask()
        {
            // Empty values make BusTaskName non-null after a parameterless construction.
            _stBusTaskName = string.Empty;
            _busTaskGuid = Guid.Empty;
        }

        public AxisGroupBusTask(string stBusTaskName, Guid busTaskGuid)
        {
            // Only null is rejected; an empty name is accepted, and so is Guid.Empty.
            if (stBusTaskName == null)
            {
                throw new System.ArgumentNullException(nameof(stBusTaskName));
            }

            _stBusTaskName = stBusTaskName;
            _busTaskGuid = busTaskGuid;
        }

        public Guid BusTaskGuid
        {
            get { return _busTaskGuid; }
        }

        public string BusTaskName
        {
            get { return _stBusTaskName; }
        }
    }
}
