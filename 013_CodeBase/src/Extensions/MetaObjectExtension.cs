namespace CodeBase.Extensions
{
    using System;
    using CodeBase.Messages;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.UserManagement;
    using System.Globalization;

    /// <summary>
    /// Contains the extensions of <see cref="IMetaObject"/>.
    /// </summary>
    public static class MetaObjectExtension
    {
        /// <summary>
        /// Gets the specified object in modify mode. <para/>
        /// If the operation failed dut to grant status, it will log a <see cref="Message"/>.
        /// </summary>
        /// <param name="mo">The <see cref="IMetaObject"/>. </param>
        /// <returns>The <see cref="IMetaObject"/> in modify mode. </returns>
        public static IMetaObject GetModifyCopy(this IMetaObject mo)
        {
            try
            {
                // A permission failure is reported as a compilation message and null is returned;
                // other exceptions propagate to the caller.
                return SystemInstances.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
            }
            catch (PermissionNotGrantedException ex)
            {
                // mo.Name fills the format placeholder of the resource string.
                CompilationMessageStore.AddMessage(new Message(mo.ProjectHandle, mo.ObjectGuid, string.Format(CultureInfo.InvariantCulture, Strings.MetaObjectExtension_PermissionNotGrantedException + ": " + ex.Message, mo.Name), Severity.Error, true, -1L, 0, 0));
            }

            return null;
        }

        /// <summary>
        /// Saves the <see cref="IMetaObject"/> if it is in modify mode.
        /// </summary>
        /// <param name="mo">The <see cref="IMetaObject"/> to be saved.</param>
        /// <param name="commit">
        /// <c>False</c> if some other object or the editor modifies this object before this commit operation.
        /// A warning is issued and the modifications are cancelled.
        /// </param>
        /// <param name="editor">The editor object with which should be associated</param>
        public static void Save(this IMetaObject mo, bool commit, object editor = null)
        {
            // A read-only object is not written back; the call does nothing for it.
            if (mo.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(mo, commit, editor);
            }
        }

        /// <summary>
        /// Converts it to a <see cref="MetaObjectStub"/>.
        /// </summary>
        /// <param name="mo">The <see cref="IMetaObject"/>. </param>
        /// <returns>A <see cref="MetaObjectStub"/> or null if input meta object is null. </returns>
        [Obsolete("Old API. Use CodeObject.Stubber.ToStub().")]
        public static IMetaObjectStub ToMetaObjectStub(this IMetaObject mo)
        {
            return SystemInstances.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
        }

        /// <summary>
        /// Casts the object of the meta object to the specified type
        /// </summary>
        /// <typeparam name="T">To type of DotNetObject</typeparam>
        /// <param name="mo">meta object to cast</param>
        /// <returns>returns the object of the meta object as type T</returns>
        public static T Cast<T>(this IMetaObject mo)
        {
            // A direct cast, so an object of another type throws instead of giving null; use
            // OfType for a null result.
            return (T)mo.Object;
        }

        /// <summary>Gets the object of meta object as datatype T or null</summary>
        /// <typeparam name="T">Type of DotNetObject</typeparam>
        /// <param name="mo">meta object to cast</param>
        /// <returns>returns project object as type T or null if not possible</returns>
        public static T OfType<T>(this IMetaObject mo)
            where T : class
        {
            // Gives null when the object is not of type T.
            return mo.Object as T;
        }
    }
}
