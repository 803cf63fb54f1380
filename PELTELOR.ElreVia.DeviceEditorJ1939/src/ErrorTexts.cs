// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its error texts; the texts are in ErrorTexts.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>The plug-in's error texts (PELTELOR.ElreVia.DeviceEditorJ1939.ErrorTexts.resources).</summary>
    internal static class ErrorTexts
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.ErrorTexts", typeof(ErrorTexts).Assembly);
                return s_resourceManager;
            }
        }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        internal static string MultiplePGNDefinition { get { return Get("MultiplePGNDefinition"); } }

        internal static string MultiplePGNDefinitionTooltip { get { return Get("MultiplePGNDefinitionTooltip"); } }

        internal static string OverlappingSignals { get { return Get("OverlappingSignals"); } }

        internal static string MultipleOverlappingSignals { get { return Get("MultipleOverlappingSignals"); } }

        internal static string OverlappingSignalsTooltip { get { return Get("OverlappingSignalsTooltip"); } }

        internal static string MultipleOverlappingSignalsTooltip { get { return Get("MultipleOverlappingSignalsTooltip"); } }

        internal static string SignalDoesNotFitIntoPg { get { return Get("SignalDoesNotFitIntoPg"); } }

        internal static string SignalDoesNotFitIntoPgTooltip { get { return Get("SignalDoesNotFitIntoPgTooltip"); } }

        internal static string PgWithSignalErrorsTooltip { get { return Get("PgWithSignalErrorsTooltip"); } }
    }
}
