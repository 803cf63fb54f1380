// Stand-in of the host (IDE core) type QueryTextToDropEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The text to drop, with the data object that was dropped.</summary>
    public class QueryTextToDropEventArgs2 : QueryTextToDropEventArgs
    {
        public QueryTextToDropEventArgs2(string stTextToDrop, int nOffset, IDataObject dataObject)
            : base(stTextToDrop, nOffset)
        {
            DataObject = dataObject;
        }

        public IDataObject DataObject { get; }
    }
}
