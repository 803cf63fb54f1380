// Stand-in of the host (IDE core) type StorageModifier of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>Whether an output sets or resets its variable (the XML attribute "storage").</summary>
    public enum StorageModifier
    {
        None,
        Set,
        Reset,
        /// <summary>The spellings of the XML schema (used by part 123).</summary>
        none = None,
        set = Set,
        reset = Reset
    }
}
