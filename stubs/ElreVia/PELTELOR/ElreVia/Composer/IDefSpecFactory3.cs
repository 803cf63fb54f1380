// Stand-in of the host's application composer (an IDE core plug-in) type IDefSpecFactory3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification factory, third version.</summary>
    public interface IDefSpecFactory3 : IDefSpecFactory2
    {
        /// <summary>Arguments to parse the text with a definition type (its tokens, ended by the end of input).</summary>
        IParserArgs CreateParserArgs(string stText);
    }
}
