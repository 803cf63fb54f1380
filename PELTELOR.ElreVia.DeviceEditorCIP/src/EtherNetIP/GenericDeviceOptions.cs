// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the options of a generic adapter's I/O mapping).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// The options of an adapter described only by its connection sizes (a generic device), read from its connector's
    /// parameters: "only byte channels" (parameter 545, a BOOL, this build's own id beside the filling bytes switch 546).
    /// </summary>
    public class GenericDeviceOptions
    {
        public const long ONLY_BYTE_CHANNELS_PARAMETER_ID = 545;

        /// <summary>Map the inputs as byte channels only (no word channels).</summary>
        public bool OnlyByteChannels { get; set; }

        public void ReadGenericeDeviceOptions(IConnector connector)
        {
            OnlyByteChannels = false;
            IParameterSet parameterSet = connector == null ? null : connector.HostParameterSet;
            if (parameterSet != null && parameterSet.Contains(ONLY_BYTE_CHANNELS_PARAMETER_ID))
                OnlyByteChannels = APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(parameterSet.GetParameter(ONLY_BYTE_CHANNELS_PARAMETER_ID).Value);
        }
    }
}
