/*
 * Adds product, category, vendor and revision fields to device identity; ProductType, ProductClass
 * and DDFVersion are read-only.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface IDiaDeviceIdentification : IDeviceIdentification
    {
        ProductType ProductType { get; }
        string ProductClass { get; }
        string ProductCode { get; set; }

        string DDFVersion { get; }
        string DeviceCategory { get; set; }

        string VendorId { get; set; }
        string RevisionNo { get; set; }
    }
}
