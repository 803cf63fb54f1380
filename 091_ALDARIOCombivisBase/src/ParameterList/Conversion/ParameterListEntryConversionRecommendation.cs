/*
 * Pairs an entry's current and recommended service settings with its PositionID and renders them
 * as a short label.
 */
using ALDARIO.Combivis.Base.DeviceCommSettings;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    public class ParameterListEntryConversionRecommendation
    {
        public IExplicitServiceSettings OldSettings { get; set; }

        public IExplicitServiceSettings NewSettings { get; set; }

        public long PositionID { get; set; }

        public ParameterListEntryConversionRecommendation(IExplicitServiceSettings oldSettings, IExplicitServiceSettings newSettings, long positionID)
        {
            OldSettings = oldSettings;
            NewSettings = newSettings;
            PositionID = positionID;
        }

        public override string ToString()
        {
            string conversionText;
            // Only a change from CANopen to non-CANopen prints "CANopen --> SetAddressing". Every
            // other pair, even two equal modes, prints the reverse, giving for example "[42]
            // (SetAddressing --> CANopen)".
            if (OldSettings.UseCANopenMode && !NewSettings.UseCANopenMode)
            {
                conversionText = "CANopen --> SetAddressing";
            }
            else
            {
                conversionText = "SetAddressing --> CANopen";
            }
            return string.Format("[{0}] ({1})", PositionID, conversionText);
        }
    }
}
