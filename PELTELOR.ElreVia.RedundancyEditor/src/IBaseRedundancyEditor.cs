// Written for this build: an editor that brings its pages into the redundancy editor (it is a page itself).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IBaseRedundancyEditor : IRedundancyEditorPage
    {
        IRedundancyEditorPage[] Pages { get; }
        void Reload();
        void Save(bool bCommit);
    }
}
