namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Contains the extensions of <see cref="IMetaObjectStub"/>.
    /// </summary>
    public static class MetaObjectStubExtension
    {
        /// <summary>
        /// Gets the children of the given stub.
        /// </summary>
        /// <param name="stub">The parent meta object stub.</param>
        /// <returns>The children of the given stub.</returns>
        public static IEnumerable<IMetaObjectStub> GetChildren(this IMetaObjectStub stub)
        {
            // A null stub yields no children rather than throwing.
            if (stub == null)
            {
                yield break;
            }

            foreach (var child in stub.SubObjectGuids)
            {
                // Stubs are fetched lazily, one per child GUID, in the order of SubObjectGuids.
                yield return AP.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, child);
            }
        }

        /// <summary>
        /// Gets an object property of the stub.
        /// </summary>
        /// <typeparam name="T">The type of the object property.</typeparam>
        /// <param name="mos">The meta object stub.</param>
        /// <returns>The found object property or null if not found.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1614:ElementParameterDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public static T GetProperty<T>(this IMetaObjectStub mos)
            where T : IObjectProperty
        {
            // Returns the first property of type T, or the default of T when there is none.
            return mos.Properties.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Converts the stub to a meta object.
        /// </summary>
        /// <param name="mos">    The <see cref="IMetaObjectStub"/>. </param>
        /// <param name="isToModify">
        /// Determines whether the meta object is accessed for purpose of creation
        /// or changing elements in the object model; If false then read only is
        /// granted.
        /// </param>
        /// <returns>The <see cref="IMetaObject"/> representative of the <see cref="IMetaObjectStub"/>. </returns>
        [Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.To<T>().")]
        public static IMetaObject ToMetaObject(this IMetaObjectStub mos, bool isToModify = false)
        {
            // Modify mode asks the object manager for a modifiable copy; otherwise the object is
            // opened read-only.
            return isToModify
                        ? AP.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid)
                        : AP.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
        }

        /// <summary>
        /// Gets the object relevant to the specified <see cref="IMetaObjectStub"/>.
        /// </summary>
        /// <typeparam name="T">The type of the object to be returned.</typeparam>
        /// <param name="mos">The <see cref="IMetaObjectStub"/>. </param>
        /// <param name="isToModify">
        /// Determines whether the meta object is accessed for purpose of creation
        /// or changing elements in the object model; If false then read only is
        /// granted.
        /// </param>
        /// <returns>The object relevant to the specified <see cref="IMetaObjectStub"/>. </returns>
        [Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.To<T>().")]
        public static T ToObject<T>(this IMetaObjectStub mos, bool isToModify = false)
        {
            // A direct cast, so an object of another type throws InvalidCastException.
            return (T)mos.ToMetaObject(isToModify).Object;
        }

        /// <summary>
        /// Identifies if the given stub matches with the given predicate.
        /// </summary>
        /// <param name="mos">The meta object stub.</param>
        /// <param name="predicate">The predicate to identify.</param>
        /// <returns><c>True</c> if matches, otherwise <c>false</c>.</returns>
        [Obsolete("Old API. Use CodeObject.Devicer.IsDevice().")]
        public static bool IsDevice(this IMetaObjectStub mos, Predicate<IDeviceIdentification> predicate)
        {
            // True if any device property of the stub satisfies the predicate; a stub with no
            // device property gives false.
            return mos.Properties.OfType<IDeviceProperty>()
                .Where(property => predicate(property.DeviceIdentification))
                .Any();
        }
    }
}
