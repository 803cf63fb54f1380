// Stand-in of the host's application composer (an IDE core plug-in) type IMTokenIntLit: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An integer literal token.</summary>
    public interface IMTokenIntLit : IMTokenLit
    {
        /// <summary>Whether the value is read as signed (<see cref="SignedValue"/>), else as unsigned (<see cref="UnsignedValue"/>).</summary>
        bool IsSigned { get; }

        long SignedValue { get; }

        ulong UnsignedValue { get; }
    }
}
