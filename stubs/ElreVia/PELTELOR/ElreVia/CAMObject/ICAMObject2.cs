// Stand-in of the host (IDE core) type ICAMObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A CAM object: its tappet tracks.</summary>
    public interface ICAMObject2
    {
        /// <summary>The tappet track of that id; null when the CAM has none.</summary>
        ICAMTappetTrack GetTappetTrackByID(int nID);

        /// <summary>Takes a part (e.g. a tappet track) out of the CAM.</summary>
        void DeleteObject(object obj);
    }
}
