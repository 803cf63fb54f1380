// Stand-in of the host's application composer (an IDE core plug-in) type IMTokenLit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A literal token.</summary>
    public interface IMTokenLit : IMToken
    {
        /// <summary>The class of the literal's type (String, Bool, DInt, LReal, Time, ...).</summary>
        TypeClass Class { get; }

        /// <summary>The value (the string's content, the number, the bool; a time literal's text).</summary>
        object Value { get; }

        /// <summary>The literal as written.</summary>
        string LitValue { get; }
    }
}
