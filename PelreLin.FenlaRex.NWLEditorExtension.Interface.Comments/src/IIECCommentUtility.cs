// Written for this build: the family's IEC comment utility (not shipped; implemented by part 059), with the members its
// callers (034) use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface IIECCommentUtility
    {
        /// <summary>Whether the type is an enumeration.</summary>
        bool IsEnumeration(IPreCompileContext pcc, IType type);

        /// <summary>The values of the enumeration type.</summary>
        IIdentifierInfo[] GetEnumerationItems(IPreCompileContext pcc, Guid guidSignature, IType type);

        /// <summary>The number of elements of the dimension and its bounds.</summary>
        int GetArrayDimension(IArrayDimension arrayDimension, IPrecompileScope pcs, out int min, out int max);

        /// <summary>Whether comments can be set for the variable's elements.</summary>
        bool IsSupportType(IVariable variable, ISignature signature, IPreCompileContext pcc);

        /// <summary>The bounds written in a data type attribute (ARRAY[a..b, c..d] OF ...), per dimension.</summary>
        List<Tuple<int, int>> ParseTypeInfo(string dataType);

        /// <summary>The comment with the characters of the attribute syntax escaped.</summary>
        string ReplaceKeywords(string comment);

        /// <summary>The comment with escaped characters restored.</summary>
        string RestoreKeywords(string comment);

        /// <summary>The comment stored for the array element the expression names; its elements' comments by expression.</summary>
        bool GetArrayMemberComment(int projectHandle, ISignature signature, string variableName,
            IType type, string operandExpr, out string comment,
            out Dictionary<string, string> arrayMemberComments);

        string GetArrayMemberComment(int projectHandle, ISignature signature, string targetvarname);

        /// <summary>The comment stored for the members of the variable.</summary>
        string GetMemberComment(int projectHandle, ISignature signature, string variableName);
    }
}
