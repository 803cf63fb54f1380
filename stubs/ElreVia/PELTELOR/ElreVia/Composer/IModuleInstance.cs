// Stand-in of the host's application composer (an IDE core plug-in) type IModuleInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module instance in the tree of module instances below a toplevel instance.</summary>
    public interface IModuleInstance
    {
        Guid InstanceGuid { get; }

        string InstanceName { get; }

        /// <summary>The path of the instance's module (see <see cref="IModuleRepository.Find"/>).</summary>
        string ModulePath { get; }

        /// <summary>The instance above (through a slot); null for a root.</summary>
        IModuleInstance Parent { get; }

        /// <summary>Set for a toplevel instance (one that generates into an application), else null.</summary>
        IToplevelInfo ToplevelInfo { get; }

        IList<ISlotInstance> Slots { get; }

        /// <summary>The data the extension of the prefix keeps under that name for the instance; null when none.</summary>
        IInstanceData GetInstanceData(string stExtensionPrefix, string stName);
    }
}
