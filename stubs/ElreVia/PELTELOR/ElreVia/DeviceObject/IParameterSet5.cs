// Stand-in of the host (IDE core) type IParameterSet5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter set changed in one go: between BeginUpdate and EndUpdate (which nest) its changes count as one.</summary>
    public interface IParameterSet5 : IParameterSet2
    {
        void BeginUpdate();

        void EndUpdate();
    }
}
