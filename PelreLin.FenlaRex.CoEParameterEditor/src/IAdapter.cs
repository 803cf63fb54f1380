// Written for this build: the adapter of a parent connector as the part reads it (the guids of the modules plugged into
// its places). It is declared in the part's namespace: the name in the host's device object namespace would collide
// with the family's own IAdapter (043) where 048 uses both; the stand-in host's connectors have no adapters.
namespace PelreLin.FenlaRex.CoEParameterEditor
{
    using System;

    public interface IAdapter
    {
        /// <summary>The module in each place of the adapter (Guid.Empty for an empty place).</summary>
        Guid[] Modules { get; }
    }
}
