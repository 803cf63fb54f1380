// Missing vendor code (CodeBase.DeviceBinding.DefaultDeviceVerifiers), written for this build from its callers (013's device
// adapter adds these verifiers to range-typed properties); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Globalization;
using CodeBase.DeviceBinding.Verifiers;
using CodeBase.Helper;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.DeviceBinding.DefaultDeviceVerifiers
{
    /// <summary>
    /// The default check of a range-typed property: its value must lie between the minimum and maximum the device
    /// description gives the parameter (<see cref="TypeHelper.VerifyIsValidValue"/>); an error otherwise.
    /// </summary>
    public abstract class RangeTypeVerifierAttributeBase : Attribute, IDeviceVerifier, IVerifyMessage
    {
        protected RangeTypeVerifierAttributeBase(PropertyDescription propertyDescription)
        {
            PropertyDescription = propertyDescription ?? throw new ArgumentNullException(nameof(propertyDescription));
        }

        public PropertyDescription PropertyDescription { get; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            object value = PropertyDescription.PropInfo.GetValue(deviceBinding, null);
            string text = value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                : value is double d ? d.ToString("R", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);

            VerificationsResult result = string.IsNullOrEmpty(text) ? VerificationsResult.InvalidValue : TypeHelper.VerifyIsValidValue(PropertyDescription, text);
            if (result == VerificationsResult.NoError)
            {
                FullMessage = ShortMessage = null;
                Severity = Severity.Information;
                IsDeniedSave = false;
                return true;
            }

            string name = string.IsNullOrEmpty(PropertyDescription.VisibleName) ? PropertyDescription.PropertyName : PropertyDescription.VisibleName;
            FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.MaxRangeVerifier_FullMessage, name)
                + string.Format(CultureInfo.InvariantCulture, " ({0}: {1}..{2})", text, PropertyDescription.MinValue, PropertyDescription.MaxValue);
            ShortMessage = Strings.MaxRangeVerifier_ShortMessage;
            Severity = Severity.Error;
            IsDeniedSave = false;
            return false;
        }
    }
}
