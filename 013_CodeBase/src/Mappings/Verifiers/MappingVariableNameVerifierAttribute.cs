namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;
    using CodeBase.Gvl;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// The mapping variable name verifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MappingVariableNameVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage
    {
        /// <summary>
        /// Initializes an instance of the <see cref="MappingVariableNameVerifierAttribute"/> class.
        /// </summary>
        /// <param name="mappingVariablePropertyName">The property related to the attribute.</param>
        public MappingVariableNameVerifierAttribute(string mappingVariablePropertyName)
        {
            this.MappingVariablePropertyName = mappingVariablePropertyName;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the verifier accept emptyvalues.
        /// </summary>
        public bool AcceptEmptyValue { get; set; }

        /// <summary>
        /// Gets the message error full description.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the message error short description.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity of the error.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the error message denies saving.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets an <see cref="MappingVariable"/> element based on a member's metadata.
        /// </summary>
        /// <param name="deviceBinding">Instance of the device binding</param>
        /// <param name="memberInfo">Informations about one member of the device binding</param>
        /// <returns></returns>
        public static MappingVariable GetMappingVariable(IDeviceBinding deviceBinding, MemberInfo memberInfo)
        {
            // Takes the first verifier attribute on the member; a member without one makes
            // verifier null and the call below throws.
            MappingVariableNameVerifierAttribute verifier = memberInfo.GetCustomAttributes(typeof(MappingVariableNameVerifierAttribute), true)
                .Cast<MappingVariableNameVerifierAttribute>()
                .FirstOrDefault();

            return verifier.GetMappingVariable(deviceBinding);
        }

        /// <summary>
        /// Gets an <see cref="MappingVariable"/> element based on the device binding.
        /// </summary>
        /// <param name="deviceBinding">Instance of the device binding</param>
        /// <returns></returns>
        public MappingVariable GetMappingVariable(IDeviceBinding deviceBinding)
        {
            // Only public instance properties are found; a wrong property name yields null and
            // GetValue throws.
            var propertyWithMapping = deviceBinding.GetType().GetProperty(this.MappingVariablePropertyName, BindingFlags.Instance | BindingFlags.Public);
            return propertyWithMapping.GetValue(deviceBinding, null) as MappingVariable;
        }

        /// <summary>
        /// Gets the property related to the attribute
        /// </summary>
        public string MappingVariablePropertyName { get; private set; }

        /// <summary>
        /// Verifies if the device binding is valid or not accordingly to its variables names.
        /// </summary>
        /// <param name="deviceBinding">Device binding element to be verified.</param>
        /// <returns>True if no errors are found; otherwise false, error details in properties.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // A property that holds no MappingVariable makes mappingVariable null and the next
            // statement throws.
            MappingVariable mappingVariable = this.GetMappingVariable(deviceBinding);

            // Quando o nome da variável é preenchido pela propriedade do módulo,
            // autocomplete, o VariableName não é atualizado por esse motivo
            // associamos o nome da variável para o VarialbleName.
            mappingVariable.VariableName = mappingVariable.VariableName;

            string mappingError = null;
            if (!this.AcceptEmptyValue && string.IsNullOrEmpty(mappingVariable.VariableName))
            {
                mappingError = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // The variable's own error text wins over the empty-name message when both apply.
            if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                mappingError = mappingVariable.ErrorText;
            }

            if (!string.IsNullOrEmpty(mappingError))
            {
                this.FullMessage = mappingError;
                this.ShortMessage = mappingError;
                this.Severity = Severity.Error;
                // Errors from this verifier are reported but do not block saving.
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
