// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its string resources; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>The plug-in's string resources (PELTELOR.ElreVia.DeviceEditorJ1939.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        internal static string BitPosition { get { return Get("BitPosition"); } }

        internal static string BitPositionColumn { get { return Get("BitPositionColumn"); } }

        internal static string BitPositionDescription { get { return Get("BitPositionDescription"); } }

        internal static string BitSizeDescription { get { return Get("BitSizeDescription"); } }

        internal static string Broadcast { get { return Get("Broadcast"); } }

        internal static string ByteOrder { get { return Get("ByteOrder"); } }

        internal static string ByteOrderBigEnd { get { return Get("ByteOrderBigEnd"); } }

        internal static string ByteOrderDescription { get { return Get("ByteOrderDescription"); } }

        internal static string ByteOrderLittleEnd { get { return Get("ByteOrderLittleEnd"); } }

        internal static string BytePosition { get { return Get("BytePosition"); } }

        internal static string BytePositionDescription { get { return Get("BytePositionDescription"); } }

        internal static string ByteSizeDescription { get { return Get("ByteSizeDescription"); } }

        internal static string ConversionCategory { get { return Get("ConversionCategory"); } }

        internal static string CycleTimeFactor { get { return Get("CycleTimeFactor"); } }

        internal static string CycleTimeFactorDescription { get { return Get("CycleTimeFactorDescription"); } }

        internal static string DataType { get { return Get("DataType"); } }

        internal static string DataTypeDecription { get { return Get("DataTypeDecription"); } }

        internal static string Description { get { return Get("Description"); } }

        internal static string DescriptionDescription { get { return Get("DescriptionDescription"); } }

        internal static string DestinationAddress { get { return Get("DestinationAddress"); } }

        internal static string DestinationAddressDescription { get { return Get("DestinationAddressDescription"); } }

        internal static string DeviceRxSignalsPageName { get { return Get("DeviceRxSignalsPageName"); } }

        internal static string DeviceTxSignalsPageName { get { return Get("DeviceTxSignalsPageName"); } }

        internal static string Double { get { return Get("Double"); } }

        internal static string EnableColumn { get { return Get("EnableColumn"); } }

        internal static string EnableConv { get { return Get("EnableConv"); } }

        internal static string EnableConvDescription { get { return Get("EnableConvDescription"); } }

        internal static string Float { get { return Get("Float"); } }

        internal static string GeneralCategory { get { return Get("GeneralCategory"); } }

        internal static string IECDataType { get { return Get("IECDataType"); } }

        internal static string IECDataTypeDescription { get { return Get("IECDataTypeDescription"); } }

        internal static string Length { get { return Get("Length"); } }

        internal static string LengthBits { get { return Get("LengthBits"); } }

        internal static string LengthBytes { get { return Get("LengthBytes"); } }

        internal static string MaxValue { get { return Get("MaxValue"); } }

        internal static string MaxValueDescription { get { return Get("MaxValueDescription"); } }

        internal static string MinValue { get { return Get("MinValue"); } }

        internal static string MinValueDescription { get { return Get("MinValueDescription"); } }

        internal static string Name { get { return Get("Name"); } }

        internal static string Offset { get { return Get("Offset"); } }

        internal static string OffsetDescription { get { return Get("OffsetDescription"); } }

        internal static string PGN { get { return Get("PGN"); } }

        internal static string PGNDescription { get { return Get("PGNDescription"); } }

        internal static string PGNSPNColumn { get { return Get("PGNSPNColumn"); } }

        internal static string PGNameDescription { get { return Get("PGNameDescription"); } }

        internal static string PGTypeColumn { get { return Get("PGTypeColumn"); } }

        internal static string Peer2Peer { get { return Get("Peer2Peer"); } }

        internal static string Priority { get { return Get("Priority"); } }

        internal static string PriorityDescription { get { return Get("PriorityDescription"); } }

        internal static string SPN { get { return Get("SPN"); } }

        internal static string SPNDescription { get { return Get("SPNDescription"); } }

        internal static string Scaling { get { return Get("Scaling"); } }

        internal static string ScalingDescription { get { return Get("ScalingDescription"); } }

        internal static string SignalNameDescription { get { return Get("SignalNameDescription"); } }

        internal static string Signed { get { return Get("Signed"); } }

        internal static string SourceAddress { get { return Get("SourceAddress"); } }

        internal static string SourceAddressDescription { get { return Get("SourceAddressDescription"); } }

        internal static string TransmissionCategory { get { return Get("TransmissionCategory"); } }

        internal static string TransmissionMode { get { return Get("TransmissionMode"); } }

        internal static string TransmissionModeCoS { get { return Get("TransmissionModeCoS"); } }

        internal static string TransmissionModeCyclic { get { return Get("TransmissionModeCyclic"); } }

        internal static string TransmissionModeDescription { get { return Get("TransmissionModeDescription"); } }

        internal static string TransmissionModeOnRequest { get { return Get("TransmissionModeOnRequest"); } }

        internal static string TransmissionModeTriggered { get { return Get("TransmissionModeTriggered"); } }

        internal static string Unit { get { return Get("Unit"); } }

        internal static string UnitDescription { get { return Get("UnitDescription"); } }

        internal static string Unsigned { get { return Get("Unsigned"); } }

        internal static string AddPGDialogTitle { get { return Get("AddPGDialogTitle"); } }

        internal static string AddSignalDialogTitle { get { return Get("AddSignalDialogTitle"); } }

        internal static string DatabaseNotRead { get { return Get("DatabaseNotRead"); } }

        internal static string ValueOutOfRange { get { return Get("ValueOutOfRange"); } }

        internal static string ValueNotAccepted { get { return Get("ValueNotAccepted"); } }
    }
}
