// Stand-in of the host (IDE core) type IAdditionalEtherCATDevDescConverter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>Marks a converter that makes device descriptions of EtherCAT slaves (no member is called in this build).</summary>
    public interface IAdditionalEtherCATDevDescConverter
    {
    }
}
