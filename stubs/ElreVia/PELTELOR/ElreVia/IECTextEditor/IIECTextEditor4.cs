// Stand-in of the host (IDE core) type IIECTextEditor4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Fourth version: the text replaced as one undoable step.</summary>
    public interface IIECTextEditor4 : IIECTextEditor3
    {
        bool UndoableReplace(long nPosition, int nLength, string stReplacement);
    }
}
