// Written for this build: 173's own helpers (the plug-in's copy was not shipped): the application, PLC logic and POU above an object.
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal static class Common
    {
        /// <summary>The first application above the object (the object itself not tested); Guid.Empty when none.</summary>
        public static Guid GetAncestorApplicationGuid(IMetaObjectStub mos)
        {
            return GetAncestor(mos, typeof(IApplicationObject))?.ObjectGuid ?? Guid.Empty;
        }

        /// <summary>The first PLC logic above the object; Guid.Empty when none.</summary>
        public static Guid GetAncestorPlcLogicGuid(IMetaObjectStub mos)
        {
            return GetAncestor(mos, typeof(IPlcLogicObject))?.ObjectGuid ?? Guid.Empty;
        }

        /// <summary>The name of the first POU above the object; the empty string when none.</summary>
        public static string GetAncestorPOUName(IMetaObjectStub mos)
        {
            return GetAncestor(mos, typeof(IPOUObject))?.Name ?? string.Empty;
        }

        private static IMetaObjectStub GetAncestor(IMetaObjectStub mos, Type type)
        {
            while (mos != null && mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                if (mos != null && type.IsAssignableFrom(mos.ObjectType))
                    return mos;
            }
            return null;
        }
    }
}
