// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 056 from its callers (056's
// ConnectorEditorObjectProvider and DeviceObjectProvider derive from it): read and write access to one device object
// of a project. (Part 058, not in the build, ships its own copy inside a merged file with other SDK classes.)
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Gives the device object of one project node for reading, or opened for change until ReleaseAll.
    /// </summary>
    public class BaseObjectProvider : IDeviceObjectProvider
    {
        private readonly Guid _devObjGuid;
        private readonly bool _keepDevObj;
        private IDeviceObject _devObjRead;
        private IDeviceObject _devObjModify;

        /// <param name="keepDevObj">keep the object read once and hand it out again unless a fresh copy is asked for</param>
        public BaseObjectProvider(int projectHandle, Guid devObjGuid, bool keepDevObj = false)
        {
            ProjectHandle = projectHandle;
            _devObjGuid = devObjGuid;
            _keepDevObj = keepDevObj;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid => _devObjGuid;

        public IPSNode GetNode(Guid objectGuid)
        {
            return SystemInstances.ObjectMgr.GetProjectStructure(ProjectHandle)?.FindNode(objectGuid, true);
        }

        public virtual IDeviceObject GetDeviceObjectToRead(string identifier, bool refresh)
        {
            // An object opened for change is what later reads must see.
            if (_devObjModify != null && _devObjModify.MetaObject != null && _devObjModify.MetaObject.IsToModify)
                return _devObjModify;
            if (_keepDevObj && !refresh && _devObjRead != null)
                return _devObjRead;
            IPSNode node = GetNode(_devObjGuid);
            _devObjRead = node?.GetObject(false) as IDeviceObject;
            return _devObjRead;
        }

        public virtual IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            if (_devObjModify != null && _devObjModify.MetaObject != null && _devObjModify.MetaObject.IsToModify)
                return _devObjModify;
            IPSNode node = GetNode(_devObjGuid);
            _devObjModify = node?.GetObject(true) as IDeviceObject;
            return _devObjModify;
        }

        /// <summary>The provider opens one object: releasing it under any identifier releases that one.</summary>
        public virtual void Release(string identifier, bool bCommit)
        {
            ReleaseAll(bCommit);
        }

        public virtual void ReleaseAll(bool bCommit)
        {
            if (_devObjModify != null && _devObjModify.MetaObject != null && _devObjModify.MetaObject.IsToModify)
                SystemInstances.ObjectMgr.SetObject(_devObjModify.MetaObject, bCommit, null);
            _devObjModify = null;
            _devObjRead = null;
        }
    }
}
