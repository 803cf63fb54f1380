// Written for this build: the object driver's checks of the objects its pages offer (not shipped with 252), written from
// the pages that hand them to the object choice controls.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    static class ObjectValidators
    {
        /// <summary>Any object can be a parent of new, pasted or moved objects.</summary>
        public static bool IsParentObject(int nProjectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid);
        }

        /// <summary>The object allows to be renamed.</summary>
        public static bool IsObjectCanRename(int nProjectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid)
                && APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object.CanRename;
        }

        /// <summary>A POU (whose declaration or implementation ChangeDeclaration and ChangeImplementation change).</summary>
        public static bool IsPOUObject(int nProjectHandle, Guid objectGuid)
        {
            return IsOfType(nProjectHandle, objectGuid, typeof(IPOUObject));
        }

        public static bool IsTaskObject(int nProjectHandle, Guid objectGuid)
        {
            return IsOfType(nProjectHandle, objectGuid, typeof(ITaskObject));
        }

        /// <summary>A POU whose declaration declares a PROGRAM (the POUs a task can call).</summary>
        public static bool IsPOUObjectProgram(int nProjectHandle, Guid objectGuid)
        {
            if (!IsOfType(nProjectHandle, objectGuid, typeof(IPOUObject)))
                return false;
            IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
            foreach (IEmbeddedObject embedded in obj.EmbeddedObjects)
            {
                ITextVarDeclObject decl = embedded as ITextVarDeclObject;
                if (decl != null && decl.TextDocument != null && decl.TextDocument.Text != null)
                    return decl.TextDocument.Text.TrimStart().StartsWith("PROGRAM", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        static bool IsOfType(int nProjectHandle, Guid objectGuid, Type type)
        {
            return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid)
                && type.IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ObjectType);
        }
    }
}
