// Stand-in of the host (IDE core) type IIoData : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>The IO data of a submodule (inputs and outputs) with its structure description.</summary>
    public interface IIoData
    {
        uint IoStructureDescCRC { get; set; }

        byte IoStructureDescVersion { get; set; }

        IDataItemList Inputs { get; }

        IDataItemList Outputs { get; }
    }
}
