/*
 * Extends the digital I/O configuration model so that, after base reinitialization, each polarity,
 * filter and interrupt entry gets a group name derived from its visible name, and it overrides the
 * name conversion that maps IX0/IX1 channel names to flat input labels.
 */
using PelreLin.FenlaRex.ControlLib;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class Ax5DIOConfigModel : DIOConfigModel
    {
        public Ax5DIOConfigModel(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO) : base(
            highSpeedIOConfig, digitalIO)
        {
        }

        public override void Reinitialize()
        {
            // Base reinitialization runs first, so the group names below are set on whatever
            // collection entries exist once it finishes.
            base.Reinitialize();
            UpdatePolarityGroupName();
            UpdateFilterGroupName();
            UpdateInterruptGroupName();
        }

        private void UpdatePolarityGroupName()
        {
            foreach (PolarityModel polarity in PolarityCollec)
            {
                polarity.GroupName = base.ConvertName(polarity.PolarityConfig.VisibleName);
            }
        }

        private void UpdateFilterGroupName()
        {
            foreach (FilterModel filter in FilterCollec)
            {
                filter.GroupName = base.ConvertName(filter.FilterConfig.VisibleName);
            }
        }

        protected void UpdateInterruptGroupName()
        {
            foreach (InterruptModel interrupt in InterruptCollec)
            {
                interrupt.GroupName = base.ConvertName(interrupt.InterruptConfig.VisibleName);
            }
        }

        protected override string ConvertName(string componentName)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(componentName))
            {
                return result;
            }

            // The IX0 check comes first, so a name containing both IX0 and IX1 takes this branch;
            // for example "IX0.5" becomes "I5".
            if (componentName.Contains("IX0"))
            {
                result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "I",
                    componentName.Split('.')[1]);
            }
            else if (componentName.Contains("IX1"))
            {
                // IX1 channels are offset by 8, so "IX1.3" becomes "I11"; a name without a dot or
                // with a non-integer second segment throws.
                result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", "I",
                    int.Parse(componentName.Split('.')[1],
                        System.Globalization.CultureInfo.InvariantCulture) + 8);
            }

            // Names matching neither prefix yield an empty string.
            return result;
        }
    }
}
