using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// This class contains the context free grammar for the declaration part of IEC 61131-3.
    /// All non-terminals which have more than one rule, have to be defined using <see cref="NonTerminal"/>.
    /// They have to be allocated to a starting symbol using 
    /// <see cref="Sequence"/> or <see cref="Alternative"/>.
    /// </summary>
    internal class DeclarationPartGrammar : IGrammar
    {
        /// <summary>
        /// The start symbol is fetched by name here and its rule is added later by the "decl"
        /// sequence; both calls resolve to the same object through NonTerminal.
        /// </summary>
        private INonTerminal _start;
        /// <summary>
        /// Non-terminals are interned by name, so forward references such as NonTerminal("expr")
        /// and the later definition of "expr" share one object.
        /// </summary>
        private LDictionary<string, INonTerminal> _nonTerminals = new LDictionary<string, INonTerminal>();
        /// <summary>
        /// Terminals are interned per operator so each operator yields one ExpectedOperator
        /// instance across all rules.
        /// </summary>
        private LDictionary<Operator, ExpectedOperator> _operators = new LDictionary<Operator, ExpectedOperator>();
        /// <summary>
        /// Each non-terminal maps to all of its productions, and an Alternative adds one entry per
        /// branch to the same list.
        /// </summary>
        private LDictionary<INonTerminal, List<IGrammarRule>> _rules = new LDictionary<INonTerminal, List<IGrammarRule>>();

        internal DeclarationPartGrammar()
        {
            // Every call with the name "decl" returns this same object, which is why the rule
            // built further down becomes the start rule.
            _start = NonTerminal("decl");

            // The parentheses and the period are created directly rather than through Terminal, so
            // they are separate instances from any interned operator objects.
            ExpectedOperator FPAREN = new ExpectedOperator(Operator.ESym_Paren_O);
            ExpectedOperator RPAREN = new ExpectedOperator(Operator.ESym_Paren_C);
            ExpectedOperator COLON = Terminal(Operator.EOp_Colon);
            ExpectedOperator SEMICOLON = Terminal(Operator.EOp_Semicolon);
            ExpectedOperator COMMA = Terminal(Operator.EOp_Comma);
            ExpectedOperator END_VAR = Terminal(Operator.ETok_EndVar);
            ExpectedOperator EXTENDS = Terminal(Operator.ETok_Extends);
            ExpectedOperator SQUARELEFT = Terminal(Operator.EOp_Index_Start);
            ExpectedOperator SQUARERIGHT = Terminal(Operator.EOp_Index_End);
            ExpectedOperator ASSIGN = Terminal(Operator.EOp_Set);
            ExpectedOperator PERIOD = new ExpectedOperator(Operator.ESym_Attribute);

            ExpectedIdentifierType IDENTIFIER = new ExpectedIdentifierType();

            // The zero-or-more repetition lets a name carry any number of namespace prefixes, each
            // followed by a period, including none.
            INonTerminal TOP_LEVEL_NAMESPACE = ZeroOrN("zero-or-n-ns-dot", Sequence("ns-dot", new ExpectedNamespace(), PERIOD));

            // These four sequences each use their own name, so they define four distinct
            // non-terminals.
            INonTerminal QUALIFIED_VARIABLE = Sequence("qualified-variable", TOP_LEVEL_NAMESPACE, new ExpectedIdentifierType(new VariablesInputAssistantCategory()));
            INonTerminal QUALIFIED_PARAM = Sequence("qualified-param", TOP_LEVEL_NAMESPACE, new ExpectedIdentifierType(new VariablesInputAssistantCategory()));
            INonTerminal QUALIFIED_ST_CALL = Sequence("qualified-st-call", TOP_LEVEL_NAMESPACE, new ExpectedIdentifierType(new StructuredTypesInputAssistantCategory()));
            INonTerminal QUALIFIED_TYPE_NAME = Sequence("qualified-type-name", TOP_LEVEL_NAMESPACE, new ExpectedType());

            ExpectedIdentifierType MEMBERNAME = new ExpectedIdentifierType(new StructuredTypesInputAssistantCategory());
            ExpectedIdentifierType VARIABLENAME = new ExpectedIdentifierType(new VariablesInputAssistantCategory());
            ExpectedGenericOperator OPEXPR = new ExpectedGenericOperator();
            ExpectedLiteral LITERAL = new ExpectedLiteral();

            INonTerminal INFIX_OPERATOR = Alternative("infix-op", Terminal(Operator.EOp_EQ), Terminal(Operator.EOp_NE), Terminal(Operator.EOp_XOR), 
                Terminal(Operator.EOp_OR), Terminal(Operator.EOp_LE), Terminal(Operator.EOp_LT), Terminal(Operator.EOp_GE), Terminal(Operator.EOp_GT),
                Terminal(Operator.EOp_AND), Terminal(Operator.EOp_MOD), Terminal(Operator.EOp_Add), Terminal(Operator.EOp_Sub),
                Terminal(Operator.EOp_Mul), Terminal(Operator.EOp_Div), Terminal(Operator.EOp_Pow), Terminal(Operator.EOp_ADR));

            // visibility-qualifier ::= PUBLIC | INTERNAL | PROTECTED | PRIVATE
            INonTerminal VISIBILITY_QUALIFIER = Alternative("visibility-qualifier", Terminal(Operator.ETok_Public), Terminal(Operator.ETok_Internal), Terminal(Operator.ETok_Protected), Terminal(Operator.ETok_Private));

            // final ::= <epsilon> | FINAL
            INonTerminal FINAL_OPT = Optional("opt-final", Terminal(Operator.ETok_Final));
            // Both orders of FINAL and visibility are accepted below, and either part may be
            // empty.
            INonTerminal VISIBILITY_QUALIFIER_OPT = Optional("opt-visibility-qualifier", VISIBILITY_QUALIFIER);

            //decls                 = opt-final-visibility decl-type
            Sequence("decl", Alternative("opt-final-visibilty", Sequence("final-vis-seq", FINAL_OPT, VISIBILITY_QUALIFIER_OPT), 
                Sequence("vis-final-seq", VISIBILITY_QUALIFIER_OPT, FINAL_OPT)), NonTerminal("declarations"));

            // var-init-decl = { identifier opt-location ":" var-decl ";" }
            INonTerminal VAR_INIT_DECL = ZeroOrN("var-init-decl", Sequence("init-decl-semicolon", IDENTIFIER, NonTerminal("opt-location"), COLON, NonTerminal("var-decl"), SEMICOLON));

            // declarations = FUNCTION decl-header decl-type-colon... 
            //              | METHOD decl-header void-or-type ...
            //              | INTERFACE decl-header 
            //              | VAR_GLOBAL opt-init-decl ...
            //              | TYPE data-type-decl ...
            //              | FUNCTION_BLOCK decl-header
            //              | PROGRAM decl-header
            Alternative("declarations",
                                Sequence("func-decl", Terminal(Operator.ETok_Function), IDENTIFIER, COLON, QUALIFIED_TYPE_NAME, ZeroOrN("zero-or-n-io-var-decls-or-var-decls", Alternative("io-var-decls-or-func-var-decls", NonTerminal("io-var-decl"), NonTerminal("func-var-decl")))),
                                Sequence("meth-decl", Terminal(Operator.ETok_Method), IDENTIFIER, Optional("opt-colon-and-type", COLON, QUALIFIED_TYPE_NAME), ZeroOrN("zero-or-n-io-var-decls-or-var-decls", Alternative("io-var-decls-or-func-var-decls", NonTerminal("io-var-decl"), NonTerminal("func-var-decl")))),
                                Sequence("itf-decl", Terminal(Operator.ETok_Interface), IDENTIFIER, Optional("opt-extends-type", Sequence("extends-type", EXTENDS, QUALIFIED_TYPE_NAME))),
                                OneOrN("gvl-decl", Sequence("gvl-decl-seq", Terminal(Operator.ETok_Global), Optional("opt-const-retain-pers", Alternative("const-retain-pers", Terminal(Operator.ETok_Constant), Terminal(Operator.ETok_Retain), Terminal(Operator.ETok_Persistent))), VAR_INIT_DECL, END_VAR)),
                                Sequence("data-type-decl", Terminal(Operator.ETok_Type), IDENTIFIER, COLON,
                                                              Alternative("type-decl", Sequence("struct-type-decl", Terminal(Operator.ETok_StType), VAR_INIT_DECL, Terminal(Operator.ETok_EndStType)), 
                                                                                       Sequence("union-type-decl", Terminal(Operator.ETok_UnionType), VAR_INIT_DECL, Terminal(Operator.ETok_EndUnionType)), 
                                                                                       Sequence("enum-type-decl", FPAREN, ZeroOrN("zero-or-n-enum-assigns", 
                                                                                                                                        Sequence("enum-assign-comma", IDENTIFIER, NonTerminal("opt-assign"), COMMA)), 
                                                                                                                                        Sequence("enum-assign", IDENTIFIER, NonTerminal("opt-assign")), 
                                                                                                                                        RPAREN, SEMICOLON)), Terminal(Operator.ETok_EndType)),
                                Sequence("fb-decl", Terminal(Operator.EKey_FunctionBlock), IDENTIFIER, NonTerminal("opt-extends-type"), Optional("opt-implements", Terminal(Operator.ETok_Implements), OneOrN("one-or-n-implements", QUALIFIED_ST_CALL)), NonTerminal("zero-or-n-io-var-decls-or-var-decls")),
                                Sequence("program-decl", Terminal(Operator.EKey_Program), IDENTIFIER, NonTerminal("zero-or-n-io-var-decls-or-var-decls")));

            // The "expr" name is referenced here before its rule is defined; lookup by name
            // connects the two once the rule exists.
            INonTerminal VAR_ASSIGN_OPT = Optional("opt-assign", Sequence("assignment-expr", ASSIGN, NonTerminal("expr")));
            // The result is discarded because var-init-decl already refers to "opt-location" by
            // name.
            Optional("opt-location", Sequence("location", Terminal(Operator.EOp_AT), new ExpectedDirectVar() ));

            // Both bounds are full expressions, so a range such as 0..N-1 is accepted.
            INonTerminal SUBRANGE = Sequence("subrange", NonTerminal("expr"), Terminal(Operator.EOp_Long_Dot), NonTerminal("expr") );

           // simple-var-decl        : qualified_type_name opt_var_assign
           // array_var_decl         : ARRAY "[" subrange {"," subrange} "]" OF qualified_type_name opt-array-assign
           // pointer_var_decl       : "REFERENCE TO" qualified_type_name opt_var_assign
           // struct_var_decl        : qualified_type_name opt_struct_init
            Alternative("var-decl", NonTerminal("simple-var-decl"), NonTerminal("string-var-decl"), NonTerminal("array-var-decl"), NonTerminal("pointer-var-decl"), NonTerminal("struct-var-decl"));

            // array-init 
            INonTerminal ARRAY_INIT = Alternative("array-init", NonTerminal("expr"), Sequence("array-init-n-times", LITERAL, FPAREN, NonTerminal("expr"), RPAREN));
            // member-init : Identifier ":=" expr
            INonTerminal STRUCT_MEMBER_INIT = Sequence("struct-member-init", MEMBERNAME, ASSIGN, NonTerminal("expr"));
            // struct-init        : ":=" "(" member-init{","member-init} ")"
            INonTerminal STRUCT_INIT = Sequence("struct-init", ASSIGN, FPAREN, STRUCT_MEMBER_INIT, ZeroOrN("more-struct-member-inits", Sequence("comma-struct-member-init", COMMA, STRUCT_MEMBER_INIT)), RPAREN);

            // simple-var-decl        : qualified_type_name opt_var_assign
            Sequence("simple-var-decl", QUALIFIED_TYPE_NAME, VAR_ASSIGN_OPT);
            
            // array var decl         : ARRAY "[" subrange { "," subrange } "]" OF qualified_type_name opt-array-assign
            Sequence("array-var-decl", Terminal(Operator.ETok_Array), SQUARELEFT, SUBRANGE, ZeroOrN("more-subranges", Sequence("comma-subrange", COMMA, SUBRANGE)), SQUARERIGHT, Terminal(Operator.ETok_Of), QUALIFIED_TYPE_NAME, 
                Optional("opt-array-assign", Sequence("array-assign", ASSIGN, SQUARELEFT, ARRAY_INIT, ZeroOrN("more-array-inits", Sequence("comma-array-init", COMMA, ARRAY_INIT)), SQUARERIGHT)));

            // pointer var decl       : REFERENCE TO qualified_type_name opt_var_assign
            Sequence("pointer-var-decl", Terminal(Operator.ETok_Reference), Terminal(Operator.ETok_To), QUALIFIED_TYPE_NAME, VAR_ASSIGN_OPT);
            
            // struct_var_decl        : qualified_type_name opt_struct_init
            Sequence("struct-var-decl", QUALIFIED_TYPE_NAME, Optional("opt-struct-init", STRUCT_INIT));

            // string_var_decl        : STRING   ("(" expr ")" | "[" expr "]") [":=" expr]
            Sequence("string-var-decl", Alternative("string-type", Terminal(Operator.ETok_String), Terminal(Operator.ETok_String_Int), Terminal(Operator.ETok_String_Utf8)), 
                Alternative("string-size-def", Sequence("paren-size-def", FPAREN, NonTerminal("expr"), RPAREN), Sequence("bracket-size-def", SQUARELEFT, NonTerminal("expr"), SQUARERIGHT)), VAR_ASSIGN_OPT);

            // Rules named only by string in the declarations alternative, such as "io-var-decl",
            // must be defined somewhere in this constructor or CheckGrammar reports them.
            Alternative("io-var-decl", NonTerminal("input-decl"), NonTerminal("output-decl"), NonTerminal("in-out-decl"));

            // Only VAR_INPUT and VAR_OUTPUT accept RETAIN; VAR_IN_OUT does not.
            INonTerminal RETAIN = Optional("opt-retain", Terminal(Operator.ETok_Retain));
            // input-decl             : VAR_INPUT [RETAIN] var-init-decl END_VAR
            Sequence("input-decl", Terminal(Operator.ETok_Input), RETAIN, VAR_INIT_DECL, END_VAR);
            // output-decl            : VAR_OUTPUT [RETAIN] var-init-decl END_VAR
            Sequence("output-decl", Terminal(Operator.ETok_Output), RETAIN, VAR_INIT_DECL, END_VAR);
            // in-out-decl            : VAR_IN_OUT var-init-decl END_VAR
            Sequence("in-out-decl", Terminal(Operator.ETok_Input_Output), VAR_INIT_DECL, END_VAR);

            // The CONSTANT qualifier here belongs only to VAR_TEMP blocks.
            INonTerminal VAR_CONSTANT = Optional("opt-constant", Terminal(Operator.ETok_Constant));
            // func-var-decl          : VAR_TEMP [CONSTANT] var-init-decl END_VAR
            Sequence("func-var-decl", Terminal(Operator.ETok_Temp), VAR_CONSTANT, VAR_INIT_DECL, END_VAR);

            // At most one prefix of minus or NOT is allowed, so a doubled prefix such as "--x"
            // needs parentheses.
            INonTerminal UNARY_EXPR =
                Sequence("unary-expr",
                    Optional("opt-unary-modifier", Alternative("unary-modifier", Terminal(Operator.EOp_Sub), Terminal(Operator.EOp_NOT))),
                    Alternative("primary-expr", QUALIFIED_VARIABLE, LITERAL, NonTerminal("enum-value"), VARIABLENAME, Sequence("parenthesized-expr", FPAREN, NonTerminal("expr"), RPAREN), NonTerminal("call-expr"), NonTerminal("op-expr"))
                                    );

            // Infix operators are chained as a flat list with no precedence; a + b * c is read as
            // three unary expressions joined by two operators.
            INonTerminal EXPR = Sequence("expr", UNARY_EXPR, ZeroOrN("more-expr", Sequence("infix-op-unary-exp", INFIX_OPERATOR, UNARY_EXPR)));
            // The name "enum-value" is used by primary-expr before this rule exists, so this
            // definition is required for the grammar to be complete.
            Sequence("enum-value", VARIABLENAME);

            // The argument list is optional, so an operator with empty parentheses is accepted.
            Sequence("op-expr", OPEXPR, FPAREN, Optional("opt-op-expr-list", Sequence("expr-list", EXPR, ZeroOrN("more-op-expr", Sequence("comma-op-expr", COMMA, EXPR)))), RPAREN);
            // Each argument may start with a name followed by ":=", and arguments are
            // separated by commas in this rule.
            INonTerminal IN_ASSIGN = Sequence("in-assign", Optional("opt-in-assign", Sequence("param-assign", QUALIFIED_PARAM, Terminal(Operator.EOp_Set))), EXPR);
            Sequence("call-expr", QUALIFIED_TYPE_NAME, FPAREN, Optional("opt-params", Sequence("params", IN_ASSIGN, ZeroOrN("zero-or-n-params", Sequence("comma-in-assign", COMMA, IN_ASSIGN)))), RPAREN);

            // This must run last, after every rule referenced by name has been added, or it
            // reports false gaps.
            CheckGrammar();
        }

        public IEnumerable<IGrammarRule> Rules
        {
            // Flattens the per-symbol lists into one sequence, following dictionary order and then
            // insertion order within each list.
            get { return _rules.Values.SelectMany(rules => rules, (rules, rule) => rule); }
        }

        public INonTerminal StartSymbol
        {
            get { return _start; }
        }

        public IEnumerable<IGrammarRule> GetRulesForSymbol(INonTerminal StartSymbol)
        {
            // This throws on the underlying dictionary lookup if the symbol has no rules.
            return _rules[StartSymbol];
        }

        /// <summary>
        /// Adds a <see cref="IGrammarRule"/> to the list of rules of the corresponding start symbol.
        /// </summary>
        /// <param name="rule">The rule to add</param>
        private void AddRule(IGrammarRule rule)
        {
            // Keeps every production for a symbol in the order it was added.
            if (_rules.ContainsKey(rule.StartSymbol))
                _rules[rule.StartSymbol].Add(rule);
            else
                _rules[rule.StartSymbol] = new List<IGrammarRule>() {rule};
        }

        /// <summary>
        /// Gets or creates an <see cref="INonTerminal"/>.
        /// </summary>
        /// <param name="nt">Name of the non-terminal</param>
        /// <returns>the <see cref="INonTerminal"/></returns>
        private INonTerminal NonTerminal(string nt)
        {
            INonTerminal nonTerminal;
            // Returning the cached instance is what lets rules refer to a symbol before it is
            // defined.
            if (_nonTerminals.ContainsKey(nt))
                nonTerminal = _nonTerminals[nt];
            else
            {
                nonTerminal = new NonTerminal(nt);
                _nonTerminals[nt] = nonTerminal;
            }
            return nonTerminal;
        }

        private ExpectedOperator Terminal(Operator op)
        {
            ExpectedOperator expectedOperator;
            if (_operators.ContainsKey(op))
                expectedOperator = _operators[op];
            else
            {
                expectedOperator = new ExpectedOperator(op);
                _operators[op] = expectedOperator;
            }
            return expectedOperator;
        }

        /// <summary>
        /// Creates a new <see cref="GrammarRule"/> for a <see cref="NonTerminal"/> _start.
        /// </summary>
        /// <param name="start">The non-terminal starting the production sequence to add.</param>
        /// <param name="productionSequence">A sequence of <see cref="ILexicalElement"/>.</param>
        /// <returns>The start symbol; the non-terminal which is extended by the production sequence.</returns>
        private INonTerminal Sequence(string start, params ILexicalElement[] productionSequence)
        {
            INonTerminal startSymbol = NonTerminal(start);
            IGrammarRule rule = new GrammarRule(startSymbol, productionSequence.ToList());
            AddRule(rule);

            return startSymbol;
        }

        /// <summary>
        /// Creates a <see cref="GrammarRule"/> for each element of alternatives.
        /// </summary>
        /// <param name="start">The non-terminal starting the production sequence to add.</param>
        /// <param name="alternatives">A sequence of alternative <see cref="ILexicalElement"/>s.</param>
        /// <returns>The start symbol; the non-terminal which is extended by the alternatives.</returns>
        private INonTerminal Alternative(string start, params ILexicalElement[] alternatives)
        {
            INonTerminal startSymbol = NonTerminal(start);
            foreach (ILexicalElement element in alternatives)
                Sequence(start, element);
            return startSymbol;
        }

        /// <summary>
        /// Creates an empty <see cref="GrammarRule"/>.
        /// </summary>
        /// <param name="start">The start <see cref="NonTerminal"/> to which the empty rule should be added.</param>
        /// <returns>The start symbol; the non-terminal which is extended by the empty rule.</returns>
        private INonTerminal Epsilon(string start)
        {
            INonTerminal startSymbol = NonTerminal(start);
            // A rule with no production sequence stands for the empty word.
            GrammarRule rule = new GrammarRule(startSymbol);
            AddRule(rule);
            return startSymbol;
        }

        private INonTerminal Optional(string start, params ILexicalElement[] productionSequence)
        {
            INonTerminal startSymbol = NonTerminal(start);
            // The empty rule is added first, so the empty alternative comes before the content
            // rule in this symbol's list.
            Epsilon(start);
            Sequence(start, productionSequence);
            return startSymbol;
        }

        private INonTerminal ZeroOrN(string start, ILexicalElement el)
        {
            INonTerminal startSymbol = NonTerminal(start);
            // This produces start ::= ε | start el, a left-recursive rule; the symbol appears
            // first in its own production.
            Optional(start, startSymbol, el);
            return startSymbol;
        }

        private INonTerminal OneOrN(string start, ILexicalElement el)
        {
            INonTerminal startSymbol = NonTerminal(start);
            // This reuses the same name, so start gets ε | start el | el start; because of the ε
            // rule, zero items also match.
            INonTerminal Nm = ZeroOrN(start, el);
            Sequence(start, el, Nm);
            return startSymbol;
        }

        /// <summary>
        /// This methods checks if the grammar is complete, that means if all rules are defined.
        /// </summary>
        private void CheckGrammar()
        {
            var startSymbols = _rules.Keys;
            // The identity Select has no effect and only turns the values into a sequence.
            var grammarSymbols = _nonTerminals.Values.Select(nt => nt);

            // Except compares the INonTerminal instances, which is correct only because
            // NonTerminal interns them by name.
            var missingSymbols = startSymbols.Except(grammarSymbols); // start symbols which are not registered as non-terminals
            var unusedSymbols = grammarSymbols.Except(startSymbols); // non-terminals without a grammar rule

            // Debug.Assert only runs in debug builds, so a grammar with gaps builds silently in
            // release.
            System.Diagnostics.Debug.Assert(missingSymbols.Count() == 0 && unusedSymbols.Count() == 0, string.Format(
                    "The given grammar is incomplete. The following starting symbols are unused:\n{0}\nThe following non-terminals are not handled by a grammar rule:\n{1}", 
                    string.Join("\n", missingSymbols.Select(s => s.ToString())),
                    string.Join("\n", unusedSymbols.Select(s => s.ToString()))));
        }
    }
}
