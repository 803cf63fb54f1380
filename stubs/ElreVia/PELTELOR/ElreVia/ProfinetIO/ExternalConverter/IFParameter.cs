// Stand-in of the host (IDE core) type IFParameter : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>One F-parameter: its default value and whether the user sees and may change it.</summary>
    public interface IFParameter<T>
    {
        T DefaultValue { get; set; }

        bool Changeable { get; set; }

        bool Visible { get; set; }

        string Name { get; }
    }
}
