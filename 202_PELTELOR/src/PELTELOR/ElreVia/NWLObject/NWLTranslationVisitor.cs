/*
 * Collects the strings of an NWL implementation that are candidates for translation. Each string
 * is paired with the number of the network it belongs to. Every DoAction override funnels into
 * CheckItem. The box and IL-statement overrides also visit their instance or operand, so operand
 * text inside them is collected. Which strings are kept depends on the LocalizationContent flags
 * taken from the event arguments: Comments, Identifiers and StringLiterals.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// This class is use accumulate text of NWLItem for one POU.
    /// It's output may be use Standard search or localization translation POU's text.
    /// </summary>
    class NWLTranslationVisitor : AbstractNWLItemVisitor
    {
        #region --- FIELDS ---

        readonly LocalizationContent _content;
        /// <summary>
        /// Entries are kept in visit order. Duplicate strings are not merged, so the same
        /// identifier can appear once per use.
        /// </summary>
        LList<Tuple<string, int>> _result = new LList<Tuple<string, int>>();
        /// <summary>
        /// Starts at 0, so items seen before the first network get 0 and the first network gets 1.
        /// </summary>
        int _nCurrentNetwork;

        internal IEnumerable<Tuple<string, int>> Result
        {
            get
            {
                return _result;
            }
        }
        #endregion

        public NWLTranslationVisitor(LocalizationEventArgs args)
        {
            _content = args.Content;
        }

        #region --- METHODS ---

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            CheckItem(ibta);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            CheckItem(ibtb);
            // The box's instance operand is visited explicitly so that its expression and comment
            // are collected too.
            DoAction(ibtb.Instance);
        }

        protected override void DoAction(IBoxTreeDemux ibtdm)
        {
            CheckItem(ibtdm);
        }

        protected override void DoAction(IBoxTreeMux ibtm)
        {
            CheckItem(ibtm);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            CheckItem(ibto);
        }

        protected override void DoAction(IBoxTreeParallel ibtp)
        {
            CheckItem(ibtp);
        }

        protected override void DoAction(IBoxTreeTerminator ibtt)
        {
            CheckItem(ibtt);
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            CheckItem(iILStatement);
            // The statement's operand is visited explicitly so that its expression is scanned.
            DoAction(iILStatement.Operand);
        }

        protected override void DoAction(INetwork inw)
        {
            // Incremented before CheckItem, so the network's own title, comment and label carry
            // its new number, as do all items after it.
            _nCurrentNetwork++;
            CheckItem(inw);
        }

        protected override void DoAction(IOperand iop)
        {
            CheckItem(iop);
        }

        Tuple<string, int> CreateTuple(string stText)
        {
            return new Tuple<string, int>(stText, _nCurrentNetwork);
        }
        
        /// <summary>
        /// The type tests are independent ifs, so an item implementing several of these interfaces
        /// contributes text for each of them.
        /// </summary>
        void CheckItem(INWLItem item)
        {
            INetwork inw = item as INetwork;
            
            if( inw != null )
            {
                // Add the network title
                if( _content.HasFlag(LocalizationContent.Comments) )
                {
                    // The comment is added before the title, and each only when it is non-empty.
                    if( !string.IsNullOrEmpty(inw.Comment) )
                    {
                        _result.Add(CreateTuple(inw.Comment));
                    }

                    if( !string.IsNullOrEmpty(inw.Title) )
                    {
                        _result.Add(CreateTuple(inw.Title));
                    }
                }

                // Add the network label
                if( _content.HasFlag(LocalizationContent.Identifiers) && !string.IsNullOrEmpty(inw.Label) )
                {
                    _result.Add(CreateTuple(inw.Label));
                }
            }

            IOperand operand = item as IOperand;
            if( operand != null )
            {
                if( _content.HasFlag(LocalizationContent.Comments) && !string.IsNullOrEmpty(operand.Comment) )
                {
                    _result.Add(CreateTuple(operand.Comment));
                }

                // The expression is tokenized, and only identifiers and literal tokens are kept,
                // each under its own flag. An expression with one identifier and one string
                // literal gives two entries when both flags are set, and only the identifier when
                // just Identifiers is set.
                if( !string.IsNullOrEmpty(operand.OperandExpr) )
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(operand.OperandExpr, false, false, false, false);
                    IToken token = null;
                    // The loop ends at Eof. Tokens of other types, such as operators, fall through
                    // the switch and are ignored.
                    while( scanner.GetNext(out token) != TokenType.Eof )
                    {
                        switch( token.Type )
                        {
                            case TokenType.Identifier:
                                if( _content.HasFlag(LocalizationContent.Identifiers) )
                                    _result.Add(CreateTuple(scanner.GetTokenText(token)));
                                break;
                            case TokenType.Literal:
                            case TokenType.StringLiteral:
                            case TokenType.WideStringLiteral:
                                if( _content.HasFlag(LocalizationContent.StringLiterals) )
                                    _result.Add(CreateTuple(scanner.GetTokenText(token)));
                                break;
                        }
                    }
                }
            }

            IBoxTreeBox boxTreeBox = item as IBoxTreeBox;
            if( boxTreeBox != null )
            {
                if( _content.HasFlag(LocalizationContent.Identifiers) )
                {
                    // The box type is skipped when it is empty or when Common.OperatorLikeCall2
                    // reports the box. Input and output parameter names are added without an
                    // emptiness check.
                    if( !string.IsNullOrEmpty(boxTreeBox.BoxType) && !Common.OperatorLikeCall2(boxTreeBox) )
                        _result.Add(CreateTuple(boxTreeBox.BoxType));

                    foreach( string parameterName in boxTreeBox.InputParams.Names )
                    {
                        _result.Add(CreateTuple(parameterName));
                    }

                    foreach( string parameterName in boxTreeBox.OutputParams.Names )
                    {
                        _result.Add(CreateTuple(parameterName));
                    }
                }
            }

            IILStatement statement = item as IILStatement;
            if( statement != null )
            {
                // The IL operator is treated as an identifier and is added only when it is
                // non-empty.
                if( _content.HasFlag(LocalizationContent.Identifiers) && !string.IsNullOrEmpty(statement.Operator) )
                {
                    _result.Add(CreateTuple(statement.Operator));
                }
            }
        }

        #endregion //--- METHODS ---

    }
}
