// Written for this build: the family's IEC comment of a declaration (not shipped; implemented by part 059), with the
// members its callers (034) use.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface IIECComment
    {
        /// <summary>The comment text of this element.</summary>
        string Content { get; set; }

        /// <summary>The type of the commented value.</summary>
        IType Type { get; }

        /// <summary>Makes the comments of the element's children (the array elements or structure members).</summary>
        void BuildChildComment(IIdentifierInfo[] childElements, IPrecompileScope pcs);
    }
}
