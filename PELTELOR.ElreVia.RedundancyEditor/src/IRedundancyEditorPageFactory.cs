// Written for this build: a plug-in that adds pages to the redundancy editor.
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyEditorPageFactory
    {
        IBaseRedundancyEditor Create(IRedundancyEditorFrame editorFrame);
    }
}
