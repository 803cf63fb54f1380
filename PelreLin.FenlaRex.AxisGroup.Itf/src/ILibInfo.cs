// Written for this build: one library the axis group needs (read from its library configuration), as its loaders use it.
namespace PelreLin.FenlaRex.AxisGroup
{
    public interface ILibInfo
    {
        LibType LibraryType { get; }
        string Name { get; }
        string Vendor { get; }
        string Version { get; }
    }
}
