// Stand-in of the host (IDE core) type IDeviceScannerFactory: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>Scans the network below a device for the devices of one or more device types (a plug-in found by the component model).</summary>
    public interface IDeviceScannerFactory
    {
        bool Enabled(int iDeviceType, out bool bMatch);

        bool GetMatch(int iDeviceType);

        bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData);

        List<Control> GetAdditionalControls(int iDeviceType);

        List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType);

        bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice);

        bool FilterData(List<DeviceScanAdditionalParameters> paramlist);

        void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist);

        bool IdentifyButtonAvailable(int iDeviceType);

        bool NominateButtonAvailable(int iDeviceType);

        bool UploadDeviceDescriptionAvailable(int iDeviceType);

        string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter);

        byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter);

        string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist);

        IDeviceDescriptionConverterFactory GetConverter();

        bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);

        bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);

        void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc);

        /// <summary>Scans the network below the root device; the devices found.</summary>
        List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootdevice);

        void IdentifyDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice, bool bIdentifyOn);

        void NominateDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice);
    }
}
