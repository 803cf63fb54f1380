// Written for this build: the family's interface of an event replacer of a view (not shipped; only the members its callers use).
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IViewEventReplacer
    {
    }
}
