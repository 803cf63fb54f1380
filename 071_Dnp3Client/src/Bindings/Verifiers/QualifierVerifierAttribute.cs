/*
 * Checks that a custom request's qualifier is allowed for its object group. The constructor
 * registers the permitted qualifiers for each group number, keyed by the number as a string.
 * Verifier derives the group from the binding and passes it, with the localized messages, to the
 * inherited check.
 */
namespace Dnp3.Client.Bindings.Verifiers
{
    using System;
    using System.Globalization;

    using CodeBase.DeviceBinding;

    using Dnp3.Common.Verifiers;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QualifierVerifierAttribute : DnpObjectVerifierAttribute
    {
        #region Constructors and Destructors

        /// <summary>
        /// All is allowed for every listed group. The groups differ in whether Range or Count is
        /// also allowed, and group 60 accepts All only.
        /// </summary>
        public QualifierVerifierAttribute()
        {
            AddConstraint("1", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("2", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            AddConstraint("3", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("4", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            AddConstraint("10", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("20", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("21", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("22", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            AddConstraint("23", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            AddConstraint("30", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("32", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
            AddConstraint("40", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
            AddConstraint("60", new Enum[] { Dnp3Qualifier.All });
        }

        #endregion

        #region Public Methods and Operators

        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
            // Integer division drops the last two digits. For example, an ObjectVariation of 2201
            // gives group 22, whose key "22" permits All or Count. Formatting with the invariant
            // culture keeps the key in plain digits, matching the keys registered above.
            int groupNumber = (binding.ObjectVariation / 100);
            Dnp3Qualifier qualifier = binding.Qualifier;
            return Verifier(groupNumber.ToString(CultureInfo.InvariantCulture), qualifier, Strings.QualifierVerifier_FullMessage, Strings.QualifierVerifier_ShortMessage);
        }

        #endregion
    }
}
