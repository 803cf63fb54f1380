// Stand-in of the host (IDE core) type IIoModuleReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A module of the I/O tree as an iterator reaches it.</summary>
    public interface IIoModuleReference
    {
        /// <summary>Whether the module is a connector of a device.</summary>
        bool IsConnector { get; }

        /// <summary>Access to the module's connector in its device (to read, or to modify).</summary>
        IIoModuleEditorHelper CreateEditorHelper();
    }
}
