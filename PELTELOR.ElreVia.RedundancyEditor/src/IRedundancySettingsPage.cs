// Written for this build: the settings page of the redundancy editor as its tabs call it.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancySettingsPage
    {
        IMetaObject GetMetaObject(bool bToBeModified);
        IDeviceObject GetDeviceObject(bool bToBeModified);
        IRedundancyObject GetRedundancyObject(bool bToBeModified);
        void Reload();
    }
}
