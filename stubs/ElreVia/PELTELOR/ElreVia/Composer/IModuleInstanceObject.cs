// Stand-in of the host (IDE core) type IModuleInstanceObject: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module instance object of the application composer (an object of the project; below it, its slots).</summary>
    public interface IModuleInstanceObject : IObject, IModuleInstance, IHasParentSlot
    {
        /// <summary>The instance's module, as the module repository has it; null when the module is not found.</summary>
        IModule MetaData { get; }

        /// <summary>The mappings of the instance's IOs (an IO with none is not connected).</summary>
        System.Collections.Generic.IEnumerable<IIoMapping> IoMapping { get; }

        /// <summary>The values the instance sets for its module's parameters.</summary>
        System.Collections.Generic.IEnumerable<IParamValue> ParameterValues { get; }

        /// <summary>The value of the parameter (replacing one it had).</summary>
        void SetParamValue(IParamValue value);

        /// <summary>Removes the value of the parameter (it then has its initial value).</summary>
        void RemoveParamValue(string stDeclId);

        /// <summary>Removes the mapping of the IO (it is then not connected).</summary>
        void RemoveIoMapping(string stDeclId);

        /// <summary>The instances the instance references of the instance name.</summary>
        System.Collections.Generic.IEnumerable<IModuleInstRef> InstReferences { get; }

        /// <summary>The instances the instance reference names (replacing the ones it named).</summary>
        void SetReferencedInstances(IModuleInstRef instRef);

        void RemoveReferencedInstances(string stDeclId);

        /// <summary>The toplevel information of the instance, to be changed (the instance must be opened to be changed); null when it is no toplevel instance.</summary>
        IToplevelInfoW ToplevelInfoW { get; }

        ModuleOwnership Ownership { get; }

        /// <summary>Whether the name is a valid name of a module instance (an IEC identifier).</summary>
        bool CheckName(string stName);

        /// <summary>The guid of the child object (a slot object) at the index.</summary>
        Guid GetChildAt(int nIndex);
    }
}
