// Stand-in of the host (IDE core): the host's IVariable.SourcePosition and IVariable.Attributes, as extension members (the stand-in's IVariable has implementers without them).
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where a variable is declared and its attributes: those of an IVariable2, else none.</summary>
    public static class VariableDeclarationInfo
    {
        extension(IVariable variable)
        {
            /// <summary>The position of the variable's name in its declaration (null when the variable does not tell it).</summary>
            public ISourcePosition SourcePosition
            {
                get { return (variable as IVariable2)?.SourcePosition; }
            }

            /// <summary>The names of the variable's attributes (none when the variable does not tell them).</summary>
            public string[] Attributes
            {
                get { return (variable as IVariable2)?.Attributes ?? new string[0]; }
            }
        }
    }
}
