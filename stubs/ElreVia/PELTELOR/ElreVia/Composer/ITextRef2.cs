// Stand-in of the host's application composer (an IDE core plug-in) type ITextRef2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A reference to an entry of a text list of a library (by its namespace).</summary>
    public interface ITextRef2 : ITextRef
    {
        /// <summary>The namespace of the library that holds the text list; empty when it is in the project itself.</summary>
        string ProjectNamespacePath { get; }
    }
}
