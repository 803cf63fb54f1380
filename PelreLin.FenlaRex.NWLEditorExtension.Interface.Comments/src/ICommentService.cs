// Written for this build: the family's comment service of the network-list editor extension (not shipped; implemented by
// part 059), with the members its callers (034) use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface ICommentService
    {
        /// <summary>The comment of a value of the type: its own text and its children's (array elements, members).</summary>
        IIECComment CreateIECComment(IType type, string comment, string childComment);

        /// <summary>The elements a value of the type is made of (array elements, structure members).</summary>
        IIdentifierInfo[] GetSubElements(IType type, IPreCompileContext preCompileContext, Guid objectguid);
    }
}
