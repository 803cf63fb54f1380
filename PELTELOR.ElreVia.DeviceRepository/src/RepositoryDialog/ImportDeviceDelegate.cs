// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the hook an OEM customization may give for imports).
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Called before a description is imported (OEM customization "DeviceRepository"/"ImportDevice"); false refuses the import.</summary>
    public delegate bool ImportDeviceDelegate(Stream stream, IRepositorySource src, string stSourcePath);
}
