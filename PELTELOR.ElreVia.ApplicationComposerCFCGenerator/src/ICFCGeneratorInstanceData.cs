// Written for this build: 002's own contract (not shipped), the CFC generator's data of one module instance, with the members 002 calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>Per-instance settings of the CFC generator that override or add to the module's declaration.</summary>
    public interface ICFCGeneratorInstanceData : IInstanceData
    {
        /// <summary>The ids of the programs with instance data (upper case as stored).</summary>
        IEnumerable<string> AllCFCProgramIDs { get; }

        /// <summary>Null when the program has no instance data.</summary>
        ICFCProgramInstanceData GetProgramInstanceData(string cfcProgramID);

        /// <summary>Null when no module call data was set.</summary>
        IModuleCallInstanceData ModuleCallInstanceData { get; }

        IEnumerable<string> AllIOCallIDs { get; }

        /// <summary>Null when the IO has no call data.</summary>
        IIOCallInstanceData GetIOCallInstanceData(string ioID);
    }
}
