/*
 * Exposes only whether a URL filter accepted the URL.
 */
namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUrlAcceptFilterResult
    {
        bool Accepted { get; }
    }
}
