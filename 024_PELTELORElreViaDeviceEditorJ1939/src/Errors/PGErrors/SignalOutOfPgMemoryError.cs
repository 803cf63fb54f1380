/*
 * Warning that formats the SignalDoesNotFitIntoPg resource with the device, the PG name and PGN,
 * and the signal name and SPN. Its tooltip is the fixed matching resource string, with no values
 * inserted.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class SignalOutOfPgMemoryError : SignalErrorBase
    {
        public SignalOutOfPgMemoryError(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage,
            System.Collections.Generic.List<ConfigParameterGroup> pgList, ConfigParameterGroup pg,
            ConfigSignal signal) : base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg, signal)
        {
        }

        public override Severity Severity => Severity.Warning;

        public override string Text => string.Format(ErrorTexts.SignalDoesNotFitIntoPg, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN);

        public override string Tooltip => ErrorTexts.SignalDoesNotFitIntoPgTooltip;
    }
}
