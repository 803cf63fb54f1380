// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (ids of device descriptions).
namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    internal static class DevicePNIOScanFactory
    {
        /// <summary>
        /// The start of the id of the descriptions of one vendor and product, "0xVVVV_0xDDDD" (hex); an id goes on with
        /// "_" and the access point (as ScanDialogController.SplitDevdescID reads it).
        /// </summary>
        internal static string CreateDeviceID(int vendorId, int productId)
        {
            return string.Format("0x{0:X4}_0x{1:X4}", vendorId, productId);
        }
    }
}
