using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.Verifiers;

namespace CodeBase.Mappings.Verifiers
{
    /// <content>
    ///  Verifies if the variable name is valid. <br />
    /// </content>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableNameVerifierAttribute" /> class.
        /// </summary>
        /// <param name="associatedMappingVariable">The associated mapping variable.</param>
        /// <param name="acceptEmptyValue">If is equal to true the verifier will check for empty value.</param>
        public VariableNameVerifierAttribute(string associatedMappingVariable, bool acceptEmptyValue = false)
        {
            // Holds the name of a field, not a property. It is resolved by reflection on the
            // binding's runtime type and its base types.
            AssociatedMappingVariable = associatedMappingVariable;
            AcceptEmptyValue = acceptEmptyValue;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether [accept empty value].
        /// </summary>
        /// <value>
        /// <c>true</c> if [accept empty value]; otherwise, <c>false</c>.
        /// </value>
        public bool AcceptEmptyValue { get; private set; }
        /// <summary>
        /// Gets the associated mapping variable.
        /// </summary>
        /// <value>
        /// The associated mapping variable.
        /// </value>
        public string AssociatedMappingVariable { get; private set; }

        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>
        /// The full message.
        /// </value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>
        /// The short message.
        /// </value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is denied save.
        /// </summary>
        /// <value>
        /// <c>true</c> if [prevent save]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeniedSave { get; private set; }
        #endregion

        #region Methods

        #region IMappingVerifier Membros

        /// <summary>
        /// Verifies the specified device IO process data.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>True if the variable is valid. False if it's not.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Throws IncorrectFieldNameException when no type in the hierarchy declares the named
            // field, so a misspelled attribute argument fails at verification time.
            FieldInfo fieldInfo = GetFieldInfo(deviceBinding.GetType(), AssociatedMappingVariable);
            // If the field holds something other than a MappingVariable, the cast yields null and
            // the next line throws.
            MappingVariable mappingVariable = fieldInfo.GetValue(deviceBinding) as MappingVariable;
            // The name is assigned back to itself so that any logic in the setter runs again and
            // ErrorText reflects the current name before it is read below.
            mappingVariable.VariableName = mappingVariable.VariableName;
            string message = null;

            // An empty name is rejected only when empty values are not accepted.
            if (!AcceptEmptyValue && string.IsNullOrEmpty(mappingVariable.VariableName))
            {
                message = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // Runs after the empty check, so an existing error text replaces the empty-name
            // message and only one message is reported.
            if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                message = mappingVariable.ErrorText;
            }

            if (!string.IsNullOrEmpty(message))
            {
                FullMessage = message;
                ShortMessage = message;
                Severity = Severity.Error;
                // Errors are reported but do not prevent saving the project.
                IsDeniedSave = false;

                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Gets the field info number type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>The field.</returns>
        /// <exception cref="CodeBase.DeviceBinding.IncorrectFieldNameException">The field was not found.</exception>
        private static FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            // All binding flags are used, so private, static and public fields are all found.
            // GetField does not return private fields of a base type, so the search walks up the
            // hierarchy explicitly.
            FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);

            if (fieldInfo != null)
            {
                return fieldInfo;
            }
            else if (type.BaseType != null)
            {
                // Recursion ends at object, whose BaseType is null.
                return GetFieldInfo(type.BaseType, fieldName);
            }
            else
            {
                throw new IncorrectFieldNameException(string.Format(CultureInfo.InvariantCulture, "The field {0} not exists in the binding.", fieldName));
            }
        }
        #endregion
    }
}
