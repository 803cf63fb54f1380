// Stand-in of the host's application composer (an IDE core plug-in) type IDefTypeFactory3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The composer's types of definition values, third version.</summary>
    public interface IDefTypeFactory3 : IDefTypeFactory2
    {
        /// <summary>A text list entry (textlist.id, with an optional library namespace in front), read as an <see cref="ITextRef2"/>.</summary>
        IDefType GetDefTypeTextListEntry();

        /// <summary>A TIME literal (e.g. T#5s), read as its duration (a TimeSpan).</summary>
        IDefType GetDefTypeTimeLiteral();


        /// <summary>A literal (number, boolean, string, time), read as its text as written.</summary>
        IDefType GetDefTypeLiteral();

        /// <summary>A string literal, read as its content.</summary>
        IDefType GetDefTypeStringLiteral();

        /// <summary>TRUE or FALSE, read as a bool.</summary>
        IDefType GetDefTypeBoolFlag();

        /// <summary>An instance path (a.b[1].c), read as an <see cref="IInstanceAccess"/>.</summary>
        IDefType GetDefTypeInstancePath();
    }
}
