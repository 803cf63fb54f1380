// Stand-in of the host's application composer (an IDE core plug-in) type IParamValue: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The value a module instance sets for a parameter of its module.</summary>
    public interface IParamValue
    {
        /// <summary>The id of the parameter as the module declares it.</summary>
        string DeclId { get; }

        /// <summary>The value as written.</summary>
        string Value { get; }
    }
}
