// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>One entry of the call stack section of a loaded core dump.</summary>
    internal class CallStackEntry
    {
        internal CallStackEntry(DataLocation programIpLocation, DataLocation callerIpLocation, ulong ipAddrValue, IDataLocationInformation targetPrgInfo)
        {
            ProgramIpLocation = programIpLocation;
            CallerIpLocation = callerIpLocation;
            IpAddrValue = ipAddrValue;
            TargetPrgInfo = targetPrgInfo;
        }

        /// <summary>Location of the POU (area and offset of its code).</summary>
        internal DataLocation ProgramIpLocation { get; private set; }

        /// <summary>Location of the instance the POU ran for.</summary>
        internal DataLocation CallerIpLocation { get; private set; }

        /// <summary>The stack pointer of the entry.</summary>
        internal ulong IpAddrValue { get; private set; }

        /// <summary>What the language model knows of the location (POU, position), or null.</summary>
        internal IDataLocationInformation TargetPrgInfo { get; private set; }
    }
}
