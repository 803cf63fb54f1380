// Stand-in of the host's application composer (an IDE core plug-in) type IDefTypeFactory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The composer's types of definition values, second version.</summary>
    public interface IDefTypeFactory2 : IDefTypeFactory
    {
        /// <summary>An identifier, read as a string.</summary>
        IDefType GetDefTypeId();
    }
}
