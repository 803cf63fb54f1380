// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerModuleHelpers: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The composer's helpers around modules and module instances.</summary>
    public class ComposerModuleHelpers : IModuleHelpers3
    {
        /// <summary>The instance names from the topmost instance down to the instance, separated by '/'.</summary>
        public string GetInstancePath(IModuleInstance mi)
        {
            var names = new System.Collections.Generic.List<string>();
            for (IModuleInstance instance = mi; instance != null; instance = instance.Parent)
                names.Insert(0, instance.InstanceName);
            return string.Join("/", names);
        }

        /// <summary>The modules as seen from the primary project.</summary>
        public IModuleRepository GetModuleRepository()
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            return new ModuleRepository(primary == null ? -1 : primary.Handle);
        }


        /// <summary>Adds a toplevel instance of the module below the project's root, its name made unique among the objects there; its home is the module's default home.</summary>
        public Guid AddToplevelModule(string stInstanceName, IModule md)
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null || md == null || md.ToplevelInfo == null)
                return Guid.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            int nProj = primary.Handle;
            var roots = objectMgr.GetAllObjects(nProj).Select(g => objectMgr.GetMetaObjectStub(nProj, g)).Where(m => m.ParentObjectGuid == Guid.Empty).Select(m => m.Name);
            var instance = new ModuleInstanceObject { ModulePath = ModuleName(md) };
            Guid guid = objectMgr.AddObject(nProj, Guid.Empty, Guid.NewGuid(), instance, MakeUnique(stInstanceName, roots), -1);
            if (!string.IsNullOrEmpty(md.ToplevelInfo.DefaultHome))
                instance.SetHomeLocation(md.ToplevelInfo.DefaultHome);
            AddSlots(nProj, guid, md);
            return guid;
        }

        /// <summary>
        /// Adds an instance of the module to the slot at the index (out of range: at the end), its name made unique in the slot,
        /// with empty slots of the module's slot declarations. Guid.Empty when the slot refers to instances, the module's
        /// function block does not implement the slot's type, or the slot is full.
        /// </summary>
        public Guid AddSubModuleAtIndex(string stInstanceName, IModule md, int nIndex, IModuleSlotObject mso, IMetaObjectStub mosParent)
        {
            if (md == null || mso == null || mso.MetaObject == null)
                return Guid.Empty;
            IModuleSlotDecl decl = mso.Declaration;
            if (decl != null && decl.Ownership == ESlotOwnership.Reference)
                return Guid.Empty;
            if (!Fits(decl, md.FBDeclaration) || IsFull(mso))
                return Guid.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            int nProj = mso.MetaObject.ProjectHandle;
            var names = mso.MetaObject.SubObjectGuids.Select(g => objectMgr.GetMetaObjectStub(nProj, g).Name);
            string stName = MakeUnique(string.IsNullOrEmpty(stInstanceName) ? ModuleName(md) : stInstanceName, names);
            var instance = new ModuleInstanceObject { ModulePath = ModuleName(md) };
            Guid guid = objectMgr.AddObject(nProj, mso.MetaObject.ObjectGuid, Guid.NewGuid(), instance, stName, nIndex);
            AddSlots(nProj, guid, md);
            return guid;
        }

        /// <summary>Adds to the slot (at the index) a reference to the instance; Guid.Empty when the instance does not fit the slot or the slot is full.</summary>
        public Guid AddReferenceToModule(IModuleInstanceObject mioTarget, int nIndex, IModuleSlotObject mso, IMetaObjectStub mosParent)
        {
            if (mioTarget == null || mso == null || mso.MetaObject == null || !IsCompatibleModuleInstance(true, mso, mioTarget) || IsFull(mso))
                return Guid.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            int nProj = mso.MetaObject.ProjectHandle;
            var names = mso.MetaObject.SubObjectGuids.Select(g => objectMgr.GetMetaObjectStub(nProj, g).Name);
            var reference = new ModuleReferenceObject
            {
                TargetGuid = mioTarget.InstanceGuid,
                StoredTargetPath = GetInstancePath(mioTarget),
                Decoupled = mioTarget.Parent == null && mioTarget.MetaData != null && mioTarget.MetaData.ToplevelInfo is IModuleToplevelInfo2
                    && ((IModuleToplevelInfo2)mioTarget.MetaData.ToplevelInfo).IsDecoupledModule,
            };
            return objectMgr.AddObject(nProj, mso.MetaObject.ObjectGuid, Guid.NewGuid(), reference, MakeUnique(mioTarget.InstanceName, names), nIndex);
        }

        /// <summary>Maps the IO (a void connection: deliberately to nothing; the stand-in keeps another connection as its text forms).</summary>
        public void ChangeIOMapping(IIoConnection connection, IModuleIoDecl ioDecl, IModuleInstanceObject mioW, int nProj)
        {
            var instance = mioW as ModuleInstanceObject;
            if (instance == null || ioDecl == null)
                throw new ArgumentException("The instance is no module instance of the composer.", "mioW");
            IIoConnection stored = connection;
            if (connection != null && !(connection is IoVoidConnection) && !(connection is IoVariableConnection) && !(connection is IoConnectionRecord))
                stored = connection.ConnectionType == EIoConnectionType.Void ? (IIoConnection)new IoVoidConnection()
                    : new IoConnectionRecord(connection.ConnectionType, connection.Display(), connection.Serialize());
            instance.SetIoMapping(ioDecl.Id, stored);
        }

        /// <summary>
        /// Whether the instance's function block implements the slot's type (the interface, or the block of a pointer slot; a
        /// slot without a type takes any instance) and, when <paramref name="bCheckConnections"/>, the slot does not hold the
        /// instance already. (Whether the slot has room is checked when the instance is added: a reference that replaces
        /// another is added after the other is removed.)
        /// </summary>
        public bool IsCompatibleModuleInstance(bool bCheckConnections, IModuleSlotObject mso, IModuleInstanceObject mio)
        {
            if (mso == null || mio == null || mio.MetaData == null)
                return false;
            if (!Fits(mso.Declaration, mio.MetaData.FBDeclaration))
                return false;
            return !bCheckConnections || !mso.Modules.Any(c => c.Target != null && c.Target.InstanceGuid == mio.InstanceGuid);
        }

        /// <summary>The path from the one instance to the other: ".." up to their common instance, then the names down, separated by '/'; null when they lie in different projects.</summary>
        public string GetRelativePath(IModuleInstanceObject mioFrom, IModuleInstanceObject mioTo)
        {
            if (mioFrom == null || mioTo == null || mioFrom.MetaObject == null || mioTo.MetaObject == null
                || mioFrom.MetaObject.ProjectHandle != mioTo.MetaObject.ProjectHandle)
                return null;
            List<IModuleInstance> from = Chain(mioFrom), to = Chain(mioTo);
            int nCommon = 0;
            while (nCommon < from.Count && nCommon < to.Count && from[nCommon].InstanceGuid == to[nCommon].InstanceGuid)
                nCommon++;
            var parts = Enumerable.Repeat("..", from.Count - nCommon).Concat(to.Skip(nCommon).Select(i => i.InstanceName));
            return string.Join("/", parts);
        }

        static List<IModuleInstance> Chain(IModuleInstance mi)
        {
            var chain = new List<IModuleInstance>();
            for (IModuleInstance instance = mi; instance != null; instance = instance.Parent)
                chain.Insert(0, instance);
            return chain;
        }

        static bool IsFull(IModuleSlotObject mso)
        {
            IModuleSlotDecl decl = mso.Declaration;
            return decl != null && decl.MaxConnections > 0 && mso.NumConnections >= decl.MaxConnections;
        }

        /// <summary>Whether the function block implements the slot's type (any block fits a slot without a type).</summary>
        static bool Fits(IModuleSlotDecl decl, IDecl fb)
        {
            IIECType type = decl == null ? null : decl.Type ?? (decl is IModuleSlotDecl3 ? ((IModuleSlotDecl3)decl).PointerType : null);
            if (type == null)
                return true;
            bool bPointer = type is IIECPointerType;
            IIECType named = bPointer ? ((IIECPointerType)type).Base : type;
            int nProj = named is IIECUserDefType && ((IIECUserDefType)named).Pos != null ? ((IIECUserDefType)named).Pos.ProjectHandle : -1;
            var ci = new ComposerCompileInfo();
            IDecl typeDecl = ci.FindDeclaration(nProj, Guid.Empty, named.Name);
            if (fb == null || typeDecl == null)
                return false;
            return bPointer ? ci.ImplementsFB(fb, typeDecl) : ci.ImplementsInterface(fb, typeDecl);
        }

        static string ModuleName(IModule md)
        {
            var module = md as Module;
            return module != null ? module.ModuleName : md.ToString();
        }

        static void AddSlots(int nProj, Guid gdInstance, IModule md)
        {
            foreach (IModuleSlotDecl slot in md.Slots)
                SystemInstances.ObjectMgr.AddObject(nProj, gdInstance, Guid.NewGuid(), new ModuleSlotObject { SlotId = slot.Id }, slot.Id, -1);
        }

        /// <summary>The name, with _1, _2, ... added when another of the names is equal (ignoring case).</summary>
        internal static string MakeUnique(string stBaseName, IEnumerable<string> names)
        {
            var taken = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            string stName = stBaseName;
            for (int i = 1; taken.Contains(stName); i++)
                stName = stBaseName + "_" + i;
            return stName;
        }
        /// <summary>The application of the nearest toplevel instance at or above the instance.</summary>
        public Guid GetToplevelHome(IModuleInstanceObject mio)
        {
            for (var instance = mio as IModuleInstance; instance != null; instance = instance.Parent)
            {
                var info = instance.ToplevelInfo as ToplevelInfo;
                if (info != null)
                    return info.Application;
            }
            return Guid.Empty;
        }
    }
}
