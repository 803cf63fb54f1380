using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

    #region Helper classes
    /// <summary>
    /// Identifier, object, position and offset are fixed at construction. Only Nodes can be
    /// replaced afterwards.
    /// </summary>
    internal class SymbolsSearchArguments
    {
        public SymbolsSearchArguments(string stIdentifier, Guid objectGuid, long posId, int nTokenPosOffset, IList<LanguageModelUtilities.ICrossReferenceNode> crNodes)
        {
            Identifier = stIdentifier;
            ObjectGuid = objectGuid;
            PositionId = posId;
            TokenPositionOffset = nTokenPosOffset;
            Nodes = crNodes;
        }
        public string Identifier { get; }
        public Guid ObjectGuid { get; }
        public long PositionId { get; }
        public int TokenPositionOffset { get; }
        public IList<LanguageModelUtilities.ICrossReferenceNode> Nodes { get; set; }
    }

    /// <summary>
    /// Keeps the combined position value and splits it on each read, so Position and PositionOffset
    /// always agree with PositionCombination.
    /// </summary>
    internal class MySourcePosition : LanguageModel.ISourcePosition
    {
        int _nProjectHandle;
        Guid _objectGuid;
        long _nPosition;
        short _nLength;
        public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _nPosition = nPosition;
            _nLength = nLength;
        }
        /// <summary>
        /// Length is kept apart from the combined value and is returned as given;
        /// DetermineAffectedLines passes 0.
        /// </summary>
        public short Length
        {
            get { return _nLength; }
        }
        public long Position
        {
            get
            {
                long lPos; short nOffset;
                PositionHelper.SplitPosition(_nPosition, out lPos, out nOffset);
                return lPos;
            }
        }
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        public short PositionOffset
        {
            get
            {
                long lPos; short nOffset;
                PositionHelper.SplitPosition(_nPosition, out lPos, out nOffset);
                return nOffset;
            }
        }
        public long PositionCombination
        {
            get { return _nPosition; }
        }
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
    }

    /// <summary>
    /// Qualify stores the control and the line in fields, and the private Determine* helpers read
    /// those fields, so the helpers only work while Qualify is running.
    /// </summary>
    internal sealed class AutoDeclareGvlQualifierHelper
    {
        #region Internally used classes

        [System.Diagnostics.DebuggerDisplay("SimpleTokenDescription: Id = {Id}, TokenText = {TokenText}")]
        class SimpleTokenDescription
        {
            int _iId;
            string _stTokenText;

            internal SimpleTokenDescription(int iId, string stTokenText)
            {
                _iId = iId;
                _stTokenText = stTokenText;
            }

            internal int Id
            {
                get { return _iId; }
            }

            internal string TokenText
            {
                get { return _stTokenText; }
            }
        }

        [System.Diagnostics.DebuggerDisplay("SimpleQualifyingDescription: Offset = {Offset}, GvlName = {GvlName}")]
        class SimpleQualifyingDescription
        {
            int _iOffset;
            string _stGvlName;

            internal SimpleQualifyingDescription(int iOffset, string stGvlName)
            {
                _iOffset = iOffset;
                _stGvlName = stGvlName;
            }

            internal int Offset
            {
                get { return _iOffset; }
            }

            internal string GvlName
            {
                get { return _stGvlName; }
            }
        }

        /// <summary>
        /// Sorts in descending offset order. Applying the insertions from right to left keeps the
        /// earlier offsets valid: with offsets 4 and 12, inserting at 12 first leaves offset 4
        /// unchanged.
        /// </summary>
        class SimpleQualifyingDescriptionComparer : IComparer<SimpleQualifyingDescription>
        {
            public int Compare(SimpleQualifyingDescription x, SimpleQualifyingDescription y)
            {
                if (x.Offset > y.Offset)
                    return -1;
                if (x.Offset < y.Offset)
                    return 1;
                return 0;
            }
        }

        #endregion

        #region Open fields

        /// <summary>
        /// Set only by Qualify; null until Qualify is first called.
        /// </summary>
        SynEdControl _synEdControl;

        int _iLine;

        #endregion

        #region Private methods

        /// <summary>
        /// Each element must implement IAutoDeclare6, because the foreach casts every element and
        /// throws on any that does not. Declarations that are not global are skipped, and so are
        /// those whose list has no text. The returned map goes from identifier to list name and
        /// ignores case; if a name appears twice, the last list wins.
        /// </summary>
        AutoDeclare.IAutoDeclare[] DetermineQualifiedOnlyGvlAutoDeclares(AutoDeclare.IAutoDeclare[] adDecls, out Dictionary<string, string> htIdentifierGvl)
        {
            List<AutoDeclare.IAutoDeclare> qualifiedOnlyAutoDecls = new List<AutoDeclare.IAutoDeclare>();
            htIdentifierGvl = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (AutoDeclare.IAutoDeclare6 autoDecl in adDecls)
            {
                if (VarDeclObject.VarDeclarationScope.Global != autoDecl.Scope)
                    continue;

                Core.Objects.IMetaObject gvl = APEnvironment.ObjectMgr.GetObjectToRead(autoDecl.InvokedBy.ProjectHandle, autoDecl.SelectedObject.ObjectGuid);
                var textVarDeclObject = (gvl?.Object as GVLObject.IGVLObject)?.Interface as VarDeclObject.ITextVarDeclObject;
                var textDocument = textVarDeclObject?.TextDocument;
                string stDecl = textDocument?.Text;
                if (string.IsNullOrEmpty(stDecl))
                    continue;

                // The list text is parsed on its own and only its qualified_only attribute is
                // checked; the declarations inside it are not examined.
                LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, true, false);
                var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser3;
                LanguageModel.ISignature decl = parser.ParseGlobalVarlist(gvl.Name);
                if (decl?.HasAttribute("qualified_only") ?? false)
                {
                    qualifiedOnlyAutoDecls.Add(autoDecl);
                    htIdentifierGvl[autoDecl.Name] = gvl.Name;
                }
            }
            return qualifiedOnlyAutoDecls.ToArray();
        }

        /// <summary>
        /// Counts every identifier token in the line without regard to case, so "Foo" and "foo"
        /// share one count. Token offsets are relative to the line start, which is why the line
        /// start offset is added before reading the text.
        /// </summary>
        Dictionary<string, int> DetermineIdentifierOccurrences()
        {
            Dictionary<string, int> htIdentifierOccurrences = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

            int iLineOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
            for (Token token = _synEdControl.GetToken(_iLine, 0); token != null; token = token.Next)
            {
                string stToken = _synEdControl.Buffer.GetText(iLineOffset + token.Offset, token.Length);
                if (22 /* Token_Ident */ == token.Id)
                {
                    int iValue = 0;
                    if (htIdentifierOccurrences.TryGetValue(stToken, out iValue))
                    {
                        ++iValue;
                        htIdentifierOccurrences[stToken] = iValue;
                    }
                    else
                    {
                        htIdentifierOccurrences[stToken] = 1;
                    }
                }
            }

            return htIdentifierOccurrences;
        }

        /// <summary>
        /// Only global declarations whose name occurs at least once in the line are kept. The token
        /// text must match the name exactly, with case, even though both maps ignore case.
        /// </summary>
        Dictionary<string, int> DetermineIdentifierOffsets(AutoDeclare.IAutoDeclare[] adDecls, Dictionary<string, int> htIdentifierOccurrences)
        {
            Dictionary<string, int> htIdentifierOffsets = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            foreach (AutoDeclare.IAutoDeclare6 autoDecl in adDecls)
            {
                if (VarDeclObject.VarDeclarationScope.Global != autoDecl.Scope)
                    continue;

                int iOccurrences = 0;
                bool bIdentifierOccursExactlyOnce = htIdentifierOccurrences.TryGetValue(autoDecl.Name, out iOccurrences);
                if (!bIdentifierOccursExactlyOnce)
                    continue;

                int iLineOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
                for (Token token = _synEdControl.GetToken(_iLine, 0); token != null; token = token.Next)
                {
                    string stToken = _synEdControl.Buffer.GetText(iLineOffset + token.Offset, token.Length);
                    if (22 /* Token_Ident */ == token.Id && autoDecl.Name == stToken)
                    {
                        int iOffset = 0;
                        if (htIdentifierOffsets.TryGetValue(stToken, out iOffset))
                        {
                            // this identifier has been found before:
                            // test whether this is a better entry (i. e. whether the existing entry resides
                            // at a more distant offset relative to the position determined by autodecl (if any)
                            int iPosThis = 0;
                            if (null != autoDecl.Position)
                            {
                                iPosThis = autoDecl.Position.PositionOffset;
                            }
                            // The token nearest to the declaration's position offset is chosen, or
                            // nearest to 0 when there is no position. For tokens at 3 and 20 with
                            // position 18, the distances are 15 and 2, so 20 is kept; on a tie the
                            // earlier token stays.
                            if (Math.Abs(token.Offset - iPosThis) < Math.Abs(iOffset - iPosThis))
                            {
                                htIdentifierOffsets[stToken] = token.Offset;
                            }
                        }
                        else
                        {
                            htIdentifierOffsets[stToken] = token.Offset;
                        }
                    }
                }
            }

            return htIdentifierOffsets;
        }


        /// <summary>
        /// Walks the line once and keeps a list of all tokens seen so far, so that each chosen
        /// identifier can look back at the two tokens before it.
        /// </summary>
        SimpleQualifyingDescription[] DetermineQualifyingActions(Dictionary<string, int> htIdentifierOffsets, Dictionary<string, string> htIdentifierGvl)
        {
            List<SimpleQualifyingDescription> qualifyingDescrs = new List<SimpleQualifyingDescription>();
            int iLineOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
            Token token = _synEdControl.GetToken(_iLine, 0);
            List<SimpleTokenDescription> tokens = new List<SimpleTokenDescription>();
            // The scanner is created on an empty string only to look up the text of the access
            // operator.
            LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
            for (; token != null; token = token.Next)
            {
                string stTokenText = _synEdControl.Buffer.GetText(iLineOffset + token.Offset, token.Length);
                tokens.Add(new SimpleTokenDescription(token.Id, stTokenText));
                if (22 /* Token_Ident */ == token.Id)
                {
                    // identifier seen: does it appear unqualified exactly ones in the line ?
                    int iOffset = 0;
                    if (htIdentifierOffsets.TryGetValue(stTokenText, out iOffset) && token.Offset == iOffset)
                    {
                        // identifier appears unqualified exactly ones in the line
                        // check whether this identifier shall be subjected to auto-qualifying
                        string stGvlName = null;
                        if (htIdentifierGvl.TryGetValue(stTokenText, out stGvlName))
                        {
                            // auto-qualifying could be performed

                            // auto-qualifying should be performed only, if the identifier is not
                            // preceded by the access operator '.' and another identifier
                            bool bValid = false;
                            // At least two tokens must come before the identifier. For "GVL_A.x"
                            // the list is GVL_A, ".", x, so the identifier x is checked against
                            // GVL_A and the access operator.
                            if (2 < tokens.Count)
                            {
                                SimpleTokenDescription tokenGvlAccessOperator = tokens[tokens.Count - 2];
                                SimpleTokenDescription tokenGvlName = tokens[tokens.Count - 3];
                                if ((23 /* Token_Symbol */ == tokenGvlAccessOperator.Id) &&
                                    (scanner.GetOperatorText(LanguageModel.Operator.Access) == tokenGvlAccessOperator.TokenText))
                                {
                                    // Names are compared here without regard to case,
                                    // like the case-insensitive maps.
                                    bValid = (22 /* Token_Ident */ == tokenGvlName.Id) && string.Equals(stGvlName, tokenGvlName.TokenText, StringComparison.InvariantCultureIgnoreCase);
                                }
                            }

                            // Insertion is skipped only when the two tokens before are the
                            // matching list name and the access operator. Any other prefix,
                            // including a different list name, still leads to an insertion.
                            if (!bValid)
                            {
                                // store the info, where the gvl name shall be inserted
                                qualifyingDescrs.Add(new SimpleQualifyingDescription(iOffset, stGvlName));
                            }
                        }
                    }
                }
            }

            // The actions are sorted by offset from largest to smallest so that Qualify can insert
            // them in order without shifting the offsets still to come.
            qualifyingDescrs.Sort(new SimpleQualifyingDescriptionComparer());
            return qualifyingDescrs.ToArray();
        }

        #endregion

        #region Internal methods

        internal void Qualify(AutoDeclare.IAutoDeclare[] adDecls, SynEdControl synEdControl, int iLine)
        {
            // initialize fields in order to avoid method parameter overload
            _synEdControl = synEdControl;
            _iLine = iLine;

            // preparation
            SimpleQualifyingDescription[] qualifyingActions = null;

            // step 1: determine all autodeclare decls from global init dialog that are qualified only
            Dictionary<string, string> htIdentifierGvl = null;
            // If no declaration is qualified-only, the line is not scanned and the buffer is left
            // unchanged.
            AutoDeclare.IAutoDeclare[] adDeclsQualifiedOnly = DetermineQualifiedOnlyGvlAutoDeclares(adDecls, out htIdentifierGvl);

            // step 2: for these autodecls: check whether at least one of them occurs in the current text line
            if (0 != adDeclsQualifiedOnly.Length)
            {
                // step 2.1: determine how often identifiers are used
                // in line text
                Dictionary<string, int> htIdentifierOccurrences = DetermineIdentifierOccurrences();

                // step 2.2: determine the position for all identifiers that appear exatly ones
                Dictionary<string, int> htIdentifierOffsets = DetermineIdentifierOffsets(adDeclsQualifiedOnly, htIdentifierOccurrences);

                // step 2.3: determine the qualifying info
                qualifyingActions = DetermineQualifyingActions(htIdentifierOffsets, htIdentifierGvl);
                if (0 != qualifyingActions.Length)
                {
                    // step 3: do the actual auto-qualifying directly in the buffer
                    try
                    {
                        int iLineOffset = synEdControl.Buffer.GetLineStartOffset(iLine);
                        // The insertions are grouped as one compound action, and the finally block
                        // ends that action even if an insert throws.
                        synEdControl.Buffer.BeginCompoundAction();
                        foreach (SimpleQualifyingDescription descr in qualifyingActions)
                        {
                            // Each insertion adds the list name and a dot before the identifier: x
                            // at offset 8 with list GVL_A becomes "GVL_A.x".
                            synEdControl.Buffer.Insert(iLineOffset + descr.Offset, descr.GvlName + ".");
                        }
                    }
                    finally
                    {
                        synEdControl.Buffer.EndCompoundAction();
                    }
                }
            }
        }

        /// <summary>
        /// Combines the line's id with the count of leading whitespace characters, so the position
        /// points at the first character that is not whitespace: a line with 4 leading spaces gives
        /// offset 4.
        /// </summary>
        long DetermineSourcePositionOfLine(TextDocument.ITextDocument textDocument, int iLine)
        {
            long currentLinePosition = textDocument.GetLineId(iLine);
            int lineLength = textDocument.GetLineLength(iLine);
            string currentLineText = textDocument.GetLineText(iLine);
            int offset = TextUtilities.GetLeadingWhitespace(currentLineText);
            int lineEndlength = TextUtilities.GetTrailingWhitespace(currentLineText);

            return PositionHelper.CombinePosition(currentLinePosition, (short)offset);
        }

        /// <summary>
        /// The range starts as the edited line alone and is then widened in both directions while
        /// each neighbouring line's first character that is not whitespace resolves to an
        /// expression equal to that of the edited line.
        /// </summary>
        internal void DetermineAffectedLines(int iProjectHandle, Guid gdObject,
                                             TextDocument.ITextDocument textDocument, int iEditedLine,
                                             out int iFirstLine, out int iLastLine)
        {
            // do the actual work for determination of all relevant lines due to changing the line iEditedLine
            iFirstLine = iEditedLine;
            iLastLine = iEditedLine;

            // get the expression for current
            long currentLinePosition = DetermineSourcePositionOfLine(textDocument, iEditedLine);

            LanguageModel.IPreCompileContext ctxSearchExpressionParent;
            LanguageModel.IExprement exprCurrent = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
                                                            new MySourcePosition(iProjectHandle, gdObject, currentLinePosition, 0),
                                                            LanguageModelUtilities.WhatToFind.eOperand, out ctxSearchExpressionParent);

            // When the edited line has no expression, both out values stay at the edited line.
            if (exprCurrent == null)
                return;

            // check previous line to concatenate source position further
            while (0 < iFirstLine)
            {
                iFirstLine = iFirstLine - 1;
                currentLinePosition = DetermineSourcePositionOfLine(textDocument, iFirstLine);

                var exprAlternate = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
                                      new MySourcePosition(iProjectHandle, gdObject, currentLinePosition, 0),
                                      LanguageModelUtilities.WhatToFind.eOperand, out ctxSearchExpressionParent);

                if (!exprCurrent.Equals(exprAlternate))
                {
                    iFirstLine++;
                    break;
                }
            }

            // check next line to concatenate source position further
            LanguageModel.IExprement exprNext;
            do
            {
                iLastLine = iLastLine + 1;
                currentLinePosition = DetermineSourcePositionOfLine(textDocument, iLastLine);
                exprNext = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(
                                                            new MySourcePosition(iProjectHandle, gdObject, currentLinePosition, 0),
                                                            LanguageModelUtilities.WhatToFind.eOperand, out ctxSearchExpressionParent);
            } while (exprCurrent.Equals(exprNext));

            iLastLine = iLastLine - 1;
        }

        #endregion
    }

    internal sealed class NestedInitializationIntelliSenseBuilder
    {
        /// <summary>
        /// The helper is created once, when the type is initialized, and is shared by every call.
        /// </summary>
        private static LanguageModelUtilities.IIntellisenseHelper IntellisenseHelper { get; } = APEnvironment.CreateIntellisenseHelper();

        private static NestedInitializationIntelliSenseBuilder s_instance = new NestedInitializationIntelliSenseBuilder();

        private NestedInitializationIntelliSenseBuilder()
        {
        }

        /// <summary>
        /// Only declaration editors of type IECTextEditor are affected. The access path is replaced
        /// only when the helper returns a non-empty path for the declaration snippet; otherwise the
        /// caller's value is kept.
        /// </summary>
        internal void AdjustAccessPathInCaseOfStructureInitialization(AbstractIECTextEditorBase textEditor, Guid gdObject, ref string stAccessPath, string stDeclarationSnippet)
        {
            IECTextEditor iecTextEditor = textEditor as IECTextEditor;
            if (null == iecTextEditor)
                return;
            if (!iecTextEditor.IsDeclarationEditor())
                return;

            string stAccessPathInCaseOfStructureInitialization = IntellisenseHelper.DetermineAccessPathInCaseOfStructureInitialization(stDeclarationSnippet);
            if (!string.IsNullOrEmpty(stAccessPathInCaseOfStructureInitialization))
                stAccessPath = stAccessPathInCaseOfStructureInitialization;
        }

        internal static NestedInitializationIntelliSenseBuilder Instance
        {
            get { return s_instance; }
        }
    }

    [System.Diagnostics.DebuggerDisplay("{GetDebuggerDisplay()}")]
    internal sealed class HumanReadableToken
    {
        private LanguageModel.IToken _token;
        private string _stTokenText;

        internal HumanReadableToken(LanguageModel.IToken token, string stTokenText)
        {
            _token = token;
            _stTokenText = stTokenText;
            // A depth of -1 means no depth is set, and the debugger display then omits the prefix.
            NestingDepth = -1;
        }

        private string GetDebuggerDisplay()
        {
            StringBuilder sb = new StringBuilder();
            // For depth 2 and text "a", the display is "[2]   a"; for depth -1 it is just "a".
            if (0 <= NestingDepth)
                sb.AppendFormat("[{0}]   ", NestingDepth);
            sb.Append(TokenText);
            return sb.ToString();
        }

        internal LanguageModel.IToken Token
        {
            get { return _token; }
        }

        internal string TokenText
        {
            get { return _stTokenText; }
        }

        internal int NestingDepth { get; set; }
    }
    #endregion
}
