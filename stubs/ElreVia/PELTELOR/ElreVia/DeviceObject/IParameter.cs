// Stand-in of the host (IDE core) type IParameter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A parameter of a device or connector. Implemented by the device object plug-in's stand-in
    /// half (stubs/DeviceObject/): a member added here needs its implementation there.
    /// </summary>
    public interface IParameter : IDataElement
    {
        long Id { get; }

        ChannelType ChannelType { get; }

        /// <summary>The access right of the parameter online (<paramref name="bOnline"/>) or in the project.</summary>
        AccessRight GetAccessRight(bool bOnline);

        /// <summary>Whether the parameter is written to the device on download.</summary>
        bool Download { get; }
    }
}
