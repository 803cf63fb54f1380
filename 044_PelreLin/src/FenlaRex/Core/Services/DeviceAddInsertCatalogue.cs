/*
 * Filters the device catalogue for normal add and insert operations. For each candidate it decides
 * whether the candidate is hidden. Match returns true, with bDoNotShowDevice set, when the
 * candidate is hidden. Otherwise the decision passes to RIODeviceAddInsertCatalogue. A candidate
 * is hidden when the repository marks it as not user-addable, or when it is an old EtherCAT
 * version while the display-all checkbox is off. It is also hidden when no adapter link exists
 * between the target, or the root controller for fieldbus-master parents, and the candidate.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{4957C024-8E07-4A58-8925-EDF8CAACAFA9}")]
    internal class DeviceAddInsertCatalogue : IDeviceCatalogueFactory2, IDeviceCatalogueFactory
    {
        /// <summary>
        /// Any other context returns false at once. When FilterDevice returns false, the RIO
        /// catalogue's answer and out value decide. When FilterDevice returns true, the RIO
        /// catalogue is not consulted.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {
            bDoNotShowDevice = false;

            return (context == AddDeviceContext.InsertNormal || context == AddDeviceContext.AddNormal) &&
                (FilterDevice(mos, devdesc, out bDoNotShowDevice) || RIODeviceAddInsertCatalogue.Instance.Match(mos, devdesc, source, out bDoNotShowDevice, context));
        }

        /// <summary>
        /// This older overload never matches and never hides a device.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;
            return false;
        }

        private bool FilterDevice(IMetaObjectStub mos, IDeviceDescription devdesc, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;

            if (mos == null || devdesc == null)
                return false;

            // mos is the object being added to. If it is not an IDeviceObject5, the candidate is
            // left to the other filter.
            IDeviceObject5 targetDeviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(mos.ObjectGuid) as IDeviceObject5;
            if (targetDeviceObject == null)
                return false;

            if (!CanBeAddedByUser(devdesc.DeviceIdentification))
            {
                bDoNotShowDevice = true;
                return true;
            }
            
            if (!Utility.IsDevRepoControlDisplayAllCheckBoxChecked())
            {
                IDeviceCollection list = APEnvironment.ElreViaDevRepo.GetAllDevices();

                if (APEnvironment.DeviceTypeHelper.IsOldVersionECATDevice(list, devdesc.DeviceIdentification))
                {
                    bDoNotShowDevice = true;
                    return true;
                }
            }

            //check if deviceIdentification can be added to this mos
            IDiaFieldbusAdapterProperty adapterProp;
            // A candidate with no adapter property in the repository is not handled here.
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(devdesc.DeviceIdentification, true, out adapterProp))
                return false;

            IDiaDeviceProperty deviceProp;
            APEnvironment.DiaDeviceRepo.GetDeviceProperty(targetDeviceObject.DeviceIdentificationNoSimulation, out deviceProp);
            if (deviceProp == null)
                return false;

            // A PLC target hides the candidate unless the repository has an adapter property
            // linking the PLC to the candidate.
            if (deviceProp.Id.ProductType == ProductType.Plc)
            {
                if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(targetDeviceObject.DeviceIdentificationNoSimulation, devdesc.DeviceIdentification, true, true, out adapterProp))
                {
                    bDoNotShowDevice = true;
                    return true;
                }
            }
            else
            {
                // For a non-PLC target, its adapter property under the root controller gives its
                // role. Only EtherCAT, PROFINET and EtherNet/IP master parents require the
                // candidate to link to the root controller. Every other role falls through to not
                // handled.
                IDeviceObject5 dr = APEnvironment.PSHelper.GetRootController(mos.ObjectGuid, mos.ProjectHandle) as IDeviceObject5;
                IDiaFieldbusAdapterProperty FatherProperty;
                APEnvironment.DiaDeviceRepo.GetAdapterProperty(dr.DeviceIdentificationNoSimulation, targetDeviceObject.DeviceIdentificationNoSimulation, true, true, out FatherProperty);
                if (FatherProperty == null)
                    return false;

                if (FatherProperty.NodeRole == FieldbusNodeRole.EtherCATMaster ||
                    FatherProperty.NodeRole == FieldbusNodeRole.ProfinetMaster ||
                    FatherProperty.NodeRole == FieldbusNodeRole.EtherNetIPMaster)
                {
                    if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(dr.DeviceIdentificationNoSimulation, devdesc.DeviceIdentification, true, true, out adapterProp))
                    {
                        bDoNotShowDevice = true;
                        return true;
                    }
                }
            }


            return false;
        }
        private bool CanBeAddedByUser(IDeviceIdentification deviceIdentification)
        {
            IDiaDeviceProperty deviceProp;
            // When the repository knows the device, its CanAddByUser flag decides.
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceIdentification, true, out deviceProp))
            {
                return deviceProp.NodeInfo.CanAddByUser;
            }

            //for device that doesn't meet daperic
            return true;
        }
    }
}
