/*
 * Flags a custom request that uses the Range qualifier and has a start greater than its stop. When
 * it does, it fills the message, severity and save-denial properties that describe the failure.
 */
namespace Dnp3.Client.Bindings.Verifiers
{
    using System;

    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;

    using PELTELOR.ElreVia.Core.Messages;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RangeStopVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage
    {
        #region Public Properties

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public Severity Severity { get; private set; }

        #endregion

        #region Public Methods and Operators

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
            // Only Range requests are checked; Count and All pass whatever their start and stop. A
            // start equal to the stop also passes. A failure is a warning that does not deny
            // saving, and these properties are set only when the check fails.
            if (binding.Qualifier == Dnp3Qualifier.Range && binding.Start > binding.Stop)
            {
                this.FullMessage = Strings.RangeStopVerifier_Message;
                this.ShortMessage = Strings.RangeStopVerifier_Message;
                this.IsDeniedSave = false;
                this.Severity = Severity.Warning;
                return false;
            }

            return true;
        }

        #endregion
    }
}
