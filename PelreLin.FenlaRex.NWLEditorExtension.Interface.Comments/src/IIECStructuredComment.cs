// Written for this build: the family's IEC comment of a structure (not shipped; implemented by part 059), with the
// members its callers (034) use.
namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface IIECStructuredComment : IIECComment, IHasChildComment
    {
        /// <summary>The comment of the member of that name.</summary>
        IIECComment GetChildBy(string name);
    }
}
