// Written for this build: part of 001's own code that was not shipped (the module calls of an alarm).
using System;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>Which module instances the alarm manager calls when an alarm changes (the ModuleCalls of a SetAlarm).</summary>
    [Flags]
    public enum EModuleAlarmCallFlags : ulong
    {
        NONE = 0,
        /// <summary>The same as <see cref="NONE"/>.</summary>
        None = NONE,
        /// <summary>The instance that declares the alarm.</summary>
        THIS = 1,
        /// <summary>The instances above it.</summary>
        PARENTS = 2,
        /// <summary>All instances.</summary>
        ALL = 4,
        /// <summary>The flags by which instances above get the calls of the alarms of those below them.</summary>
        GetCallFromChildren = PARENTS | ALL,
    }
}
