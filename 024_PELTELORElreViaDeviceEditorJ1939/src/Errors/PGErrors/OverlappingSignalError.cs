/*
 * Warning attached to one signal of a parameter group that names the signals it overlaps. Text and
 * tooltip use a single-overlap format when the list holds exactly one entry. Otherwise they use a
 * multiple-overlap format that names only the first entry and counts the rest.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class OverlappingSignalError : SignalErrorBase
    {
        /// <summary>
        /// The list comes from the caller. Both properties read element 0, so it must hold at least
        /// one signal.
        /// </summary>
        private readonly System.Collections.Generic.List<ConfigSignal> _overlappingSignals;

        public OverlappingSignalError(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage, System.Collections.Generic.List<ConfigParameterGroup> pgList, ConfigParameterGroup pg, ConfigSignal signal, System.Collections.Generic.List<ConfigSignal> overlappingSignals) : base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg, signal)
        {
            _overlappingSignals = overlappingSignals;
        }

        public override Severity Severity => Severity.Warning;

        public override string Text
        {
            get
            {
                if (_overlappingSignals.Count == 1)
                    return string.Format(ErrorTexts.OverlappingSignals, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN);

                // Example: three overlapping signals give the first one's name and SPN plus a
                // count of 2 others.
                return string.Format(ErrorTexts.MultipleOverlappingSignals, DeviceName, _pg.sName, _pg.uiPGN, Signal.sName, Signal.uiSPN, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN, _overlappingSignals.Count - 1);
            }
        }

        public override string Tooltip
        {
            get
            {
                // This follows the same count rule as Text, but leaves out the device, the PG and
                // this signal's own name and SPN.
                if (_overlappingSignals.Count == 1)
                    return string.Format(ErrorTexts.OverlappingSignalsTooltip, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN);
                
                return string.Format(ErrorTexts.MultipleOverlappingSignalsTooltip, _overlappingSignals[0].sName, _overlappingSignals[0].uiSPN, _overlappingSignals.Count - 1);
            }
        }
    }
}
