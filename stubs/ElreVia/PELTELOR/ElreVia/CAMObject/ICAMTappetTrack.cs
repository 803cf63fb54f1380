// Stand-in of the host (IDE core) type ICAMTappetTrack: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A tappet track of a CAM: its tappets, in order.</summary>
    public interface ICAMTappetTrack
    {
        int ID { get; }

        int NumberOfTappets { get; }

        /// <summary>The position of the tappet in the track; -1 when the track does not hold it.</summary>
        int GetIndexOfTappet(ICAMTappet tappet);

        void DeleteTappet(ICAMTappet tappet);
    }
}
