// Stand-in of the host's application composer (an IDE core plug-in) type IEntrySpec: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification of an entry of a section (a section or a definition).</summary>
    public interface IEntrySpec
    {
        string Name { get; }

        /// <summary>Whether the entry must be written.</summary>
        bool IsMandatory { get; }
    }
}
