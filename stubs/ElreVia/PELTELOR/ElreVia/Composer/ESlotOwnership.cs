// Stand-in of the host's application composer (an IDE core plug-in) type ESlotOwnership: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>How a slot holds an instance connected to it.</summary>
    public enum ESlotOwnership
    {
        /// <summary>The slot owns the instance (it lies below the slot).</summary>
        Parent,
        /// <summary>The same as <see cref="Parent"/>.</summary>
        OWN = Parent,
        /// <summary>The same as <see cref="Parent"/> (232's spelling: a submodule slot / an owned instance).</summary>
        Submodule = Parent,
        /// <summary>The same as <see cref="Parent"/> (004's spellings of an owned instance or a slot that owns its instances).</summary>
        Mandatory = Parent,
        /// <summary>The same as <see cref="Parent"/> (004).</summary>
        Default = Parent,
        /// <summary>The same as <see cref="Parent"/> (004).</summary>
        Normal = Parent,
        /// <summary>The same as <see cref="Parent"/> (004).</summary>
        HostAgent = Parent,
        /// <summary>The same as <see cref="Parent"/> (004).</summary>
        In = Parent,
        /// <summary>The same as <see cref="Parent"/> (004).</summary>
        Unspecified = Parent,
        /// <summary>The same as <see cref="Parent"/> (002's spelling).</summary>
        SLOTOWNERSHIP_OWN = Parent,
        /// <summary>The same as <see cref="Parent"/>: a statically owned submodule (005's spelling).</summary>
        Static = Parent,
        /// <summary>The same as <see cref="Parent"/>: the instance is a child of the slot's instance (005's spelling).</summary>
        Child = Parent,
        /// <summary>The slot refers to an instance owned elsewhere.</summary>
        Reference,
        /// <summary>The same as <see cref="Reference"/> (004's spelling: a slot that refers to instances owned elsewhere).</summary>
        Optional = Reference,
        /// <summary>The slot refers to a toplevel instance that generates on its own (decoupled).</summary>
        Decouple,
        /// <summary>The same as <see cref="Decouple"/> (005's spelling: the decoupled instance seen in the slot).</summary>
        DecoupledView = Decouple,
        /// <summary>The slot refers to an instance that is not present in the project.</summary>
        NotPresent,
    }
}
