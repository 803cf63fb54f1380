/*
 * Decides whether a library is shown by finding the PLC that the library manager object belongs to
 * in the project and asking the constraints service whether that PLC accepts the library's display
 * name.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using CodeBase;
using PELTELOR.ElreVia.Core.Components;

namespace DeviceService
{
    [TypeGuid("{bd7d72c9-05ec-49ed-affb-31746c476776}")]
    internal class LibraryFilterProvider : ILibraryFilterProvider
    {
        public bool DisplayLibrary(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bExpertMode)
        {
            var plcStub = DeviceHelper.GetPlcDeviceStubFromChild(nProjectHandle, libManObjectGuid);
            var infoProtocol = DeviceHelper.GetDeviceIdentification(plcStub);
            return AP.DeviceConstraintsService.VerifyLibraryIsAvailableToPlc(infoProtocol, stDisplayName);
        }
    }
}
