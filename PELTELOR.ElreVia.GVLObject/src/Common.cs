// Missing code of part 177 (GVL object), written for this build: the relationship and name checks the list objects share.
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>Name and place checks of the global variable lists.</summary>
    internal static class Common
    {
        /// <summary>Whether the text is one identifier (nothing before or after it).</summary>
        internal static bool CheckIdentifier(string stText)
        {
            if (string.IsNullOrEmpty(stText))
                return false;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
            IToken token;
            if (scanner.GetNext(out token) != TokenType.Identifier || token.SourceOffset != 0)
                return false;
            return scanner.GetNext(out token) == TokenType.Eof;
        }

        /// <summary>A list takes only children that add declarations to it.</summary>
        internal static bool AcceptsChildObject(Type childObjectType)
        {
            return childObjectType != null && typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(childObjectType);
        }

        /// <summary>A list stands in an application, in a folder, or at the top of the project (no parent).</summary>
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null || parentObject is IApplicationObject || parentObject is IFolderObject;
        }

        /// <summary>0 when the parent and every child are accepted; -1 for a parent that is not, 1 for a child that is not.</summary>
        internal static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
                return -1;
            if (childObjects != null)
            {
                foreach (IObject child in childObjects)
                {
                    if (child != null && !AcceptsChildObject(child.GetType()))
                        return 1;
                }
            }
            return 0;
        }
    }
}
