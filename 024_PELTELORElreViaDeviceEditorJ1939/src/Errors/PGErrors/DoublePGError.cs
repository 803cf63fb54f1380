/*
 * Error-severity message that formats the MultiplePGNDefinition resources with the parameter
 * group's PGN and transmit destination taken from the base class's PG.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors
{
    internal class DoublePGError : PgErrorBase
    {
        public DoublePGError(int nProjectHandle, System.Guid objectGuid, bool bCompileMessage, System.Collections.Generic.List<ConfigParameterGroup> pgList, ConfigParameterGroup pg) : base(nProjectHandle, objectGuid, bCompileMessage, pgList, pg)
        {
        }

        /// <summary>
        /// The text puts device and PG name before PGN and destination; the tooltip gives only PGN
        /// and destination.
        /// </summary>
        public override string Text => string.Format(ErrorTexts.MultiplePGNDefinition, DeviceName, _pg.sName, _pg.uiPGN, _pg.TxSettings.byDestination);

        public override string Tooltip => string.Format(ErrorTexts.MultiplePGNDefinitionTooltip, _pg.uiPGN, _pg.TxSettings.byDestination);

        public override Severity Severity => Severity.Error;
    }
}
