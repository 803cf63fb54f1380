// Stand-in of the host (IDE core) type CAMTappetTableEntryNode: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.CAMObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>
    /// The row of a tappet in the tappet table. Column 0 deletes the tappet from its track (set to true), column 1
    /// is its position.
    /// </summary>
    public class CAMTappetTableEntryNode : ITreeTableNode
    {
        readonly CAMEditor _editor;
        ICAMTappetTrack _ctt;
        readonly ICAMTappet _ct;

        public CAMTappetTableEntryNode(CAMEditor editor, ICAMTappetTrack track, ICAMTappet tappet)
        {
            _editor = editor;
            _ctt = track;
            _ct = tappet;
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
            if (nColumnIndex == 0)
                return false;
            return (_ct as CAMTappet)?.Position;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            ICAMObject2 camObject = _editor.GetCAMObject(true);
            _editor.SaveCAMForUndo(camObject);
            if (nColumnIndex == 0)
            {
                if (Convert.ToBoolean(value))
                    _ctt.DeleteTappet(_ct);
            }
            else if (_ct is CAMTappet tappet)
            {
                tappet.Position = Convert.ToDouble(value);
            }
            _editor.UpdateTabWindows();
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex <= 1;
        }
    }
}
