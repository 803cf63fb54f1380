// Written for this build: part of 003's own code that was not shipped (the settings of the generator).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// The settings of the device diagnosis generator: the visualization templates of the diagnosis page (a path each:
    /// [library namespace.]name), the size of the page and the spacing of its frames.
    /// </summary>
    public interface IGenSettings : IGeneratorSettings2
    {
        string BusTemp { get; set; }

        string DDGVisuTemp { get; set; }

        string PLCTemp { get; set; }

        string StackTemp { get; set; }

        string DetailsTemp { get; set; }

        string ParentDeviceTemp { get; set; }

        string ChildDeviceTemp { get; set; }

        int WidthVisu { get; set; }

        int HeightVisu { get; set; }

        int Spacing { get; set; }
    }
}
