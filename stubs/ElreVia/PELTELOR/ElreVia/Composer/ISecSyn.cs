// Stand-in of the host's application composer (an IDE core plug-in) type ISecSyn: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The head of a section as written.</summary>
    public interface ISecSyn : IEntrySyn
    {
        /// <summary>The name (with the extension prefix for a top section, e.g. "alg.Alarm").</summary>
        string Name { get; }

        /// <summary>The target after the colon; null when none is written.</summary>
        string Target { get; }

        ISourcePos Pos { get; }

        /// <summary>The definitions written in the section (as written).</summary>
        System.Collections.Generic.IEnumerable<IDefSyn> Entries { get; }
    }
}
