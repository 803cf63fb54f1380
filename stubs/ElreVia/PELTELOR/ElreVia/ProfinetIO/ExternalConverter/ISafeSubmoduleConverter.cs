// Stand-in of the host (IDE core) type ISafeSubmoduleConverter : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>Converts a fail-safe (PROFIsafe) submodule: also takes its F-parameter record.</summary>
    public interface ISafeSubmoduleConverter : ISubmoduleConverter
    {
        IFParameterRecordData FParamRecordData { get; }
    }
}
