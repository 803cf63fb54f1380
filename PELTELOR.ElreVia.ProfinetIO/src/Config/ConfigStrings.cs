// Written for this build: the texts of the PROFINET IO plug-in's configuration checks (Resx/PELTELOR.ElreVia.ProfinetIO.Config.*.resx).
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class Strings
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Config.Strings", typeof(Strings).Assembly);

        internal static string ErrorStationName
        {
            get { return s_resources.GetString("ErrorStationName"); }
        }

        internal static string ErrorStationNameEmpty
        {
            get { return s_resources.GetString("ErrorStationNameEmpty"); }
        }
    }

    internal static class ValidationRes
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes", typeof(ValidationRes).Assembly);

        /// <summary>{0}: the device that has the name already.</summary>
        internal static string ErrorDuplicateStationName
        {
            get { return s_resources.GetString("ErrorDuplicateStationName"); }
        }

        internal static string ErrorInvalidBusCycleTime => s_resources.GetString("ErrorInvalidBusCycleTime");

        internal static string WarningCriticalBusCycleTimeCIFX => s_resources.GetString("WarningCriticalBusCycleTimeCIFX");

        internal static string ErrorSendClock => s_resources.GetString("ErrorSendClock");

        internal static string ErrorPhaseBusCycle => s_resources.GetString("ErrorPhaseBusCycle");

        internal static string ErrorSendCycle => s_resources.GetString("ErrorSendCycle");

        internal static string ErrorInvalidWatchdog => s_resources.GetString("ErrorInvalidWatchdog");

        internal static string ErrorUnsuppRTClassController => s_resources.GetString("ErrorUnsuppRTClassController");

        internal static string ErrorUnsuppSendClockController => s_resources.GetString("ErrorUnsuppSendClockController");

        internal static string ErrorSendIntervalController => s_resources.GetString("ErrorSendIntervalController");

        internal static string ErrorUnsuppRTClass => s_resources.GetString("ErrorUnsuppRTClass");

        internal static string ErrorUnsuppSendClock => s_resources.GetString("ErrorUnsuppSendClock");

        internal static string ErrorUnsuppReduction => s_resources.GetString("ErrorUnsuppReduction");

        internal static string ErrorInvalidPhase => s_resources.GetString("ErrorInvalidPhase");

        internal static string ErrorSubmoduleMissing => s_resources.GetString("ErrorSubmoduleMissing");

        /// <summary>{0}: the bytes (status bytes included), {1}: the status bytes, {2}: the device's limit.</summary>
        internal static string ErrorMaxInputLength => s_resources.GetString("ErrorMaxInputLength");

        /// <summary>{0}: the bytes (status bytes included), {1}: the status bytes, {2}: the device's limit.</summary>
        internal static string ErrorMaxOutputLength => s_resources.GetString("ErrorMaxOutputLength");

        /// <summary>{0}: the bytes of both ways (status bytes included), {1}: the status bytes, {2}: the device's limit.</summary>
        internal static string ErrorMaxIODataLength => s_resources.GetString("ErrorMaxIODataLength");

        internal static string ErrorNoIPAddress
        {
            get { return s_resources.GetString("ErrorNoIPAddress"); }
        }

        /// <summary>{0}: the controller or device that has the address already.</summary>
        internal static string ErrorDuplicateIPAddress
        {
            get { return s_resources.GetString("ErrorDuplicateIPAddress"); }
        }

        internal static string ErrorGatewayOutsideSubnet
        {
            get { return s_resources.GetString("ErrorGatewayOutsideSubnet"); }
        }

        /// <summary>{0}: the port (port-001), {1}: the peer station, {2}: its port.</summary>
        internal static string ErrorPeerPortMissing
        {
            get { return s_resources.GetString("ErrorPeerPortMissing"); }
        }

        /// <summary>{0}: the port (port-001), {1}: the peer station, {2}: its port.</summary>
        internal static string ErrorPeerPortInconsistent
        {
            get { return s_resources.GetString("ErrorPeerPortInconsistent"); }
        }

        /// <summary>{0}: the controller whose redundant station has the name.</summary>
        internal static string ErrorDuplicateStationNameR
        {
            get { return s_resources.GetString("ErrorDuplicateStationNameR"); }
        }
    }
}
