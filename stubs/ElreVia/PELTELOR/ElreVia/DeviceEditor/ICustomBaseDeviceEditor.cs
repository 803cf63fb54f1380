// Stand-in of the host (IDE core) type ICustomBaseDeviceEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A device editor (or page) of a plug-in's own making, that the host's device editor frame treats as custom. (Members are added as callers need them.)</summary>
    public interface ICustomBaseDeviceEditor
    {
    }
}
