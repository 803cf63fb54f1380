/*
 * Holds shared constants for the Profibus FDT code, namely two protocol GUIDs, a parent connector
 * id and a language tag, plus one static ErrorLog created when the class is first used and handed
 * out through ErrorLogger.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    internal static class ProfibusFdtHelper
    {
        private static ErrorLog _errorLog = new ErrorLog();

        internal static readonly Guid PROTOCOL_ID_DPV0 = new Guid("036D1499-387B-11D4-86E1-00E0987270B9");
        internal static readonly Guid PROTOCOL_ID_DPV1 = new Guid("036D1497-387B-11D4-86E1-00E0987270B9");

        internal static readonly int DTM_PARENT_CONNECTOR_ID = 4055;
        internal static readonly string LANG_EN = "en-en";

        internal static ErrorLog ErrorLogger
        {
            get { return ProfibusFdtHelper._errorLog; }
        }
    }
}
