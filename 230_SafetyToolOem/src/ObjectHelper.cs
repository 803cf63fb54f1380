namespace SafetyToolOem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    internal static class ObjectHelper
    {
        /// <summary>
        /// Gets all objects stub passed in parameter.
        /// </summary>
        /// <param name="projectHandle">Handle of the project containing the objects.</param>
        /// <param name="objectsGuids">Guids of the objects.</param>
        /// <returns>All objects stubs.</returns>
        public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub(int projectHandle, IEnumerable<Guid> objectsGuids)
        {
            // The query is deferred and fetches one stub per GUID when enumerated, keeping the
            // input order; an unknown GUID is not filtered out.
            var primaryDevices = from objectGuid in objectsGuids
                                 select new { objectGuid, stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) } into e
                                 select e.stub;
            return primaryDevices;
        }

        /// <summary>
        /// Gets all descendants metaobject stubs of the specific one.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The identifier of the concerned object</param>
        /// <param name="includeItSelf">Indicates if 'itSelf' has to be included.</param>
        /// <returns>Stub's children.</returns>
        public static IEnumerable<IMetaObjectStub> GetDescendants(int projectHandle, Guid objectGuid, bool includeItSelf = false)
        {
            // The stub is fetched at once, but its descendants are only read when the result is
            // enumerated.
            var stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            return GetDescendants(stub, includeItSelf);
        }

        /// <summary>
        /// Gets all descendants metaobject stub of the specific one.
        /// </summary>
        /// <param name="stub">The top stub</param>
        /// <param name="includeItSelf">Indicates if 'itSelf' has to be included.</param>
        /// <returns>Stub's children.</returns>
        public static IEnumerable<IMetaObjectStub> GetDescendants(this IMetaObjectStub stub, bool includeItSelf = false)
        {
            // Yielding the stub before its children gives depth-first pre-order. For example, for
            // A with child B, which has child C, the result is B, C, or A, B, C when A itself is
            // included.
            if (includeItSelf)
            {
                yield return stub;
            }

            // Children are always requested with their heads included, so each child appears
            // exactly once, before its own subtree; an empty SubObjectGuids array ends the
            // recursion.
            foreach (var descendant in GetDescendants(stub.ProjectHandle, stub.SubObjectGuids, true))
            {
                yield return descendant;
            }
        }

        /// <summary>
        /// Gets all descendants metaObject stubs of the specific ones.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectsGuids">The identifiers of the concerned objects</param>
        /// <param name="includeHeads">Indicates if top stubs have to be included.</param>
        /// <returns>Stub's children.</returns>
        public static IEnumerable<IMetaObjectStub> GetDescendants(int projectHandle, IEnumerable<Guid> objectsGuids, bool includeHeads = false)
        {
            var objectsStubs = GetAllObjectsAsStub(projectHandle, objectsGuids);
            return GetDescendants(objectsStubs, includeHeads);
        }

        /// <summary>
        /// Gets all descendants metaobject stubs of the specific ones.
        /// </summary>
        /// <param name="objectsStubs">The top stubs</param>
        /// <param name="includeHeads">Indicates if top stubs have to be included.</param>
        /// <returns>All descendants.</returns>
        public static IEnumerable<IMetaObjectStub> GetDescendants(IEnumerable<IMetaObjectStub> objectsStubs, bool includeHeads = false)
        {
            // The flag applies only to the given top stubs; all deeper levels are always included.
            return from objectStub in objectsStubs
                    from descendant in GetDescendants(objectStub, includeHeads)
                    select descendant;
        }
    }
}
