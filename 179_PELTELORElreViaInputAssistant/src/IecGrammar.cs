/*
 * Declares the contracts of a context-free grammar: a grammar holds rules, and each rule expands
 * one non-terminal start symbol into an ordered production sequence of lexical elements.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CompilerCommon.Common;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    internal interface IGrammar
    {
        IEnumerable<IGrammarRule> Rules { get; }

        IEnumerable<IGrammarRule> GetRulesForSymbol(INonTerminal StartSymbol);

        INonTerminal StartSymbol { get; }
    }

    internal interface IGrammarRule
    {
        INonTerminal StartSymbol { get; }

        List<ILexicalElement> ProductionSequence { get; }
    }

    internal interface ILexicalElement
    {
        string Name { get; }
    }

    internal interface ITerminal : ILexicalElement
    {
        /// <summary>
        /// Terminals are the leaves of a production sequence; this test ties a grammar position to
        /// a scanned token.
        /// </summary>
        bool Matches(IToken token, IScanner scanner);
    }
}
