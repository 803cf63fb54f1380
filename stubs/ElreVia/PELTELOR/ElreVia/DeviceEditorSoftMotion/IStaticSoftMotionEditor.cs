// Stand-in of the host (IDE core) type IStaticSoftMotionEditor: a plain replacement so the parts compile; not the real host.
// The host's motion axis editor (065 injects it by its type guid; no member is called).
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    public interface IStaticSoftMotionEditor
    {
    }
}
