// Stand-in of the host (IDE core) type CAMTappetTableTrackNode: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.CAMObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>The row of a tappet track in the tappet table (read-only).</summary>
    public class CAMTappetTableTrackNode : ITreeTableNode
    {
        readonly ICAMTappetTrack _ctt;

        public CAMTappetTableTrackNode(ICAMTappetTrack track)
        {
            _ctt = track;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException();
        }

        public object GetValue(int nColumnIndex)
        {
            return nColumnIndex == 1 ? "Track " + _ctt.ID : null;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("The row of a tappet track is read-only.");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
