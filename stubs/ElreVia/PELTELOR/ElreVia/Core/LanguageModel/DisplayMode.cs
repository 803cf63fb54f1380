// Stand-in of the host (IDE core) type DisplayMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The radix in which values are shown.</summary>
    public enum DisplayMode
    {
        Binary,
        Decimal,
        Hexadecimal,
        /// <summary>The literal styles 256 asks the converter for (declaration, classic and plain text).</summary>
        Declaration,
        Classic,
        TXT,
        // Names 034 uses (added for this build).
        Value,
        // A name 004 uses (added for this build): declared values as the declaration editor shows them.
        Mode_Decl_DDI = Declaration,
        // Names 038 uses (added for this build): other names of the members above.
        Hex = Hexadecimal,
        Bin = Binary,
        // A name 023 uses (added for this build).
        Dec = Decimal,
        // A name 247 uses (added for this build): the base numbers are shown in by default.
        DefaultBase = Decimal,
        // A name 261 uses (added for this build): numbers shown hexadecimal by default.
        DefaultHex = Hexadecimal,
        // Names 056 uses (added for this build): literal text without quotation marks, as shown (output) or as entered (input).
        OutputRepresentationWithoutQuotationmarks = TXT,
        InputRepresentationWithoutQuotationmarks = TXT
    }
}
