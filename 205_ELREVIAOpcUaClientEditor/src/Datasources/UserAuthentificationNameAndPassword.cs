/*
 * Holds a user name and password as a credential object that compares by value. Two instances are
 * equal when both strings match, and an instance of any other type is never equal. The hash is
 * built from both strings so equal objects hash alike.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaClientEditor.Utilities;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    [TypeGuid("{C7A712FF-A11C-4C4D-8003-373D22B29E42}"), StorageVersion("4.0.0.0")]
    public sealed class UserAuthentificationNameAndPassword : GenericObject2, IUserAuthentification, IEquatable<IUserAuthentification>, IEquatable<UserAuthentificationNameAndPassword>
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public override bool Equals(object obj) => Equals(obj as UserAuthentificationNameAndPassword);

        public bool Equals(IUserAuthentification other) => Equals(other as UserAuthentificationNameAndPassword);

        public bool Equals(UserAuthentificationNameAndPassword other)
            => (object)other != null && UserName == other.UserName && Password == other.Password;

        /// <summary>
        /// A null UserName or Password contributes 0.
        /// </summary>
        public override int GetHashCode() => HashCodeCombiner.Combine(UserName?.GetHashCode() ?? 0, Password?.GetHashCode() ?? 0);
    }
}
