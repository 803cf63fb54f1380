// Missing vendor code (CodeBase.Verifiers), written for this build from its callers (071's bindings) and the strings of 013;
// not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Reflection;
using CodeBase.DeviceBinding;
using CodeBase.Helper;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Checks the IP address text of the property it marks: four numbers 0..255 joined by dots
    /// (<see cref="Strings.IPAddressVerifier_InvalidIPAddressFormat"/>), neither 0.0.0.0 nor 255.255.255.255
    /// (<see cref="Strings.IPAddressVerifier_CannotZeroBroadcast"/>). Its message is placed at <see cref="Position"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressVerifierAttribute : Attribute, IPropertyVerifier, IPositionable
    {
        private PropertyInfo propertyInfo;

        public IPAddressVerifierAttribute(long position)
        {
            Position = position;
        }

        public long Position { get; }

        public short PositionOffset => 0;

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            this.propertyInfo = propertyInfo;
        }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            if (propertyInfo == null)
            {
                return true;
            }

            string text = Convert.ToString(propertyInfo.GetValue(deviceBinding, null), System.Globalization.CultureInfo.InvariantCulture)?.Trim() ?? string.Empty;
            string[] parts = text.Split('.');
            bool wellFormed = parts.Length == 4 && TypeHelper.IsIPAddress(text);
            foreach (string part in parts)
            {
                wellFormed &= part.Length > 0 && part.Length <= 3 && int.TryParse(part, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int number) && number <= 255;
            }

            if (!wellFormed)
            {
                return Fail(Strings.IPAddressVerifier_InvalidIPAddressFormat);
            }

            if (text == "0.0.0.0" || text == "255.255.255.255")
            {
                return Fail(Strings.IPAddressVerifier_CannotZeroBroadcast);
            }

            return true;
        }

        private bool Fail(string message)
        {
            FullMessage = message;
            ShortMessage = message;
            Severity = Severity.Error;
            IsDeniedSave = true;
            return false;
        }
    }
}
