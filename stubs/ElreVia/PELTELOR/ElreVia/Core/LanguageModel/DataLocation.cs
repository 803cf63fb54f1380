// Stand-in of the host (IDE core) type DataLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An area and an offset in it.</summary>
    public class DataLocation
    {
        public DataLocation(ushort area, int offset)
        {
            Area = area;
            Offset = offset;
        }

        public ushort Area { get; }

        public int Offset { get; }
    }
}
