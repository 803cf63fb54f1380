// Stand-in of the host (IDE core) type IDataLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where the data of a node lies.</summary>
    public interface IDataLocation
    {
        /// <summary>True when the place is relative to an instance or a frame, not fixed in a data area.</summary>
        bool IsRelativ { get; }

        /// <summary>The number of the data area.</summary>
        ushort Area { get; }

        /// <summary>The offset of the data in its area.</summary>
        int Offset { get; }

        /// <summary>True when the location is one bit (of the byte at <see cref="Offset"/>).</summary>
        bool IsBitLocation { get; }

        /// <summary>The bit of the byte, for a bit location.</summary>
        short BitNr { get; }
    }
}
