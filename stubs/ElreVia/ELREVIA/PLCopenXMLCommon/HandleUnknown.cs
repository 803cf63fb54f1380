// Stand-in of the host (IDE core) type HandleUnknown of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>What a reader that does not know an additional data entry does with it (the XML attribute "handleUnknown").</summary>
    public enum HandleUnknown
    {
        preserve,
        discard,
        implementation
    }
}
