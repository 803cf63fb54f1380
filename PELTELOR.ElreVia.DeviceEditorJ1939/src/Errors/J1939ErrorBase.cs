// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the base of its configuration faults).
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    /// <summary>A fault of the J1939 configuration of one device (the object of a project), for the editor or the compile messages.</summary>
    internal abstract class J1939ErrorBase : IJ1939Error
    {
        protected J1939ErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            IsCompileMessage = bCompileMessage;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>True when the fault is reported among the compile messages.</summary>
        public bool IsCompileMessage { get; }

        public abstract string Text { get; }

        public abstract Severity Severity { get; }

        public abstract long Position { get; }

        /// <summary>The name of the device the fault is in; empty when no project object is named (an editor's own check).</summary>
        public string DeviceName
        {
            get
            {
                if (ProjectHandle < 0 || ObjectGuid == Guid.Empty)
                    return string.Empty;
                IObjectManager objectMgr = APEnvironment.ObjectMgr;
                return objectMgr != null && objectMgr.ExistsObject(ProjectHandle, ObjectGuid)
                    ? objectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name
                    : string.Empty;
            }
        }
    }
}
