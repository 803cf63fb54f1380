using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.Verifiers;

namespace CodeBase.Mappings.Verifiers
{
    /// <content>
    ///  The quality variable has a specific syntax and type. <br />
    ///  This content proposes the verification of this variable, making sure it is exactly as expected. <br />
    /// </content>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QualityVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage, IPropertyVerifier
    {
        /// <summary>
        /// The property info reflection object.
        /// </summary>
        private PropertyInfo _propertyInfo;

        #region IVerifyMessage Membros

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

        #region IMappingVerifier Membros

        /// <summary>
        /// Verifies this instance.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>True if the variable is valid. False if it's not.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            ////Invoked only by the device/slot mapping tabe, not by meta data mapping nor channel mapping.
            if (_propertyInfo != null)
            {
                // Reads the mapping variable that backs the reflected property, so the check
                // applies to that property's own variable and not to the binding as a whole.
                MappingVariable mappingVariable = MappingVariableNameVerifierAttribute.GetMappingVariable(deviceBinding, _propertyInfo);
                IMappingVariable deviceIOProcessData = deviceBinding as IMappingVariable;

                // An unmapped quality variable is accepted. A null mappingVariable counts as
                // unmapped.
                if (mappingVariable == null || string.IsNullOrEmpty(mappingVariable.VariableName))
                {
                    return true;
                }

                //check if device binding has some consistency erro or PLC browser variable errors
                //in this case, the QualityVerifier cannot verify the correct variable types
                if (string.IsNullOrEmpty(deviceIOProcessData.MappingVariable.ErrorText) && string.IsNullOrEmpty(mappingVariable.ErrorText))
                {
                    // A size or type check on a variable that already carries an error would only
                    // repeat that error, so both the binding's variable and this one must have no
                    // error text first.
                    if (CommonCode.IsLibDataTypeQualityVariable(mappingVariable.AccessName))
                    {
                        // The quality variable must match the binding's own process data in size
                        // as well as type. A library quality type of a different size is still
                        // rejected.
                        if (!mappingVariable.Size.Equals(deviceIOProcessData.MappingVariable.Size))
                        {
                            FullMessage = Strings.QualityVerifier_SizeFullMesssage;
                            ShortMessage = Strings.QualityVerifier_SizeShortMesssage;
                            Severity = Severity.Error;
                            // Errors from this verifier are reported without blocking the save.
                            IsDeniedSave = false;

                            return false;
                        }
                    }
                    else
                    {
                        // Any access name that is not a library quality data type is reported as a
                        // type error. The expected type name is inserted into the message.
                        FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.QualityVerifier_TypeFullMesssage, "QUALITY");
                        ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.QualityVerifier_TypeShortMesssage, "QUALITY");
                        Severity = Severity.Error;
                        IsDeniedSave = false;

                        return false;
                    }
                }
            }

            // Also reached when no property info was set, so an attribute that was never bound to
            // a property always passes.
            return true;
        }

        #endregion

        #region IMappingPropertyVerifier Membros

        /// <summary>
        /// Sets the property info.
        /// </summary>
        /// <param name="propertyInfo">The property info.</param>
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            // Must be called before Verifier. Until then the attribute has nothing to check and
            // reports success.
            _propertyInfo = propertyInfo;
        }

        #endregion
    }
}
