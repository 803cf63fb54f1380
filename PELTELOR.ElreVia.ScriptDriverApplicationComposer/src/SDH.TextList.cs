// Written for this build: part of 232's own code that was not shipped (the members of its helper SDH that its callers use and it lacks).
using System;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    internal static partial class SDH
    {
        /// <summary>The script object of the object of the primary project.</summary>
        public static PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObject> CreateScriptObject(Guid gd)
        {
            return CreateScriptObject(gd, null);
        }

        /// <summary>
        /// The text of the entry the reference names (the text list of that name in the project, the row of that id) in the
        /// current UI language; empty when the reference, its text list or its row is missing.
        /// </summary>
        public static string GetTextListEntry(int nProj, ITextRef textRef)
        {
            if (textRef == null || string.IsNullOrEmpty(textRef.TextlistName) || string.IsNullOrEmpty(textRef.Id))
                return string.Empty;
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            Guid gdList = objectMgr.GetAllObjects(nProj, textRef.TextlistName)
                .FirstOrDefault(g => typeof(ITextListObject).IsAssignableFrom(objectMgr.GetMetaObjectStub(nProj, g).ObjectType));
            if (gdList == Guid.Empty)
                return string.Empty;
            return GetText(nProj, gdList, textRef.Id);
        }
    }
}
