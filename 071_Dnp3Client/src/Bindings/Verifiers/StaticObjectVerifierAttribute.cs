/*
 * Checks that a mapped variable's type is allowed in its chosen static object group. The
 * constructor registers the allowed group numbers for each type name. Verifier runs the inherited
 * check first, then, for the DBP type only, an extra check on the variable's access name.
 */
namespace Dnp3.Client.Bindings.Verifiers
{
    using System;

    using CodeBase;
    using CodeBase.DeviceBinding;

    using Dnp3.Common.Verifiers;

    using PELTELOR.ElreVia.Core.Messages;
    using Strings = Dnp3.Client.Strings;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class StaticObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        #region Constructors and Destructors

        public StaticObjectVerifierAttribute()
        {
            // Builds the qualified key "LibDataTypes.DBP", which gets the same allowed groups as
            // plain "DBP".
            string libDataTypes = string.Join(".", "LibDataTypes", "DBP"); 

            // Example: type "INT" with static group 30 is allowed, while "INT" with group 20 is
            // not in its list.
            AddConstraint("BOOL", new [] { 1, 10 });
            AddConstraint("BIT", new[] { 1 });

            AddConstraint("DBP", new[] { 3, 10 });
            AddConstraint(libDataTypes, new[] { 3, 10 });
            AddConstraint("UDINT", new[] { 20, 21 });
            AddConstraint("INT", new[] { 30, 40 });
            AddConstraint("DINT", new[] { 30, 40 });

            AddConstraint("REAL", new[] { 30, 40 });
        }

        #endregion

        #region Public Methods and Operators

        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationMappingBinding binding = deviceBinding as OutstationMappingBinding;

            string type = binding.MappingVariableType;
            int group = binding.StaticGroup;

            bool result = Verifier(type, group, Strings.StaticObjectVerifier_FullMessage, Strings.StaticObjectVerifier_ShortMessage);

            // The extra check runs only when the type check passed and the type equals "DBP",
            // ignoring case. The qualified "LibDataTypes.DBP" type skips it.
            if (result && string.Equals(type, "DBP", StringComparison.OrdinalIgnoreCase))
            {
                return VerifierDbp(binding.AccessName);
            }

            return result;
        }

        /// <summary>
        /// Passes when CommonCode recognizes the access name as a library DBP variable. Otherwise
        /// it sets the not-from-library messages as a warning that does not deny saving.
        /// </summary>
        private bool VerifierDbp(string variableAccessName)
        {
            if (CommonCode.IsLibDataTypeDbpVariable(variableAccessName))
            {
                return true;
            }

            this.FullMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
            this.ShortMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
            this.Severity = Severity.Warning;
            this.IsDeniedSave = false;

            return false;
        }

        #endregion
    }
}
