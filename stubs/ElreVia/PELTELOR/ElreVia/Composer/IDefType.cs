// Stand-in of the host's application composer (an IDE core plug-in) type IDefType: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A type of definition values: reads a value from the tokens of the args.</summary>
    public interface IDefType
    {
        string DisplayName { get; }

        /// <summary>Reads the value; false (with a message in the args) when the tokens are no value of the type.</summary>
        bool Parse(IParserArgs args, out object val);
    }
}
