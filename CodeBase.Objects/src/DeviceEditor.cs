// Missing vendor code (CodeBase.Objects), written for this build from its callers (213's data location update); not the
// vendor's own file. Compiled into 013_CodeBase.
using System;
using CodeBase.DeviceBinding;

namespace CodeBase.Objects
{
    /// <summary>
    /// An editor of one device object: its data elements are read and written by connector, parameter id and
    /// sub-element path (the device is opened for modifying at the first change; <see cref="GenericEditor.Save"/> saves it).
    /// </summary>
    public class DeviceEditor : GenericEditor
    {
        private readonly DeviceEditorWrapper wrapper;

        public DeviceEditor(int projectHandle, Guid objectGuid)
            : base(projectHandle, objectGuid)
        {
            wrapper = new DeviceEditorWrapper(this);
        }

        /// <summary>An editor of the device the stub names (written for 166's project-constraints verifier).</summary>
        public DeviceEditor(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub deviceStub)
            : this(deviceStub.ProjectHandle, deviceStub.ObjectGuid)
        {
        }

        /// <summary>The whole parameter of the connector (null when missing); <paramref name="isToModify"/> reads the object opened for modifying.</summary>
        public PELTELOR.ElreVia.DeviceObject.IDataElement GetParameter(int connectorId, long parameterId, bool isToModify)
        {
            var connector = wrapper.GetConnector(connectorId, isToModify);
            return connector == null ? null : DeviceEditorWrapper.GetDataElement(connector, parameterId);
        }

        /// <summary>The value of the data element; a read with <paramref name="isToModify"/> reads the object opened for modifying.</summary>
        public string this[int connectorId, long parameterId, string subElementPath, bool isToModify]
        {
            get { return wrapper.GetDataElement(new ParameterReference(connectorId, parameterId, subElementPath), isToModify)?.Value; }
            set { wrapper.SetDataElementValue(value, connectorId, parameterId, subElementPath); }
        }
    }
}
