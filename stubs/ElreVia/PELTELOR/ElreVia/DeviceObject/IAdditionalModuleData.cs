// Stand-in of the host (IDE core) type IAdditionalModuleData: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A module that an object adds to the I/O configuration with its parameter list.</summary>
    public interface IAdditionalModuleData
    {
        int ModuleType { get; }

        IList ParameterList { get; }

        /// <summary>The global variable list that holds the module's parameters.</summary>
        string GVLInstance { get; }

        /// <summary>The parameter array within that list.</summary>
        string GVLParameterInstance { get; }
    }
}
