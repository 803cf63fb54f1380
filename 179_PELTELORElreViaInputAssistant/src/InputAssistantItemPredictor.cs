/*
 * Predicts which input assistant providers fit at the end of a text by running Earley predict,
 * scan and complete steps over the text's tokens. GetExpectedItemProviders scans the text and
 * compares the tokens with those of the previous call to find the first changed one. It then has
 * InitTable reset the state sets from that point and BuildParseTable rebuild them, and reads the
 * providers from the last set. The state table, previous token stream and previous scanner persist
 * between calls, so a later call can reuse the sets before the change. InitTable must run before
 * BuildParseTable, which fills the sets it prepares.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// This gathers the possible syntactic successors to the current cursor position and
    /// returns the ones determining the contents of the Input Assistant to show.
    /// 
    /// To determine the syntactic successors, this uses the Grammer implementation
    /// IGrammar, which defines a context free grammar of an extended EBNF language.
    /// 
    /// The implementation is based on the Earley item construction algorithm.
    /// </summary>
    class InputAssistantItemPredictor : IInputAssistantItemPredictor
    {
        // The Earley parse state table (EBNF item sets)
        private LDictionary<int, HashSet<ParseState>> _table = null;

        // The grammar to use (ST or DeclarationPart)
        private IGrammar _grammar;

        // scanner to be used in next parse operation
        private IScanner _previousScanner;
        // token stream for last parse 
        private List<IToken> _previousTokenStream;


        public InputAssistantItemPredictor(IGrammar grammar)
        {
            _grammar = grammar;
        }

        /// <summary>
        /// Collects every token up to and including the first EndOfStream token, so the list is
        /// never empty and ends with that token.
        /// </summary>
        private static List<IToken> ReadTokenStream(string text, IScanner scanner)
        {
            TokenType tokenType;
            List<IToken> tokens = new List<IToken>();
            do
            {
                IToken token;
                tokenType = scanner.GetNext(out token);
                tokens.Add(token);
            }
            while (tokenType != TokenType.EndOfStream);
            return tokens;
        }

        private void InitTable(int start, int tableSize)
        {
            // Incremental path: sets before start are kept, sets start to tableSize-1 become fresh
            // empty sets, and sets beyond tableSize left from a longer earlier stream are emptied.
            // A null table or a start of 0 falls through to a full rebuild.
            if (this._table != null && start != 0)
            {
                // We have an incremental table update
                for (int i = start; i < tableSize; i++)
                {
                    _table[i] = new HashSet<ParseState>();
                }
                for (int i = tableSize; i < _table.Count; i++)
                {
                    // clear unused entries
                    _table[i].Clear();
                }
                return;
            }
            _table = new LDictionary<int, HashSet<ParseState>>();
            
            // Init the table with kernel items ([StartSymbol -> * ...])
            IEnumerable<IGrammarRule> initalRules = _grammar.GetRulesForSymbol(_grammar.StartSymbol);
            // Set i holds the items waiting before token i; only set 0 gets kernel items, and the
            // rest start empty until BuildParseTable fills them.
            _table[0] = new HashSet<ParseState>();
            foreach (IGrammarRule rule in initalRules)
            {
                ParseState state = new ParseState(rule, 0);
                _table[0].Add(state);
            }
            for (int i = 1; i < tableSize; i++)
            {
                _table[i] = new HashSet<ParseState>();
            }
        }

        private string DumpTable()
        {
            LStringBuilder builder = new LStringBuilder();
            foreach (int key in _table.Keys)
            {
                builder.AppendLine("==============");
                builder.AppendFormat("Entry: {0}", key);
                builder.AppendLine();
                builder.AppendLine("==============");
                foreach (ParseState state in _table[key])
                {
                    builder.AppendLine(state.ToString());
                }
                builder.AppendLine();
            }
            return builder.ToString();
        }

        private string DumpGrammar()
        {
            string TOP = "";
            IEnumerable<IGrammarRule> rules = _grammar.Rules;
            // Put start symbol first
            rules = rules.OrderBy((IGrammarRule rule) =>
               rule.StartSymbol == _grammar.StartSymbol ? TOP : rule.StartSymbol.ToString());
            LStringBuilder builder = new LStringBuilder("Grammar:");
            builder.AppendLine();
            // Highlight when output symbol has changed
            string lastSymbol = "";
            foreach (IGrammarRule rule in rules)
            {
                string thisSymbol = rule.StartSymbol.ToString();
                string seq = String.Join(" ",
                    from p in rule.ProductionSequence select p is ITerminal ? p.ToString().ToUpper() : p.ToString()); // highlight terminals
                if (thisSymbol == lastSymbol)
                {
                    builder.AppendFormat("{0} || {1}", new string(' ', thisSymbol.Length), seq);
                }
                else
                {
                    builder.AppendFormat("{0} => {1}", thisSymbol, seq);
                }
                builder.AppendLine();
                lastSymbol = thisSymbol;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Processes the state sets from startIndex to the last token index. Each set is walked
        /// through a list that grows as predicted and completed items are added, so those items are
        /// handled in the same pass; scanned items go to the next set.
        /// </summary>
        internal void BuildParseTable(List<IToken> tokenStream, int startIndex, IScanner scanner)
        {
            // the Earley item construction algorithm
            for (int stateIndex = startIndex; stateIndex < tokenStream.Count; stateIndex++)
            {
                // g_alpha aka. "\downarrow alpha"
                IToken thisToken = tokenStream[stateIndex];
                // Null for the last token, which lets every predicted item past the filter below.
                IToken nextToken = (stateIndex + 1 < tokenStream.Count) ? tokenStream[stateIndex + 1] : null;
                List<ParseState> completedStates = new List<ParseState>();
                List<ParseState> statesAtPosition = _table[stateIndex].ToList();
                for (int index = 0; index < statesAtPosition.Count; index++)
                {
                    ParseState state = statesAtPosition[index];

                    INonTerminal startSymbol = state.StartSymbol;   // X
                    ILexicalElement next = state.Next;  // alpha                                      
                    if (next is INonTerminal)
                    {
                        IEnumerable<IGrammarRule> rules = _grammar.GetRulesForSymbol(next as INonTerminal);
                        foreach (IGrammarRule rule in rules)
                        {
                            ParseState addedState = new ParseState(rule, stateIndex);
                            // The new item starts in the current set; the Contains check adds each
                            // rule at most once per set, which also ends repeated prediction of
                            // recursive rules.
                            if (!_table[stateIndex].Contains(addedState))
                            {
                                // The item is kept if there is no next token, if the next token
                                // object is not an ITerminal, or if the rule's first element
                                // matches it.
                                if (nextToken == null || !(nextToken is ITerminal) ||
                                    ((ITerminal)addedState.Next).Matches(nextToken, scanner))
                                {
                                    _table[stateIndex].Add(addedState);
                                    statesAtPosition.Add(addedState);
                                }
                            }
                        }
                    }
                    else if (next is ITerminal)
                    {
                        // scan a terminal
                        bool match = ((ITerminal)next).Matches(thisToken, scanner);
                        if (match)
                        {
                            // A matching terminal advances the item into the following set, where
                            // it waits for the next token.
                            HashSet<ParseState> nextTable = _table[stateIndex + 1];
                            ParseState newState = state.ShiftedCopy();
                            nextTable.Add(newState);
                        }
                    }
                    else if (next == null)
                    {
                        // complete state
                        List<ParseState> relevantStates;
                        // special treatment for states from the current parse state set
                        if (state.FromState == stateIndex)
                            relevantStates = statesAtPosition;
                        else relevantStates = _table[state.FromState].ToList();
                        // Parents are the items in the origin set whose next element is this
                        // item's start symbol, compared by reference; each yields a copy advanced
                        // past it. When the origin is the current set, the growing list
                        // statesAtPosition is read instead of a snapshot.
                        List<ParseState> addedStates = new List<ParseState>();
                        for (int relevantStateIndex = 0; relevantStateIndex < relevantStates.Count; relevantStateIndex++)
                        {
                            ParseState relevantState = relevantStates[relevantStateIndex];
                            if (relevantState.Next == startSymbol)
                            {
                                ParseState newState = relevantState.ShiftedCopy();
                                addedStates.Add(newState);
                                // mark old one for delete
                                completedStates.Add(state);
                            }
                        }
                        for (int addedStateCount = 0; addedStateCount < addedStates.Count; addedStateCount++)
                        {
                            ParseState addedState = addedStates[addedStateCount];
                            // Items already in the set are skipped, so the walk over
                            // statesAtPosition ends.
                            if(!_table[stateIndex].Contains(addedState))
                            {
                                _table[stateIndex].Add(addedState);
                                statesAtPosition.Add(addedState);
                            }
                        }
                    }
                }
                // remove completed states
                foreach (ParseState state in completedStates)
                {
                    // Completed items that advanced a parent leave the set once the pass is over,
                    // so they do not appear in the last set.
                    _table[stateIndex].Remove(state);
                }
            }
        }

        /// <summary>
        /// Tokens count as equal when their types match and, for operators, the scanners report the
        /// same operator. Identifiers or numbers with different text still compare equal, because
        /// for them only types are compared.
        /// </summary>
        private static bool TokensEqual(IScanner newScanner, IToken newToken, IScanner oldScanner, IToken oldToken)
        {
            if (newToken.Type != oldToken.Type)
                return false;
            else if (newToken.Type == TokenType.Operator)
                return newScanner.GetOperator(newToken) == oldScanner.GetOperator(oldToken);
            else return true;
        }

        public IEnumerable<IInputAssistantItemProvider> GetExpectedItemProviders(string text, out bool parseError)
        {
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(text, false, false, false, false);            
            List<IToken> newTokenStream = ReadTokenStream(text, scanner);
            int tokenStreamStart = 0;
            int parseTableIndexStart = 0;
            // Determine the possibly changed part of the token stream
            if (_previousTokenStream != null && _previousTokenStream.Count >= 2)
            {
                // Both streams end with their single EndOfStream token, so when the counts differ
                // the loop meets a type mismatch no later than the shorter stream's last index and
                // breaks before indexing past it.
                int length = Math.Max(_previousTokenStream.Count, newTokenStream.Count);
                parseTableIndexStart = length - 1; // first token index to parse if newTokenStream.Count != _previousTokenStream.Count
                tokenStreamStart = length;
                for (int i = 0; i < length; i++)
                {
                    if (!TokensEqual(scanner, newTokenStream[i],_previousScanner,  _previousTokenStream[i]))
                    {
                        // For example, five old and five new tokens that first differ at index 3
                        // give parseTableIndexStart 3 and tokenStreamStart 4: set 3 is kept and
                        // reprocessed against the new token 3, and set 4 is reset. With no
                        // difference, only the last set is reprocessed.
                        parseTableIndexStart = i;
                        tokenStreamStart = i+1;
                        break;
                    }
                }
            }

            InitTable(tokenStreamStart, newTokenStream.Count);

            BuildParseTable(newTokenStream,parseTableIndexStart, scanner);

            // For the last state set, extract the items that have their 
            // markers before a non-terminal that provides an item.
            // Unless the whole text is erroneous, this (usually) means that
            // we're inside a gap of our parse tree.
            List<ParseState> lastState = _table[newTokenStream.Count-1].ToList();
            // The last set belongs to the EndOfStream token; an empty set is reported as a parse
            // error.
            parseError = lastState.Count == 0;
            // The query runs lazily but over the copied list, so later calls that change the table
            // do not alter it. A provider appears once for each item that expects it.
            IEnumerable<IInputAssistantItemProvider> expectedItems = from state
                                                                     in lastState
                                                                     where state.Next is IInputAssistantItemProvider
                                                                     select state.Next as IInputAssistantItemProvider;
            // cache token steam and scanner for next parse operation
            _previousTokenStream = newTokenStream;
            // The old scanner is kept because TokensEqual asks it for the operators of the old
            // tokens on the next call.
            _previousScanner = scanner;
            return expectedItems;
        }

    }
}
