// Written for this build: the redundancy editor as its pages and tabs call it.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyEditorFrame
    {
        IMetaObject GetMetaObject(bool bToModify);
        IDeviceObject GetDeviceObject(bool bToModify);
        IRedundancyObject GetRedundancyObject(bool bToModify);
        void Reload();
    }
}
