// Written for this build: 148's task object (the part's own TaskObject class was not shipped; the part's file
// TaskObject.cs holds only the consolidated change notices). A task of the task configuration with the POUs it calls,
// its watchdog and its trigger parameters; only the members its callers use.
namespace PELTELOR.ElreVia.TaskObject
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PouObject;
    using PELTELOR.ElreVia.TaskConfig;

    /// <summary>
    /// A task. The host creates it as the plug-in implementing ITaskObject (by the task object's type guid, which part
    /// 170 names) and adds it below a task configuration.
    /// </summary>
    [TypeGuid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}")]
    [StorageVersion(V3_3_0_0.Version)]
    public class TaskObject : GenericObject2, ITaskObject2
    {
        readonly PouObjectList _pous = new PouObjectList();

        readonly Watchdog _watchdog = new Watchdog();

        readonly TaskParamInstanceList _eventParameters = new TaskParamInstanceList();

        /// <summary>A cyclic task's interval is its parameter "Interval" (an IEC time, empty until set).</summary>
        readonly TaskParamInstanceList _intervalParameters = new TaskParamInstanceList("Interval");

        readonly TaskParamInstanceList _externalEventParameters = new TaskParamInstanceList();

        readonly TaskParamInstanceList _freewheelingParameters = new TaskParamInstanceList();

        public TaskObject()
        {
            _pous.Task = this;
        }

        public IMetaObject MetaObject { get; set; }

        /// <summary>The POUs the task calls, in call order.</summary>
        public PouObjectList POUs
        {
            get { return _pous; }
        }

        public Watchdog Watchdog
        {
            get { return _watchdog; }
        }

        /// <summary>Whether the system made the task (not the user).</summary>
        public bool Implicit { get; set; }

        public IParamInstanceList EventParameters
        {
            get { return _eventParameters; }
        }

        public IParamInstanceList IntervalParameters
        {
            get { return _intervalParameters; }
        }

        public IParamInstanceList ExternalEventParameters
        {
            get { return _externalEventParameters; }
        }

        public IParamInstanceList FreewheelingParameters
        {
            get { return _freewheelingParameters; }
        }

        /// <summary>The task's name: the name of its object.</summary>
        public string Name
        {
            get { return MetaObject == null ? null : MetaObject.Name; }
        }

        [DefaultSerialization("KindOf")]
        public KindOfTask KindOf { get; set; } = KindOfTask.NormalTask;

        [DefaultSerialization("Interval")]
        public string Interval { get; set; } = string.Empty;

        [DefaultSerialization("IntervalUnit")]
        public string IntervalUnit { get; set; } = "ms";

        [DefaultSerialization("Priority")]
        public string Priority { get; set; } = string.Empty;

        [DefaultSerialization("ExternalEvent")]
        public string ExternalEvent { get; set; } = string.Empty;

        IPouObjectList ITaskObject.POUs
        {
            get { return _pous; }
        }

        IWatchdog ITaskObject.Watchdog
        {
            get { return _watchdog; }
        }

        /// <summary>A call of the POU of that name (not yet in <see cref="POUs"/>).</summary>
        public IPouObject CreatePOU(string stName)
        {
            return new PouObject { Name = stName };
        }

        /// <summary>A parameter of a trigger with its value as text.</summary>
        class TaskParamInstance : IParamInstance
        {
            public TaskParamInstance(string stName)
            {
                Name = stName;
                Value = string.Empty;
            }

            public string Name { get; private set; }

            public string Value { get; set; }
        }

        /// <summary>The parameters of one trigger.</summary>
        class TaskParamInstanceList : List<IParamInstance>, IParamInstanceList
        {
            public TaskParamInstanceList(params string[] names)
            {
                foreach (string stName in names)
                    Add(new TaskParamInstance(stName));
            }
        }
    }
}
