// Stand-in of the host (IDE core) type IDeviceDescriptionConverter3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter that can re-import the descriptions it made when its plug-in version changes.</summary>
    public interface IDeviceDescriptionConverter3 : IDeviceDescriptionConverter2
    {
        /// <summary>The device types whose descriptions this converter made.</summary>
        uint[] ResponsibleDeviceTypes { get; }

        /// <summary>Whether a description converted by the plug-in version given must be converted again.</summary>
        bool CheckUpdateImportFile(Version pluginVersionInstalled, IDeviceDescription devdesc);

        void StartReImport();

        void EndReImport();

        Version GetImportPluginVersion(IDeviceDescription devdesc);

        bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc);
    }
}
