// Stand-in of the host (IDE core) type IGSDConverter : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>
    /// A converter plug-in of the PROFIBUS device import (found by its [TypeGuid]): turns the GSD
    /// data of a slave into its device description file.
    /// </summary>
    public interface IGSDConverter
    {
        /// <summary>
        /// The content of the device description file stSDDFile of the slave stDeviceName, whose
        /// GSD file is stNativeDesc.
        /// </summary>
        byte[] ConvertToSDD(string stNativeDesc, string stDeviceName, string stSDDFile, IGSDData gsdData);
    }
}
