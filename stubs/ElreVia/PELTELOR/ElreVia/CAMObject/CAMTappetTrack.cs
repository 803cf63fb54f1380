// Stand-in of the host (IDE core) type CAMTappetTrack: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>A tappet track holding its tappets in order.</summary>
    public class CAMTappetTrack : ICAMTappetTrack
    {
        readonly List<ICAMTappet> _tappets = new List<ICAMTappet>();

        public CAMTappetTrack(int nID)
        {
            ID = nID;
        }

        public int ID { get; }

        public IList<ICAMTappet> Tappets
        {
            get { return _tappets.AsReadOnly(); }
        }

        public int NumberOfTappets
        {
            get { return _tappets.Count; }
        }

        public void AddTappet(ICAMTappet tappet)
        {
            _tappets.Add(tappet);
        }

        public int GetIndexOfTappet(ICAMTappet tappet)
        {
            return _tappets.IndexOf(tappet);
        }

        public void DeleteTappet(ICAMTappet tappet)
        {
            _tappets.Remove(tappet);
        }
    }
}
