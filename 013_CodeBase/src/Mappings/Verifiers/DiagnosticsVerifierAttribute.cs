/*
 * Property attribute that checks a binding's diagnostic variable against the variable type the
 * binding requires. Verifier finds the property registered at PositionId and Offset on the
 * binding's type and wraps its value in a MappingVariable to learn the variable's type. It then
 * compares that type with the binding's 'ReqDiagnosticVarType' custom tag. On a mismatch it fills
 * the message properties and returns false, and these properties are written only in that case.
 */
namespace CodeBase.Mappings.Verifiers
{
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using Utility;
    using System.Globalization;
    using Gvl;
    using Helper;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DiagnosticsVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage
    {
        public DiagnosticsVerifierAttribute(long positionId, short offset)
        {
            this.PositionId = positionId;
            this.Offset = offset;
        }

        public long PositionId { get; private set; }

        public short Offset { get; private set; }

        /// <summary>
        /// A description of the error found when necessary.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// A description of the error found when necessary.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Indicates the severity of the error found when necessary.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Indicates if the error found when necessary denies saving.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            Type deviceBindingType = deviceBinding.GetType();

            // Gets the adapter for the device.
            DeviceAdapter adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(deviceBindingType);

            // An unknown position and offset pair is treated as a configuration error and throws
            // ArgumentException, instead of being reported as a failed verification.
            PropertyInfo propertyInfoDiagnostic = DeviceAdapter.GetPropertyInfo(deviceBindingType, this.PositionId, this.Offset);

            if (propertyInfoDiagnostic != null)
            {
                string variable = propertyInfoDiagnostic.GetValue(deviceBinding, null).ToString();
                string requestDiagnosticVarType = adapter.GetCustomTag(deviceBinding, "ReqDiagnosticVarType");

                var diagVariable = new MappingVariable(false, false, false, false, false, false, true, false);
                diagVariable.SetMetaObject(deviceBinding.MetaObject);
                diagVariable.VariableName = variable;
                // An empty variable type passes; otherwise the comparison ignores case, so 'word'
                // matches 'WORD'.
                if (string.IsNullOrEmpty(diagVariable.VariableType) == false && !diagVariable.VariableType.Equals(requestDiagnosticVarType, StringComparison.OrdinalIgnoreCase))
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, requestDiagnosticVarType);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, requestDiagnosticVarType);
                    this.Severity = Severity.Error;
                    // The mismatch is reported as an error but does not block saving.
                    this.IsDeniedSave = false;
                    return false;
                }
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "This binding does not contains a property with position and offset equals to {0} and {1}.", this.PositionId, this.Offset));
            }

            return true;
        }
    }
}
