/*
 * Holds shared identifiers for the KNX editor. The integers are host parameter ids and the strings
 * are sub-element names that KnxConfiguration reads.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    abstract class KNXConstants
    {
        protected KNXConstants() { }
        internal static readonly int KNX_TYPE = 0xF0; // deviceType einer IDeviceDescription muss hiermit xml-äquivalent sein
        internal static readonly int MAXOBJECTSCOUNT = 20000001;
        internal static readonly int IDENTIFICATION = 20000010;
        /// <summary>
        /// Communication object n starts at parameter 10000 + 10 * n. Its channel, object and
        /// description parameters sit at offsets 0, 1 and 2 from that key. For example, object 2
        /// uses 10020, 10021 and 10022.
        /// </summary>
        internal static readonly int FIRSTCOMMUNICATIONOBJECT = 10000;
        internal static readonly int COMMUNICATIONCHANNEL = 0;
        internal static readonly int COMMUNICATIONOBJECT = 1;
        internal static readonly int COMMUNICATIONDESCRIPTION = 2;
        internal static readonly int FIRSTCOMMUNICATIONOBJECTINCREMENT = 10;
        internal static readonly string KNXOBJECT = "localTypes:KNXObject";
        internal static readonly string CHANNELNUMBER = "ChannelNumber";
        internal static readonly string DATAPOINTTYPE = "DataPointType";
        internal static readonly string DATAPOINTSUBTYPE = "DataPointSubType";
        internal static readonly string KNXOBJECTDESCRIPTION = "localTypes:KNXObjectDescription";
        internal static readonly string OBJECTNAME = "ObjectName";
        internal static readonly string OBJECTFUNCTION = "ObjectFunction";
        internal static readonly string IDENTIFIER = "Identifier";
    }
}
