// Stand-in of the host (IDE core) type DeviceInfoAdditionalFiles: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The additional files of a device description as parts call them on IDeviceInfo (tests' device infos implement
    /// IDeviceInfo without them): those of an <see cref="IDeviceInfo4"/>, else none (null).
    /// </summary>
    public static class DeviceInfoAdditionalFiles
    {
        extension(IDeviceInfo info)
        {
            public IRepositoryFileReferenceCollection AdditionalFiles
            {
                get { return (info as IDeviceInfo4)?.AdditionalFiles; }
            }
        }
    }
}
