/*
 * Plain data holder for one KNX communication object read from connector parameters. The
 * constructor gives it an empty KNXDatatype, so KnxDataType starts out non-null.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    class CommunicationObject
    {
        internal CommunicationObject()
        {
            KnxDataType = new KNXDatatype();
        }

        internal uint ChannelNumber { get; set; }
        internal KNXType Direction { get; set; }
        internal string Identifier { get; set; }
        internal KNXDatatype KnxDataType { get; set; }
        internal string Name { get; set; }
        internal string ObjectFunction { get; set; }
    }
}
