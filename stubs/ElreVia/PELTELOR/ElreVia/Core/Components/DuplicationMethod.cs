// Stand-in of the host (IDE core) type DuplicationMethod: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>How a stored member is taken over when its object is duplicated.</summary>
    public enum DuplicationMethod
    {
        Default,
        Shallow,
        Skip,
        /// <summary>The member's value is copied with the objects it holds.</summary>
        DeepCopy,
        /// <summary>The same as DeepCopy (the name 254 uses).</summary>
        Deep = DeepCopy,
        /// <summary>The member is not taken over (the name 197 uses).</summary>
        None = Skip,
        /// <summary>The same as DeepCopy (the name 258 uses).</summary>
        Clone = DeepCopy,
        /// <summary>The same as Shallow: the value itself is taken over (the name 258 uses).</summary>
        Value = Shallow
    }
}
