// Stand-in of the host (IDE core) type ILibParameterTable: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The values of a library's parameters, by name.</summary>
    public interface ILibParameterTable
    {
        /// <summary>Sets the parameter to the value (an expression's text).</summary>
        void AddParameter(string stName, string stValue);
    }
}
