// Stand-in of the host (IDE core) type IParameter5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the parameter interface (part 161 asks a new parameter for it to leave it out of the download). (Members are added as callers need them.)</summary>
    public interface IParameter5 : IParameter4
    {
    }
}
