/*
 * Navigates and queries the project object tree of the host environment for axis group code. Every
 * lookup starts from metadata stubs fetched by project handle and object GUID through the object
 * manager. Ancestors are reached by following parent GUIDs, and descendants by expanding
 * sub-object GUIDs. Results are either filtered by object type or name, or turned into the live
 * object by reading it from the object manager and casting it. The class keeps no state of its own
 * apart from a fixed list of drive module type codes used to recognise axis devices.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
// using PELTELOR.ElreVia.Core.Environment; (no type of it is used; declaring that host namespace in the stand-in would hide System.Environment from the host code under PELTELOR.ElreVia.Core)
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IEC61131.Device;
using PELTELOR.ElreVia.IECObject;
using PELTELOR.ElreVia.SoftMotionActuatorObject;
using PELTELOR.ElreVia.SoftMotionAxisObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.CompilerServices;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.AxisGroup.Itf;
using System.Linq;

namespace PelreLin.FenlaRex.AxisGroup
{
    /// <summary>
    /// 定制的函数提供类。
    /// </summary>
    [TypeGuid("{2E79A9EE-0A3A-4A95-BDC0-E6DBFA28E39E}")]
    public partial class ObjectHelperProvider : IDiaObjectHelperProvider
    {
        #region IDiaObjectHelperProvider
        /// <summary>
        /// Walks upward from the given stub, yielding the nearest parent first and the topmost
        /// ancestor last; the stub passed in is never yielded itself, and a stub with no parent
        /// yields nothing.
        /// </summary>
        public IEnumerable<IMetaObjectStub> EnumAncestors(IMetaObjectStub mos)
        {
            IMetaObjectStub mosCur = mos;
            while (mosCur.ParentObjectGuid != Guid.Empty)
            {
                mosCur = GetStub(mosCur.ProjectHandle, mosCur.ParentObjectGuid);
                yield return mosCur;
            }
        }

        public IMetaObjectStub GetStub(int nProjHandle, Guid gdObj)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
        }

        /// <summary>
        /// Resolves the topmost device above the application, then searches that device's whole
        /// subtree for a stub that matches the normalised name.
        /// </summary>
        public IMetaObjectStub FindObjByName(int nProj, Guid guidApp, string stObjName)
        {
            var mosRoot = FindRootDevice(GetStub(nProj, guidApp));

            if (mosRoot == null)
            {
                return null;
            }

            var mosDescendants = EnumDescendants(mosRoot.ProjectHandle, mosRoot.ObjectGuid);

            var variableName = GetVariableName(stObjName);

            // The search is breadth-first, so the match nearest to the root device wins.
            var deviceExist = Fun.Find(new Fun1<IMetaObjectStub, bool>(mos => IsDeviceExist(mos, variableName)), mosDescendants);

            if (deviceExist == null)
            {
                return null;
            }

            return deviceExist;
        }

        /// <summary>
        /// Reversing the ancestor order makes the search start at the top of the tree, so the
        /// outermost device ancestor is returned rather than the nearest one.
        /// </summary>
        public IMetaObjectStub FindRootDevice(IMetaObjectStub mos)
        {
            var isDeviceObject = new Fun1<IMetaObjectStub, bool>(HasObjType<IDeviceObject>);
            return Fun.Find(isDeviceObject, Fun.Reversed(EnumAncestors(mos)));
        }

        /// <summary>
        /// A stub that no longer points to a valid object or project is ignored here, so the call
        /// quietly opens nothing instead of throwing.
        /// </summary>
        public void OpenEditorView(IMetaObjectStub metaObject)
        {
            try
            {
                var factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(
                    metaObject.ObjectType, metaObject.EmbeddedObjectTypes);

                APEnvironment.Engine.Frame.OpenEditorView(metaObject, factory, null);
            }
            catch (InvalidObjectGuidException)
            {
            }
            catch (InvalidProjectHandleException)
            {
            }
        }

        /// <summary>
        /// Anything that is not a device object is rejected before it is read, so ObtainTarget is
        /// only called on devices.
        /// </summary>
        public bool IsAxisDevice(IMetaObjectStub mos)
        {
            var isDeviceObject = HasObjType<IDeviceObject>(mos);

            if (!isDeviceObject) return false;

            var deviceObject = ObtainTarget<IDeviceObject>(mos);

            var deviceIdentification = deviceObject.DeviceIdentification;

            return IsSMDriveModuleType(deviceIdentification.Type);
        }

        private bool IsSMDriveModuleType(int moduleType)
        {
            return Fun.Exists(smDriveModuletypes, new Fun1<int, bool>(t => t == moduleType));
        }

        /// <summary>
        /// Strips one leading dot and then an IoConfig_Globals prefix, compared case-insensitively.
        /// For example, " .IOCONFIG_GLOBALS.Axis1 " becomes ".IOCONFIG_GLOBALS.Axis1" after
        /// trimming, then "IOCONFIG_GLOBALS.Axis1", then "Axis1".
        /// </summary>
        private string GetVariableName(string name)
        {
            var trimmedName = name.Trim();
            if (trimmedName.StartsWith("."))
                trimmedName = trimmedName.Substring(1);
            if (trimmedName.StartsWith("IoConfig_Globals.", StringComparison.InvariantCultureIgnoreCase))
                trimmedName = trimmedName.Substring("IoConfig_Globals.".Length);
            return trimmedName;
        }

        /// <summary>
        /// Breadth-first traversal that yields the start stub first. The list works as a FIFO
        /// queue, and children are appended only after their parent has been yielded, so the tree
        /// is expanded lazily as the caller enumerates.
        /// </summary>
        public IEnumerable<IMetaObjectStub> EnumDescendants(int nProj, Guid gdObj)
        {
            var queue = new List<IMetaObjectStub>();

            queue.Add(GetStub(nProj, gdObj));

            while (queue.Count > 0)
            {
                var mosCur = queue[0];
                queue.RemoveAt(0);
                yield return mosCur;
                queue.AddRange(EnumChildren(mosCur));
            }
        }

        public T FindParentObjectOfType<T>(int nProjHandle, Guid gdObj)
        {
            var stubParent = FindParentObjectStubOfType<T>(nProjHandle, gdObj);

            if (stubParent == null)
            {
                return default(T);
            }

            return ObtainTarget<T>(stubParent);
        }

        /// <summary>
        /// Checks the object itself before its parents, so an object of the requested type returns
        /// itself. Recursion ends with null when a parent GUID of Guid.Empty is reached.
        /// </summary>
        public IMetaObjectStub FindParentObjectStubOfType<T>(int nProj, Guid gdObj)
        {
            if (gdObj == Guid.Empty)
            {
                return null;
            }

            var stub = GetStub(nProj, gdObj);

            if (HasType<T>(stub))
            {
                return stub;
            }

            return FindParentObjectStubOfType<T>(nProj, stub.ParentObjectGuid);
        }

        public T ObtainTarget<T>(IMetaObjectStub mos)
        {
            // The cast throws if the stored object does not implement T, so callers check the type
            // first.
            return (T) APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
        }

        /// <summary>
        /// Matches by the interface's full name on the stub's object type. HasObjType instead uses
        /// assignability, so the two checks can disagree.
        /// </summary>
        public bool HasType<T>(IMetaObjectStub mos)
        {
            return ReflectionHelper.CheckImplementsInterface(mos.ObjectType, typeof(T).FullName);
        }

        public IEnumerable<T> AllObjects<T>(int nProj)
        {
            var mosRes = Fun.Filter(new Fun1<IMetaObjectStub, bool>(HasType<T>), AllObjectStubs(nProj));
            return Fun.Map(new Fun1<IMetaObjectStub, T>(ObtainTarget<T>), mosRes);
        }

        public IEnumerable<IMetaObjectStub> AllObjectStubs(int nProj)
        {
            var gdsUsing = APEnvironment.ObjectMgr.GetAllObjects(nProj);
            return Fun.Map(new Fun1<Guid, IMetaObjectStub>(gd => GetStub(nProj, gd)), gdsUsing);
        }

        public IEnumerable<T> SubObjects<T>(int nProj, Guid gdParent)
        {
            var mosRes = Fun.Filter(new Fun1<IMetaObjectStub, bool>(HasType<T>), SubObjectStubs(nProj, gdParent));
            return Fun.Map(new Fun1<IMetaObjectStub, T>(ObtainTarget<T>), mosRes);
        }

        /// <summary>
        /// Returns the stub followed by every nested sub-object in pre-order, recursing through
        /// each child's own subtree; Guid.Empty gives an empty sequence.
        /// </summary>
        public IEnumerable<IMetaObjectStub> SubObjectStubs(int nProj, Guid gdObj)
        {
            if (gdObj == Guid.Empty)
            {
                return new IMetaObjectStub[] { };
            }
            var mos = GetStub(nProj, gdObj);
            var lists = Fun.Map(new Fun1<Guid, IEnumerable<IMetaObjectStub>>(gd => SubObjectStubs(nProj, gd)), mos.SubObjectGuids);
            return Fun.Join(Fun.Tuple(mos), Fun.Join(lists));
        }

        public bool HasName(string stName, IMetaObjectStub mos)
        {
            // Names are compared without regard to case, using invariant culture rules.
            return mos.Name.Equals(stName, StringComparison.InvariantCultureIgnoreCase);
        }

        public IEnumerable<IMetaObjectStub> EnumTreeTaskObj<T>(IMetaObjectStub root)
        {
            var filter = new Fun1<IMetaObjectStub, bool>(HasObjType<T>);
            var mosFound = EnumTree(root);
            return Fun.Filter(filter, mosFound);
        }

        public bool HasObjType<T>(IMetaObjectStub mos)
        {
            return typeof(T).IsAssignableFrom(mos.ObjectType);
        }

        public IEnumerable<IMetaObjectStub> EnumTree(IMetaObjectStub root)
        {
            // A null root is rejected up front with the method name given as the parameter name.
            if (root == null)
                throw new ArgumentNullException("EnumTree");

            Fun1<IMetaObjectStub, IEnumerable<IMetaObjectStub>> getChildren = EnumChildren;
            return Fun.DFS(root, getChildren, default(Fun.DFSOrder));
        }

        public IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
        {
            return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
        }

        public IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds)
        {
            // Binds the project handle as GetStub's first argument, so each GUID is resolved
            // within the same project as the parent.
            return Fun.Map(Fun.Bind1st<int, Guid, IMetaObjectStub>(GetStub, nProj), gds);
        }

        /// <summary>
        /// A null axis group yields null; otherwise the first kinematic parameter with the matching
        /// Id is returned.
        /// </summary>
        public IDiaParameterValue FindParam(IDiaAxisGroupObject ag, uint Id)
        {
            if (ag != null)
            {
                return Fun.Find(new Fun1<IDiaParameterValue, bool>(pv => pv.Id == Id), ag.Kinematic.Params);
            }

            return null;
        }

        #endregion

        #region 私有属性
        private readonly string DEFAULT_IECOBJECT_NAME = "$(DeviceName)";

        /// <summary>
        /// Module type codes that count as axis devices in IsAxisDevice: the motion drive variants
        /// plus PO_AXIS.
        /// </summary>
        private readonly IList<int> smDriveModuletypes = Fun.Tuple(AxisGroupConstants.SM_DRIVE_GENERAL
                                                                        , AxisGroupConstants.SM_DRIVE_POSCONTROL
                                                                        , AxisGroupConstants.SM_DRIVE_CAN
                                                                        , AxisGroupConstants.SM_DRIVE_ETHERCAT
                                                                        , AxisGroupConstants.SM_DRIVE_SERCOSIII
                                                                        , AxisGroupConstants.SM_DRIVE_SPECIFIC
                                                                        , AxisGroupConstants.SM_DRIVE_LOGIC
                                                                        , AxisGroupConstants.PO_AXIS);

        /// <summary>
        /// Both helpers are read from APEnvironment on every access rather than cached.
        /// </summary>
        protected IProjectStructureHelper ProjectStructureHelper { get { return APEnvironment.PSHelper; } }
        protected IDeviceObjectHelper DeviceObjectHelper { get { return APEnvironment.DeviceObjectHelper; } }
        #endregion

    }
}
