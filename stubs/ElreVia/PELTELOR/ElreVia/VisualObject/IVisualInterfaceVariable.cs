// Stand-in of the host (IDE core) type IVisualInterfaceVariable: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A variable of a visualization's interface.</summary>
    public interface IVisualInterfaceVariable
    {
        /// <summary>The name in upper case.</summary>
        string Name { get; }

        /// <summary>The type as declared.</summary>
        string Type { get; }

        /// <summary>The kind of its section: <see cref="Operator.VAR"/>, <see cref="Operator.Input"/> or <see cref="Operator.InputOutput"/>.</summary>
        Operator VariableType { get; }
    }
}
