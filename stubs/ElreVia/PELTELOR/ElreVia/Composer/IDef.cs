// Stand-in of the host's application composer (an IDE core plug-in) type IDef: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A definition of a section: <c>name := value;</c>, its value as its type read it.</summary>
    public interface IDef : IEntry
    {
        IDefSyn DefSyn { get; }

        object Value { get; }
    }
}
