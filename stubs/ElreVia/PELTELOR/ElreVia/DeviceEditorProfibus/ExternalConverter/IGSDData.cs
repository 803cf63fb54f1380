// Stand-in of the host (IDE core) type IGSDData : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>What the GSD file of a slave (module) says about its IO and its F-parameters.</summary>
    public interface IGSDData
    {
        IIOChannelInfo GetIOChannnelInfo();

        /// <summary>The F-parameters of a fail-safe slave; null for a standard one.</summary>
        IParameterInfo GetFParameterInfo();
    }
}
