// Stand-in of the host (IDE core) type IEditorPageAppearance2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Further appearance of a device editor page. Implemented by parts (020, 024, 056, 104, 161, ...): a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IEditorPageAppearance2
    {
    }
}
