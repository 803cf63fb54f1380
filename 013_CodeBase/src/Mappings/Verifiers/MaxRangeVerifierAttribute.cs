/*
 * Property attribute that checks whether the last index covered by a binding's map range lies
 * inside limits taken from the property description.
 */
namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;
    using CodeBase.Gvl;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using Utility;
    using System.Globalization;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaxRangeVerifierAttribute : Attribute, IPropertyVerifiable, IDeviceVerifier, IVerifyMessage
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public int MinIndex { get; set; }

        public int MaxIndex { get; set; }

        public void SetPropertyVerifierInfo(PropertyVerifiableInfo info)
        {
            // Both limits are parsed from the description's text with invariant culture, and text
            // that is not an integer throws FormatException.
            this.MinIndex = int.Parse(info.PropertyDescription.MinValue, CultureInfo.InvariantCulture);
            this.MaxIndex = int.Parse(info.PropertyDescription.MaxValue, CultureInfo.InvariantCulture);
        }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            MapRange mapping = (deviceBinding as IMapRangeable).MapRangeInformations;

            int tempIndex = mapping.Index;
            int tempSize = mapping.Size;

            // Ranges with a size of zero or less always pass.
            if (tempSize > 0)
            {
                // Gives the last occupied index: Index 10 with Size 4 covers 10 to 13, so 13 is
                // checked against MinIndex to MaxIndex inclusive. Only the end of the range is
                // checked, not its start.
                int MaxRange = tempIndex + tempSize - 1;

                if (MaxRange < this.MinIndex || MaxRange > this.MaxIndex)
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.MaxRangeVerifier_FullMessage, this.MinIndex, this.MaxIndex);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.MaxRangeVerifier_ShortMessage, this.MinIndex, this.MaxIndex);
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
