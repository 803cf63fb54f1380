// Written for this build: the other half of 170's CGlobal (the element names of the project description that the
// server model's classes write and read); the part's own half holds everything else.
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    public partial class CGlobal
    {
        // The elements of the tree's nodes. The node elements are the names the project loaders switch on
        // (CXMLManager, CXML61850Description); the names of their fields are this build's own.
        public const string TAG_LOGICALDEVICE = "LogicalDevice";
        public const string TAG_DEVICENAME = "DeviceName";
        public const string TAG_DEVICETEXT = "DeviceText";

        public const string TAG_LOGICALNODE = "LogicalNode";
        public const string TAG_NODENAME = "NodeName";
        public const string TAG_NODETEXT = "NodeText";
        public const string TAG_NODEINSTANZ = "NodeInstanz";
        public const string TAG_NODEPRAEFIX = "NodePraefix";

        public const string TAG_DATAOBJECT = "DataObject";
        public const string TAG_OBJECTNAME = "ObjectName";
        public const string TAG_OBJECTTEXT = "ObjectText";
        public const string TAG_CDC = "ObjectCDC";
        public const string TAG_INSTANZNR = "ObjectInstanz";
        public const string TAG_OPTION = "ObjectOption";
        public const string TAG_ALTTYPEENABLE = "ObjectAltTypeEnable";
        public const string TAG_SORTIX = "ObjectSortIx";
    }
}
