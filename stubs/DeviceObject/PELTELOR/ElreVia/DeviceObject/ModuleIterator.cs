// Stand-in half of the host's device object plug-in (type ModuleIterator): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Walks the I/O tree of the devices of a project by their connectors: the connector above a device's child-role
    /// connector is the parent device's parent-role connector of the same interface; the connectors below a parent-role
    /// connector are the child-role connectors of that interface of the devices below its device (in their order).
    /// </summary>
    internal class ModuleIterator : IIoModuleIterator
    {
        sealed class Reference : IIoModuleReference, IIoModuleEditorHelper
        {
            readonly int _nProjectHandle;
            readonly Guid _deviceGuid;
            readonly int _nConnectorId;

            internal Reference(IConnector connector)
            {
                IMetaObject meta = connector.GetDeviceObject().MetaObject;
                _nProjectHandle = meta.ProjectHandle;
                _deviceGuid = meta.ObjectGuid;
                _nConnectorId = connector.ConnectorId;
                Connector = connector;
            }

            internal IConnector Connector { get; }

            public bool IsConnector { get { return true; } }

            public IIoModuleEditorHelper CreateEditorHelper() { return this; }

            public IConnector GetConnector(bool bToModify)
            {
                IMetaObject meta = bToModify ? APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _deviceGuid)
                    : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _deviceGuid);
                var device = meta?.Object as IDeviceObject;
                if (device == null)
                    return null;
                foreach (IConnector connector in device.Connectors)
                    if (connector.ConnectorId == _nConnectorId)
                        return connector;
                return null;
            }

            public void Dispose() { }
        }

        Reference _current;
        List<IConnector> _siblings = new List<IConnector>();
        int _nSibling = -1;

        internal ModuleIterator(IConnector start)
        {
            _current = new Reference(start);
        }

        public IIoModuleReference Current { get { return _current; } }

        static IDeviceObject DeviceOf(int nProjectHandle, Guid guid)
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid)?.Object as IDeviceObject;
        }

        static IConnector FindConnector(IDeviceObject device, string stInterface, ConnectorRole role)
        {
            if (device == null)
                return null;
            foreach (IConnector connector in device.Connectors)
                if (connector.ConnectorRole == role && connector.Interface == stInterface)
                    return connector;
            return null;
        }

        public bool MoveToParent()
        {
            IConnector connector = _current.Connector;
            IMetaObject meta = connector.GetDeviceObject().MetaObject;
            if (connector.ConnectorRole != ConnectorRole.Child || meta == null || meta.ParentObjectGuid == Guid.Empty)
                return false;
            IConnector parent = FindConnector(DeviceOf(meta.ProjectHandle, meta.ParentObjectGuid), connector.Interface, ConnectorRole.Parent);
            if (parent == null)
                return false;
            _current = new Reference(parent);
            _siblings = new List<IConnector>();
            _nSibling = -1;
            return true;
        }

        public bool MoveToFirstChild()
        {
            IConnector connector = _current.Connector;
            IMetaObject meta = connector.GetDeviceObject().MetaObject;
            if (connector.ConnectorRole != ConnectorRole.Parent || meta == null)
                return false;
            var children = new List<IConnector>();
            foreach (Guid guid in meta.SubObjectGuids)
            {
                IConnector child = FindConnector(DeviceOf(meta.ProjectHandle, guid), connector.Interface, ConnectorRole.Child);
                if (child != null)
                    children.Add(child);
            }
            if (children.Count == 0)
                return false;
            _siblings = children;
            _nSibling = 0;
            _current = new Reference(children[0]);
            return true;
        }

        public bool MoveToNextSibling()
        {
            if (_nSibling < 0 || _nSibling + 1 >= _siblings.Count)
                return false;
            _nSibling++;
            _current = new Reference(_siblings[_nSibling]);
            return true;
        }

        public void Dispose() { }
    }
}
