// Stand-in of the host (IDE core) type EdgeModifier of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>The edge a variable or contact reacts to (the XML attribute "edge").</summary>
    public enum EdgeModifier
    {
        None,
        Rising,
        Falling,
        /// <summary>The spellings of the XML schema (used by part 123).</summary>
        none = None,
        rising = Rising,
        falling = Falling
    }
}
