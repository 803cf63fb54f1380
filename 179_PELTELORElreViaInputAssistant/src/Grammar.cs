/*
 * Defines the value types the Earley predictor works on: named non-terminals, grammar rules
 * mapping a start symbol to an element sequence, and parse states that mark a position inside a
 * rule's sequence together with the index of the state set where the rule was begun. Parse states
 * are treated as immutable, and advancing one yields a copy. Value-based Equals and GetHashCode
 * let the state sets drop duplicates.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Equality and hashing use only the name, so two instances with the same name are equal; a
    /// null name makes GetHashCode throw.
    /// </summary>
    class NonTerminal : INonTerminal
    {
        private string _name;

        public NonTerminal(string name)
        {
            this._name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            NonTerminal nt = obj as NonTerminal;
            if (nt == null)
            {
                return false;
            }
            else
            {
                return nt._name == _name;
            }
        }

        public override int GetHashCode()
        {
            return _name.GetHashCode();
        }
    }



    class GrammarRule : IGrammarRule
    {
        private INonTerminal _start;
        private List<ILexicalElement> _productionSequence;

        public GrammarRule(INonTerminal start, List<ILexicalElement> productionSequence)
        {
            this._start = start;
            // The list is stored as passed, so later changes by the caller show through
            // ProductionSequence.
            this._productionSequence = productionSequence;
        }

        public GrammarRule(INonTerminal startElement, ILexicalElement el)
            : this(startElement, new List<ILexicalElement>() { el })
        {
        }

        /// <summary>
        /// Empty production: the start symbol derives nothing.
        /// </summary>
        public GrammarRule(INonTerminal startElement)
            : this(startElement, new List<ILexicalElement>())
        {
        }


        public List<ILexicalElement> ProductionSequence { get { return _productionSequence; } }


        public INonTerminal StartSymbol { get { return _start; } }


        public override string ToString()
        {
            // For example, start A with sequence b C renders as "A => b C".
            return String.Format("{0} => {1}", _start.Name, String.Join(" ",
                from e in ProductionSequence select e.ToString()));
        }

    }

    class ParseState
    {
        int _markerBefore;
        ILexicalElement[] _productionSequence;
        INonTerminal _start;
        int _from;

        public ParseState(IGrammarRule rule, int from)
        {
            this._markerBefore = 0;
            // Copied to an array so the state does not follow later changes to the rule's list.
            this._productionSequence = rule.ProductionSequence.ToArray();
            this._start = rule.StartSymbol;
            this._from = from;
        }

        public ParseState ShiftedCopy()
        {
            GrammarRule newRule = new GrammarRule(this.StartSymbol, _productionSequence.ToList());
            ParseState state = new ParseState(newRule, this.FromState);
            // Set after construction because the constructor always starts the marker at zero; the
            // original state is untouched, so its hash stays stable while it sits in a set.
            state._markerBefore = _markerBefore + 1;
            return state;
        }

        public IEnumerable<ILexicalElement> ElementsSeen { get { return _productionSequence.Take(_markerBefore); } }

        public IEnumerable<ILexicalElement> ElementsExpected { get { return _productionSequence.Skip(_markerBefore); } }

        public INonTerminal StartSymbol { get { return _start; } }

        public int FromState { get { return _from; } }

        public ILexicalElement Next
        {
            get
            {
                // Null means the marker is past the last element, which the parser treats as a
                // completed item.
                if (_markerBefore >= _productionSequence.Length)
                {
                    return null;
                }
                return _productionSequence[_markerBefore];
            }
        }

        public override int GetHashCode()
        {
            int hash = _markerBefore;
            hash ^= _from * 11;
            hash ^= _start.GetHashCode() * 17;
            hash *= 23;
            foreach (ILexicalElement e in _productionSequence)
            {
                hash ^= e.GetHashCode();
            }
            return hash;
        }


        public override bool Equals(object obj)
        {
            ParseState that = obj as ParseState;
            if (that == null)
            {
                return false;
            }

            // Start symbols are compared by reference here, not through NonTerminal.Equals.
            return that._from == this._from && that._markerBefore == this._markerBefore && that._start == this._start
                && that._productionSequence.SequenceEqual(this._productionSequence);
        }


        public override string ToString()
        {
            String seenStr = String.Join(" ", from e in ElementsSeen select e.ToString());
            String expStr = String.Join(" ", from e in ElementsExpected select e.ToString());
            // For example, seen A B and expected C from set 2 gives "A B*C (from 2)".
            return String.Format("{0}*{1} (from {2})", seenStr, expStr, FromState);
        }
    }
}
