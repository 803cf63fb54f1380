// Written for this build: how a redundancy editor page shows (identifier, own online mode).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyEditorPageAppearance
    {
        string PageIdentifier { get; }
        bool HasOnlineMode { get; }
    }
}
