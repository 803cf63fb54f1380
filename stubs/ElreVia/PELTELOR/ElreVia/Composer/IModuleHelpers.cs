// Stand-in of the host's application composer (an IDE core plug-in) type IModuleHelpers: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Helpers of the composer around modules and module instances.</summary>
    public interface IModuleHelpers
    {
        /// <summary>The modules declared in the open projects (the primary project and its libraries).</summary>
        IModuleRepository GetModuleRepository();

        /// <summary>
        /// Adds an instance of the module under the name (made unique in the slot) to the slot of the instance
        /// <paramref name="mosParent"/> at the index (-1 or past the end: at the end); its slots are made from the
        /// module's declaration. Guid.Empty when the module does not fit the slot or the slot is full.
        /// </summary>
        System.Guid AddSubModuleAtIndex(string stInstanceName, IModule md, int nIndex, IModuleSlotObject mso, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosParent);

        /// <summary>Adds to the slot (at the index) a reference to the instance; Guid.Empty when it does not fit or the slot is full.</summary>
        System.Guid AddReferenceToModule(IModuleInstanceObject mioTarget, int nIndex, IModuleSlotObject mso, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosParent);

        /// <summary>Maps the IO of the instance (opened to be changed) to the connection (a void one: not connected).</summary>
        void ChangeIOMapping(IIoConnection connection, IModuleIoDecl ioDecl, IModuleInstanceObject mioW, int nProj);

        /// <summary>Whether the instance fits the slot: its function block implements the slot's type (and, when <paramref name="bCheckConnections"/>, the slot is not full).</summary>
        bool IsCompatibleModuleInstance(bool bCheckConnections, IModuleSlotObject mso, IModuleInstanceObject mio);
    }
}
