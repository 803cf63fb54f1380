// Stand-in of the host's application composer (an IDE core plug-in) type EMTokenType: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The kinds of tokens of module declarations.</summary>
    public enum EMTokenType
    {
        Id,
        Op,
        Lit,
        /// <summary>An integer literal; its tokens are literals (<see cref="Lit"/>, the same value) that are <see cref="IMTokenIntLit"/>.</summary>
        IntLit = Lit,
        /// <summary>The end of the input.</summary>
        EOI,
        /// <summary>The same as <see cref="Id"/> (002's spelling).</summary>
        EMTokenTypeId = Id,
        /// <summary>The same as <see cref="Op"/> (002's spelling).</summary>
        EMTokenTypeOperator = Op,
        /// <summary>The same as <see cref="EOI"/> (002's spelling).</summary>
        EMTokenTypeEOI = EOI,
        /// <summary>The same as <see cref="EOI"/>: the end of the text (005's spelling).</summary>
        EOT = EOI,
    }
}
