// Stand-in of the host (IDE core) type IGatewayParamDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>One parameter a gateway driver takes: its id, name, type and default value.</summary>
    public interface IGatewayParamDescription
    {
        long Id { get; }

        string Name { get; }

        ParamType ParamType { get; }

        object Default { get; }
    }
}
