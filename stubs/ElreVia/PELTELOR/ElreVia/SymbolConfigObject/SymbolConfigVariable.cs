// Stand-in of the host (IDE core) type SymbolConfigVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A variable of a signature; a table's copy of a variable keeps the variable it was copied from.</summary>
    public class SymbolConfigVariable : ISymbolConfigVariable
    {
        readonly ISymbolConfigVariable _baseVar;

        public SymbolConfigVariable(string stName, string stType)
        {
            Name = stName;
            Type = stType;
        }

        /// <summary>The table's copy of the variable.</summary>
        public SymbolConfigVariable(ISymbolConfigVariable baseVar) : this(baseVar.Name, baseVar.Type)
        {
            _baseVar = baseVar;
        }

        public string Name { get; }

        public string Type { get; }
    }
}
