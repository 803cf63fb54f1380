// Written for this build: the input assistant's own interface of the non-terminal symbols of its grammars (not shipped).
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>A symbol of a grammar that rules expand (the terminals match tokens).</summary>
    internal interface INonTerminal : ILexicalElement
    {
    }
}
