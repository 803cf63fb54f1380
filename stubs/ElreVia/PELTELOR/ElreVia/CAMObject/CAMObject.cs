// Stand-in of the host (IDE core) type CAMObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A CAM with its tappet tracks (the stand-in holds no cam profile).</summary>
    public class CAMObject : ICAMObject2
    {
        readonly ArrayList _TappetTracks = new ArrayList();

        public ICollection TappetTracks
        {
            get { return ArrayList.ReadOnly(_TappetTracks); }
        }

        public void AddTappetTrack(ICAMTappetTrack track)
        {
            _TappetTracks.Add(track);
        }

        public ICAMTappetTrack GetTappetTrackByID(int nID)
        {
            foreach (ICAMTappetTrack track in _TappetTracks)
            {
                if (track.ID == nID)
                    return track;
            }
            return null;
        }

        public void DeleteObject(object obj)
        {
            _TappetTracks.Remove(obj);
        }
    }
}
