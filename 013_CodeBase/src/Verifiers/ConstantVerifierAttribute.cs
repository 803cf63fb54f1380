/*
 * Attribute for a property that checks, for each device binding, whether the mapped variable is a
 * non-replaced constant in a mapping that does not accept constants. The constructor creates one
 * mapping facade from the given type, and each Verifier call rebinds that same instance to the
 * binding it receives. On failure, Verifier fills FullMessage, ShortMessage and Severity for the
 * caller to read. A passing call leaves those values from the last failure in place.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.Verifiers;
using CodeBase.Mappings;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Diagnostic verifier that attests whether a constant variable can be populated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConstantVerifierAttribute : Attribute, IDeviceVerifier, IVerifyMessage
    {
        private readonly IConstantMappingFacade _mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVerifierAttribute"/> class.
        /// </summary>
        /// <param name="mappintFacadeType">The type of mappping to be verified</param>
        public ConstantVerifierAttribute(Type mappintFacadeType)
        {
            if (mappintFacadeType == null)
            {
                throw new ArgumentNullException(nameof(mappintFacadeType));
            }

            // Checking before creation makes a wrong type fail here with ArgumentException instead
            // of an invalid cast below.
            if (!typeof(IConstantMappingFacade).IsAssignableFrom(mappintFacadeType))
            {
                throw new ArgumentException("Must implement interface 'IConstantMappingFacade'", nameof(mappintFacadeType));
            }

            // Activator.CreateInstance needs a public parameterless constructor on the type and
            // throws otherwise.
            _mapping = (IConstantMappingFacade)Activator.CreateInstance(mappintFacadeType);
        }

        /// <inheritdoc />
        public string FullMessage { get; private set; }

        /// <inheritdoc />
        public string ShortMessage { get; private set; }

        /// <inheritdoc />
        public Severity Severity { get; private set; }

        /// <inheritdoc />
        public bool IsDeniedSave { get; private set; }

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Rebinds the shared facade before any of its members are read below.
            _mapping.SetDeviceBinding(deviceBinding);
            if (_mapping.MappingVariable.IsConstant(VarConstant.NonReplacedConstant) && _mapping.IsAcceptConstant == false)
            {
                FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_FullMessage, _mapping.ValueVariable, _mapping.ObjectTypeName, _mapping.ObjectType);
                // Null stands in for ValueVariable, so any {0} placeholder in the short text
                // formats as empty.
                ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_ShortMessage, null, _mapping.ObjectTypeName, _mapping.ObjectType);
                Severity = Severity.Error;

                return false;
            }

            return true;
        }
    }
}
