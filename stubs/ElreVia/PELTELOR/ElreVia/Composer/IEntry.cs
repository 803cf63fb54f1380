// Stand-in of the host's application composer (an IDE core plug-in) type IEntry: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An entry of a declaration section: a section (<see cref="ISec"/>) or a definition (<see cref="IDef"/>).</summary>
    public interface IEntry
    {
        /// <summary>The entry as written (its name and position).</summary>
        IEntrySyn EntrySyn { get; }
    }
}
