/*
 * Decides whether a catalogue device should be hidden while a device is appended to or inserted at
 * the selected device, by comparing product series. Match picks a filter by context. Each filter
 * resolves both devices into properties through DiaDeviceRepo: the selected one via its object
 * guid, the candidate via its description. It hides the candidate only when the series differ. A
 * true result always comes with bDoNotShowDevice set to true. False means this class made no
 * decision.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    public class RIODeviceAddInsertCatalogue
    {
        /// <summary>
        /// Both sources are virtual properties read on every lookup, so a derived class can
        /// override them.
        /// </summary>
        protected virtual IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;
        
        protected virtual IDiaDeviceRepository2 DiaDeviceRepo => APEnvironment.DiaDeviceRepo;

        static RIODeviceAddInsertCatalogue _instance;
        internal static RIODeviceAddInsertCatalogue Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                _instance ??= new RIODeviceAddInsertCatalogue();
                return _instance;
            }
        }
        
        /// <summary>
        /// Only-Show RIO add-device when user is adding a rio device into an MS.
        /// </summary>
        /// <param name="mos">META file</param>
        /// <param name="devdesc">TPD file</param>
        /// <param name="source">Catalogue Source</param>
        /// <param name="bDoNotShowDevice">TRUE means device shouldn't be shown, FALSE means device should be shown.</param>
        /// <param name="context">the context in which device addition was called.</param>
        /// <returns>TRUE means handled, FALSE means unhandled.</returns>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
        {
            // The out value must be assigned even when the context matches neither branch.
            bDoNotShowDevice = false;

            if (context == AddDeviceContext.AppendDevice)
            {
                return FilterAppendDevice(mos, devdesc, out bDoNotShowDevice);
            }
            else if (context == AddDeviceContext.InsertDevice)
            {
                return FilterInsertDevice(mos, devdesc, out bDoNotShowDevice);
            }
            else
            {
                return false;
            }
        }

        private bool FilterAppendDevice(IMetaObjectStub mos, IDeviceDescription devdesc, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;

            if (!TryGetDeviceProperty(mos, out var selectedDevProperty))
                return false;

            // The selected device must be exactly Master_Module. This is stricter than the bitwise
            // test in IsTargetDevice.
            if (!selectedDevProperty.Id.ProductType.Equals(ProductType.Master_Module))
                return false;

            if (!TryGetDeviceProperty(devdesc, out var targetDevProperty))
                return false;

            if (!IsTargetDevice(targetDevProperty))
                return false;

            // Compares the selected device's category name with the candidate's series, ignoring
            // case. For example, category "AB" and series "ab" match, so the device stays shown
            // and the method returns false.
            if (!selectedDevProperty.Category.Name.Equals(targetDevProperty.ProdSeries, StringComparison.OrdinalIgnoreCase))
            {
                bDoNotShowDevice = true;
                return true;
            }

            return false;
        }

        private bool FilterInsertDevice(IMetaObjectStub mos, IDeviceDescription devdesc, out bool bDoNotShowDevice)
        {
            bDoNotShowDevice = false;

            if (!TryGetDeviceProperty(mos, out var selectedDevProperty))
                return false;

            if (!IsTargetDevice(selectedDevProperty))
                return false;

            if (!TryGetDeviceProperty(devdesc, out var targetDevProperty))
                return false;

            if (!IsTargetDevice(targetDevProperty))
                return false;

            // IsTargetDevice has already rejected blank series on both sides, so ProdSeries is not
            // null here. Series "X1" against "x1" keeps the device shown.
            if (!selectedDevProperty.ProdSeries.Equals(targetDevProperty.ProdSeries, StringComparison.OrdinalIgnoreCase))
            {
                bDoNotShowDevice = true;
                return true;
            }

            return false;
        }

        private bool TryGetDeviceProperty(IMetaObjectStub mos, out IDiaDeviceProperty selectedDevProperty)
        {
            selectedDevProperty = null;

            if (mos == null)
                return false;

            // An object that is missing or does not implement IDeviceObject5 yields null through
            // the cast.
            var devObj = DeviceObjectHelper.GetDeviceObject(mos.ObjectGuid) as IDeviceObject5;
            if (devObj == null)
                return false;

            // Uses the non-simulation identification.
            if (!DiaDeviceRepo.GetDeviceProperty(devObj.DeviceIdentificationNoSimulation, out selectedDevProperty))
                return false;

            return true;
        }

        private bool TryGetDeviceProperty(IDeviceDescription devdesc, out IDiaDeviceProperty targetDevProperty)
        {
            targetDevProperty = null;

            if (devdesc == null)
                return false;

            if (!DiaDeviceRepo.GetDeviceProperty(devdesc.DeviceIdentification, out targetDevProperty))
                return false;

            return true;
        }

        private bool IsTargetDevice(IDiaDeviceProperty targetDevProperty)
        {
            if (string.IsNullOrWhiteSpace(targetDevProperty.ProdSeries))
                return false;

            // Rejects any type containing all Master_Module bits, even when other flags are also
            // set.
            if ((ProductType.Master_Module & targetDevProperty.Id.ProductType) == ProductType.Master_Module)
                return false;

            // Only devices at RackPosition.OptionalLeft qualify.
            if (targetDevProperty.RackPosition != RackPosition.OptionalLeft)
                return false;

            return true;
        }
    }
}
