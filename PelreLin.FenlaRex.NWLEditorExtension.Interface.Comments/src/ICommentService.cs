// Written for this build: the family's comment service of the network-list editor extension (not shipped; implemented by
// part 059), with the members its callers (034) use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface ICommentService
    {
        /// <summary>The comment of a value of the type: its own text and its children's (array elements, members).</summary>
        IIECComment CreateIECComment(IType type, string comment, string childComment);

        /// <summary>The comment of a child (element or member) of the parent comment.</summary>
        IIECComment CreateIECComment(IIECComment parent, IType type, string comment, string childComment);

        /// <summary>The stored comment of the element or member the expression names (059's callers: type provider, tool tips).</summary>
        string GetVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, IVariable variable,
            string expression, Guid editorGuid);

        string GetVariableComment(int projectHandle, IPreCompileContext preCompileContext, ISignature signature, string name, IType type, string comment,
            string expression, Guid editorGuid, ref Dictionary<string, string> currentChildComments);

        /// <summary>The elements a value of the type is made of (array elements, structure members).</summary>
        IIdentifierInfo[] GetSubElements(IType type, IPreCompileContext preCompileContext, Guid objectguid);
    }
}
