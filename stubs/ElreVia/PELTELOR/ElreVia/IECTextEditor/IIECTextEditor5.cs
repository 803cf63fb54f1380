// Stand-in of the host (IDE core) type IIECTextEditor5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Fifth version: the key events of the text and the text about to be dropped.</summary>
    public interface IIECTextEditor5 : IIECTextEditor4
    {
        event EventHandler<QueryTextToDropEventArgs> QueryTextToDrop;

        event EventHandler<KeyEventArgs> KeyUp;

        event EventHandler<KeyEventArgs> KeyDown;
    }
}
