// Stand-in of the host (IDE core) type IDataManager4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataManager4 : IDataManager
    {
        /// <summary>The data segments the compile allocated.</summary>
        IDataSegment[] DataSegments { get; }
    }
}
