/*
 * Shared helpers for checking identifiers through the language model scanner and for the placement
 * rules of the test table object in the object tree.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TestTableObject
{
	internal static class Common
	{
        internal static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        internal static bool CheckIdentifier(string stText)
        {
            // All four flags are passed as true, so the scan settings are fixed for every call.
            IScanner lmScanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Trace.Assert(lmScanner != null);

            IToken ident;
            // True only when Match on an Identifier token returns a count above zero. How much
            // surrounding text is tolerated depends on the scanner's Match.
            return lmScanner.Match(TokenType.Identifier, true, out ident) > 0;
        }

        internal static bool AcceptsParentObject(IObject parentObject)
        {
            // Placement is accepted at top level (a null parent) or directly under an application
            // object. Any other parent is refused.
            if (parentObject == null || parentObject is IApplicationObject)
                return true;
            return false;
        }

        internal static bool AcceptsChildObject(Type childObjectType)
        {
            // Returns false for every type, so nothing can be placed beneath this object.
            return false;
        }

        internal static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Children are checked first, so their presence yields 1 whatever the parent. For
            // example, a null parent with an empty array gives 0, an application parent with one
            // child gives 1, and any other parent with no children gives -1.
            if (childObjects != null && childObjects.Length != 0)
                return 1;

            if (AcceptsParentObject(parentObject))
                return 0;

            return -1;
        }
	}
}
