// Stand-in of the host (IDE core) type IDtmObjectProperty: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>A property of a device object that holds FDT data of its DTM. (Members are added as callers need them.)</summary>
    public interface IDtmObjectProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
    {
    }
}
