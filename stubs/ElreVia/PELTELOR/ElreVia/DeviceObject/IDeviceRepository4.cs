// Stand-in of the host (IDE core) type IDeviceRepository4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device repository interface; part 176's repository implements it.</summary>
    public interface IDeviceRepository4 : IDeviceRepository3
    {
        /// <summary>Installs the description (of any format a converter reads) into the location; its identification.</summary>
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification ImportDevice(System.IO.Stream stream, IRepositorySource src, string stSourcePath);

        /// <summary>The Device element of the installed description of the device (in the repository's own format), or null.</summary>
        System.Xml.XmlNode GetXmlDeviceNode(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device);
    }
}
