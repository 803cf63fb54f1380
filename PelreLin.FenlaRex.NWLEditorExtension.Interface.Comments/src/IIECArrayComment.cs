// Written for this build: the family's IEC comment of an array (not shipped; implemented by part 059), with the members
// its callers (034) use.
namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface IIECArrayComment : IIECComment, IHasChildComment
    {
        /// <summary>The comment of the element at the position.</summary>
        IIECComment GetChildBy(int index);
    }
}
