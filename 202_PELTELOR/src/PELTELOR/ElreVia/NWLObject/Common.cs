/*
 * Static helpers for the NWL plugin: they answer compiler-version questions, check and split small
 * pieces of IEC source text with the language model's scanner and parser, and classify
 * function-block boxes by their box type, call type and EN/ENO pins. The version checks come in
 * two forms: predicates over a passed `Version` compare against the constants below, while the
 * others query the active compiler through `APEnvironment.CompilerVersionMgr`. The text helpers
 * build a fresh scanner for each call, so no parsing state is shared between them. `DependencyBag`
 * declares the platform services that the component model injects into its properties when the bag
 * is constructed.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VarDeclObject;
using System.Collections.Generic;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.NWLObject
{
    public static partial class Common
    {
        /// <summary>
        /// Version boundaries used by the range predicates below; only `V3_4_5_0`, `V3_5_0_0` and
        /// `V3_5_2_0` are read in this file, and every check treats a boundary as inclusive at its
        /// lower end.
        /// </summary>
        public static readonly Version V3_2_2_3 = new Version(3, 2, 2, 3);
        public static readonly Version V3_3_0_0 = new Version(3, 3, 0, 0);
        public static readonly Version V3_3_0_10 = new Version(3, 3, 0, 10);
        public static readonly Version V3_3_0_20 = new Version(3, 3, 0, 20);
        public static readonly Version V3_3_1_0 = new Version(3, 3, 1, 0);
        public static readonly Version V3_3_1_40 = new Version(3, 3, 1, 40);
        public static readonly Version V3_3_2_0 = new Version(3, 3, 2, 0);
        public static readonly Version V3_4_0_0 = new Version(3, 4, 0, 0);
        public static readonly Version V3_4_0_10 = new Version(3, 4, 0, 10);
        public static readonly Version V3_4_1_0 = new Version(3, 4, 1, 0);
        public static readonly Version V3_4_1_20 = new Version(3, 4, 1, 20);
        public static readonly Version V3_4_2_0 = new Version(3, 4, 2, 0);
        public static readonly Version V3_4_3_0 = new Version(3, 4, 3, 0);
        public static readonly Version V3_4_4_0 = new Version(3, 4, 4, 0);
        public static readonly Version V3_4_5_0 = new Version(3, 4, 5, 0);
        public static readonly Version V3_4_5_40 = new Version(3, 4, 5, 40);
        public static readonly Version V3_5_0_0 = new Version(3, 5, 0, 0);
        public static readonly Version V3_5_1_0 = new Version(3, 5, 1, 0);
        public static readonly Version V3_5_1_10 = new Version(3, 5, 1, 10);
        public static readonly Version V3_5_1_30 = new Version(3, 5, 1, 30);
        public static readonly Version V3_5_1_41 = new Version(3, 5, 1, 41);
        public static readonly Version V3_5_2_0 = new Version(3, 5, 2, 0);
        public static readonly Version V3_5_2_30 = new Version(3, 5, 2, 30);
        public static readonly Version V3_5_3_0 = new Version(3, 5, 3, 0);
        public static readonly Version V3_5_3_10 = new Version(3, 5, 3, 10);
        public static readonly Version V3_5_3_30 = new Version(3, 5, 3, 30);
        public static readonly Version V3_5_3_40 = new Version(3, 5, 3, 40);
        public static readonly Version V3_5_3_80 = new Version(3, 5, 3, 80);
        public static readonly Version V3_5_4_0 = new Version(3, 5, 4, 0);
        public static readonly Version V3_5_5_0 = new Version(3, 5, 5, 0);

        public static readonly int MaximalNestingLevel = 300;

        /// <summary>
        /// Cast service obtained from the language model utilities; it is resolved once on first
        /// read through the lazy field below and cached after that.
        /// </summary>
        internal static IPreCompileUtilities7 PreCompileUtilities7
        {
            get { return s_precompileUtilities7.Value; }
        }

        /// <summary>
        /// Localization helper, resolved once on first read and cached like the property above.
        /// </summary>
        internal static ILocalizationHelper TranslationHelper
        {
            get { return s_translationHelper.Value; }
        }

        /// <summary>
        /// `Lazy&lt;T&gt;` defers the lookup until the first read, so the environment is not
        /// queried while this static class is initialized.
        /// </summary>
        private static readonly Lazy<IPreCompileUtilities7> s_precompileUtilities7 = new Lazy<IPreCompileUtilities7>(
            () =>
            {
                return (IPreCompileUtilities7)APEnvironment.LanguageModelUtilities.PreCompileUtils;
            });
        private static readonly Lazy<ILocalizationHelper> s_translationHelper = new Lazy<ILocalizationHelper>(
            () =>
            {
                return APEnvironment.LocalizationManagerOrNull.Helper;
            });

        /// <summary>
        /// Versionsmenge B des aktuellen Compilers
        /// </summary>
        public static bool NewSemantics
        {
            get
            {
                // Same result as `InVersionsRangeB`, but for the compiler that is active now
                // instead of a passed version.
                return CompilerVersionInVersionsRangeB();
            }
        }


        /// <summary>
        /// 3.4.5.40 bis 3.5.0.0 - 1; 3.5.2.30 bis 3.5.3.0 - 1; ab 3.5.3.10
        /// </summary>
        public static bool InFixedVersionRange
        {
            get
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && 
                    !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0) || 

                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 30) && 
                    !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0) || 

                    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 10))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// vor Version 3.4.4.0 hieß VAR_IN_OUT Enable _ENENO, seitdem __ENENO
        /// </summary>
        internal static string EnEno
        {
            get
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                {
                    return "__ENENO";
                }
                else
                {
                    return "_ENENO";
                }
            }
        }

        /// <summary>
        /// Passes the text straight to the message service; the key is handed on with it.
        /// </summary>
        internal static void ShowInformation(string stMessage, string stMessageKey)
        {
            APEnvironment.MessageService.Information(stMessage, stMessageKey);
        }

        /// <summary>
        /// Shows a prompt through the message service and returns its result; the choices, the
        /// default result and the key are handed on unchanged.
        /// </summary>
        internal static PromptResult ShowPrompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey)
        {
            return APEnvironment.MessageService.Prompt(stMessage, choice, defaultResult, stMessageKey);
        }


        /// <summary>
        /// Versionsmenge A: bis V3_4_5_0 - 1 oder V3_5_0_0 bis V3_5_2_0 - 1
        /// </summary>
        public static bool InVersionsRangeA(Version version)
        {
            if (version < V3_4_5_0 || (version >= V3_5_0_0 && version < V3_5_2_0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Versionsmenge B: V3_4_5_0 bis V3_5_0_0 - 1 oder ab V3_5_2_0
        /// </summary>
        public static bool InVersionsRangeB(Version version)
        {
            if ((version >= V3_4_5_0 && version < V3_5_0_0) || version >= V3_5_2_0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Versionsmenge B: V3_4_5_0 bis V3_5_0_0 - 1 oder ab V3_5_2_0
        /// </summary>
        public static bool CompilerVersionInVersionsRangeB()
        {
            // Asks the compiler version manager directly with the same two windows that
            // `InVersionsRangeB` checks against the constants.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && 
                !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0) ||
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Reads only the first token. If that token is an identifier, the scanner's identifier
        /// text is returned; trailing text is ignored, and null input or any other first token
        /// gives an empty string.
        /// </summary>
        public static string GetIdentifier(string st)
        {
            if (st != null)
            {
                IToken token = null;
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                scanner.GetNext(out token);
                if (token.Type == TokenType.Identifier)
                {
                    return scanner.GetIdentifier(token);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Parsing two operands in a row checks that the text holds exactly one operand: the first
        /// must parse, and the second must come back null.
        /// </summary>
        public static bool IsCorrectIdentifier(string st)
        {
            if (st != null)
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                IExpression expr1 = parser.ParseOperand();
                IExpression expr2 = parser.ParseOperand();
                if (expr1 == null || expr1 != null && expr2 != null)
                {
                    return false;
                }
                // Only plain variables, component accesses such as `a.b` and index accesses such
                // as `a[1]` are accepted; literals and other operand kinds give false.
                if (expr1 is IVariableExpression || expr1 is ICompoAccessExpression || expr1 is IIndexAccessExpression)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Skips the first token and requires the second to be EOF, so the text must hold exactly
        /// one token of any type. The type of that token is not checked.
        /// </summary>
        public static bool IsSimpeIdentifier(string st)
        {
            IToken tok = null;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
            scanner.GetNext(out tok);
            TokenType type = scanner.GetNext(out tok);
            return type == TokenType.EOF;
        }

        /// <summary>
        /// Lists the expression kinds that can be written without surrounding brackets. An index
        /// access qualifies only if every expression in its `Accesses` qualifies too, checked
        /// recursively. A null expression or any other kind gives false.
        /// </summary>
        public static bool IsAllowedExpression(IExpression expr)
        {
            if (expr is ILiteralExpression || expr is IAddressExpression || 
                expr is IVariableExpression || expr is ICompoAccessExpression || 
                expr is IDeRefAccessExpression || expr is IGlobalScopeExpression)
            {
                return true;
            }
            if (expr is IIndexAccessExpression)
            {
                foreach (IExpression acc in ((IIndexAccessExpression)expr).Accesses)
                {
                    if (!IsAllowedExpression(acc))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public static bool ContainsCode(string stExpression)
        {
            if (string.IsNullOrEmpty(stExpression))
            {
                return false;
            }
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, true, true, true, true);
            IToken token = null;

            while (scanner.GetNext(out token) != TokenType.EOF)
            {
                if (token.Type != TokenType.PragmaOpen &&
                    token.Type != TokenType.Comment &&
                    token.Type != TokenType.AttributeOpen &&
                    token.Type != TokenType.CSharpPragmaOpen)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The main output is taken to be the first null entry in the output operand list. An empty
        /// list, or a list with no null entry, gives null.
        /// </summary>
        public static int? GetBoxMainOutputIndex(IBoxTreeBox ibtb)
        {
            IOperand[] list = ibtb.Outputs.List;
            if (list.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == null)
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads up to three tokens. The text is accepted if it is a single operator token other
        /// than `ASSIGN_ATTEMPT` followed by EOF, or if it is `ASSIGN_ATTEMPT` followed by `ASSIGN`
        /// and then EOF; in the second case `ASSIGN_ATTEMPT` is returned. Empty text leaves the
        /// second token null and gives `UNDEF`.
        /// </summary>
        public static Operator GetOperator(string stString)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stString, false, false, false, false);
            IToken tokenFst = null;
            IToken tokenSnd = null;
            IToken tokenTrd = null;
            scanner.GetNext(out tokenFst);
            if (tokenFst.Type != TokenType.EOF)
            {
                scanner.GetNext(out tokenSnd);
                if (tokenSnd.Type != TokenType.EOF)
                {
                    scanner.GetNext(out tokenTrd);
                }
            }
            // First check: does the text fail to be a single non-`ASSIGN_ATTEMPT` operator
            // followed by EOF? If so, the nested condition tests the two-token
            // `ASSIGN_ATTEMPT`/`ASSIGN` form before giving up.
            if (tokenFst.Type != TokenType.Operator ||
                scanner.GetOperator(tokenFst) == Operator.ASSIGN_ATTEMPT ||
                tokenSnd == null || tokenSnd.Type != TokenType.EOF)
            {
                if (tokenFst.Type != TokenType.Operator ||
                    scanner.GetOperator(tokenFst) != Operator.ASSIGN_ATTEMPT ||
                    tokenSnd == null || tokenSnd.Type != TokenType.Operator ||
                    scanner.GetOperator(tokenSnd) != Operator.ASSIGN ||
                    tokenTrd == null || tokenTrd.Type != TokenType.EOF)
                {
                    return Operator.UNDEF;
                }
            }
            return scanner.GetOperator(tokenFst);
        }


        /// <summary>
        /// A value set explicitly on an `IBoxTreeBox5` takes precedence over the pins. Otherwise EN
        /// counts as present only when the first input parameter name is exactly "EN"; the
        /// comparison is case-sensitive and any later position is ignored.
        /// </summary>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5)
            {
                if (((IBoxTreeBox5)ibtb).En.HasValue)
                {
                    return ((IBoxTreeBox5)ibtb).En.Value;
                }
            }
            string[] as1 = ibtb.InputParams.Names;
            if (as1.Length < 1 || as1[0] != "EN")
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Same precedence as for EN: the explicit `Eno` value wins, otherwise the first output
        /// parameter name must be exactly "ENO".
        /// </summary>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5)
            {
                if (((IBoxTreeBox5)ibtb).Eno.HasValue)
                {
                    return ((IBoxTreeBox5)ibtb).Eno.Value;
                }
            }
            string[] as1 = ibtb.OutputParams.Names;
            if (as1.Length < 1 || as1[0] != "ENO")
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// The whole text is parsed as one expression. Anything that parses to a kind not accepted
        /// by `IsAllowedExpression`, or fails to parse and gives null, needs brackets. Null or
        /// empty text needs none.
        /// </summary>
        internal static bool BracketsRequired(string stExpression)
        {
            if (string.IsNullOrEmpty(stExpression))
            {
                return false;
            }
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            IExpression expr1 = ((IParser2)parser).ParseExpression();
            if (IsAllowedExpression(expr1))
            {
                return false;
            }
            else
            {
                return true;
            }
        }



        /// <summary>
        /// A statement is empty only when its operator, operand expression and prefix are all null
        /// or whitespace. The operand object itself must not be null, since `Operand.OperandExpr`
        /// is read directly.
        /// </summary>
        internal static bool IsEmptyStatement(PELTELOR.ElreVia.NWLObject.IILStatement ilStatement)
        {
            if (string.IsNullOrEmpty(ilStatement.Operator) || string.IsNullOrEmpty(ilStatement.Operator.Trim()))
            {
                if (string.IsNullOrEmpty(ilStatement.Operand.OperandExpr) || string.IsNullOrEmpty(ilStatement.Operand.OperandExpr.Trim()))
                {
                    if (string.IsNullOrEmpty(ilStatement.PreFix) || string.IsNullOrEmpty(ilStatement.PreFix.Trim()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null or zero-length list is empty. With exactly one operand and the flag set, that
        /// operand must also carry a non-empty expression. Otherwise only a null first entry
        /// counts. For example, a single operand whose expression is "" is empty when the flag is
        /// true and not empty when it is false.
        /// </summary>
        internal static bool IsEmptyOperand(IOperand[] iopList, bool bGreaterEqualV35100)
        {
            if (iopList == null)
            {
                return true;
            }
            if (iopList.Length != 0)
            {
                if (!(iopList.Length == 1 && bGreaterEqualV35100))
                {
                    return iopList[0] == null;
                }
                else
                {
                    return string.IsNullOrEmpty(iopList[0]?.OperandExpr);
                }
            }
            return true;
        }



        /// <summary>
        /// Operator-like means no instance expression and a call type that is not program,
        /// assignment, call or function. This variant also requires a call type above zero.
        /// </summary>
        internal static bool OperatorLikeCall(IBoxTreeBox ibtb)
        {
            return ibtb.Instance.OperandExpr == null && ibtb.CallType != Operator.Program && ibtb.CallType != Operator.ASSIGN &&
                ibtb.CallType != Operator.Call && ibtb.CallType != Operator.Function && ibtb.CallType > 0;
        }


        /// <summary>
        /// Differs from `OperatorLikeCall` only in the last check: it excludes `UNDEF` and `INVOKE`
        /// by name instead of requiring a call type above zero.
        /// </summary>
        internal static bool OperatorLikeCall2(IBoxTreeBox ibtb)
        {
            return ibtb.Instance.OperandExpr == null && ibtb.CallType != Operator.Program && ibtb.CallType != Operator.ASSIGN &&
                ibtb.CallType != Operator.Call && ibtb.CallType != Operator.Function && ibtb.CallType != Operator.UNDEF && ibtb.CallType != Operator.INVOKE;
        }

        /// <summary>
        /// True only when the box type is found as an operator (through `GetOperator`), that
        /// operator is infix, and the trimmed, upper-cased box type is one of the six comparison
        /// names.
        /// </summary>
        internal static bool IsComparisonOperator(IBoxTreeBox ibtb)
        {
            bool flag = false;
            OperatorInfo opInfo = GetOperator(ibtb);
            if (opInfo != null)
            {
                string boxType = ibtb.BoxType.ToUpperInvariant().Trim();
                if (opInfo.Infix)
                {
                    if (string.Equals(boxType, "NE") || string.Equals(boxType, "EQ") || string.Equals(boxType, "GE") ||
                        string.Equals(boxType, "GT") || string.Equals(boxType, "LE") || string.Equals(boxType, "LT"))
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Recognised by the operator name, so a box type of "and_then" in any case matches once
        /// `GetOperator` has upper-cased it.
        /// </summary>
        internal static bool IsShortCircuitingOperator(IBoxTreeBox ibtb)
        {
            OperatorInfo opInfo = GetOperator(ibtb);
            return opInfo != null && (opInfo.Name == "AND_THEN" || opInfo.Name == "OR_ELSE");
        }


        /// <summary>
        /// Überprüfung, ob der Name ein gültiger IEC-Bezeichner ist.
        /// </summary>
        internal static bool IsValidIECIdentifier(string stName)
        {
            // Null, empty or whitespace-only names are rejected before any scanner is created.
            if (string.IsNullOrWhiteSpace(stName))
            {
                return false;
            }
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            IToken tok = null;
            // The name counts as valid when the scanner's `Match` for an identifier token returns
            // a count above zero.
            return scanner.Match(TokenType.Identifier, true, out tok) > 0;
        }


        /// <summary>
        /// Only `Call` boxes qualify. The call is local when the instance is missing or empty, or
        /// when it is `SUPER^` or `THIS^` in any letter case.
        /// </summary>
        internal static bool IsLocalMethodCall(IBoxTreeBox ibtb)
        {
            if (ibtb.CallType != Operator.Call)
            {
                return false;
            }
            else
            {
                IOperand instance = ibtb.Instance;
                if (string.IsNullOrEmpty(instance?.OperandExpr))
                {
                    return true;
                }
                string op = ibtb.Instance.OperandExpr;
                if (op.ToUpperInvariant() == "SUPER^" || op.ToUpperInvariant() == "THIS^")
                { 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the trimmed, upper-cased box type in the static operator table first. Box types
        /// not in the table but shaped like conversions (containing "_TO_" or starting with "TO_")
        /// get a new `OperatorInfo` built on each call and not added to the table. All other box
        /// types give null.
        /// </summary>
        internal static OperatorInfo GetOperator(IBoxTreeBox ibtb)
        {
            OperatorInfo opInfo = null;
            if (OperatorInfo.OPERATORS.TryGetValue(ibtb.BoxType.ToUpperInvariant().Trim(), out opInfo))
            {
                return opInfo;
            }
            else
            {
                if (IsConversionOperator(ibtb) || IsOverloadedConversionOperator(ibtb))
                {
                    return new OperatorInfo(ibtb.BoxType.ToUpperInvariant().Trim(), false, 1, 1);
                }
                return null;
            }
        }

        /// <summary>
        /// Case-sensitive test that "_TO_" appears anywhere in the trimmed box type, as in
        /// `INT_TO_REAL`.
        /// </summary>
        internal static bool IsConversionOperator(IBoxTreeBox ibtb)
        {
            string stBoxType = ibtb.BoxType.Trim();
            return (stBoxType == null) ? false : (stBoxType.IndexOf("_TO_") >= 0);
        }

        /// <summary>
        /// Case-sensitive test that the trimmed box type starts with "TO_", as in `TO_INT`.
        /// </summary>
        internal static bool IsOverloadedConversionOperator(IBoxTreeBox ibtb)
        {
            string stBoxType = ibtb.BoxType.Trim();
            return (stBoxType == null) ? false : (stBoxType.IndexOf("TO_") == 0);
        }


        /// <summary>
        /// Überprüft, ob das angegebene Element von der angegebenen POU-Art ist.
        /// </summary>
        /// <param name="kind">
        /// Gesuchte POU-Art
        /// </param>
        /// <param name="nProjectHandle">
        /// Handle eines geöffneten Projektes
        /// </param>
        /// <param name="guidObject">
        /// Guid des Elementes, das überprüft werden soll
        /// </param>
        /// <returns>
        /// TRUE, wenn die Deklaration des Elementes mit dem Schlüsselwort der angegebenen POU-Art beginnt.
        /// </returns>
        internal static bool IsKindOfPOU(KindOfPOU kind, int nProjectHandle, Guid guidObject)
        {
            // A missing object gives false without reading anything.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
            {
                IEmbeddedObject[] embObjs = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object.EmbeddedObjects;
                IVarDeclObject varDeclObject = null;

                if (embObjs != null)
                {
                    // Only the first embedded variable-declaration object is examined; any later
                    // ones are ignored.
                    foreach (IEmbeddedObject embObject in embObjs)
                    {
                        if (embObject is IVarDeclObject)
                        {
                            varDeclObject = (IVarDeclObject)embObject;
                            break;
                        }
                    }
                }
                if (varDeclObject != null)
                {
                    ITextVarDeclObject textVarDeclObject = varDeclObject as ITextVarDeclObject;
                    // Only text-based declarations can be checked here; a declaration of another
                    // kind leaves the result false.
                    if (textVarDeclObject != null)
                    {
                        string stText = textVarDeclObject.TextDocument.Text;
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
                        IToken token = null;
                        // The keyword is taken from the first token of the declaration text, so
                        // anything before the keyword makes the check fail.
                        scanner.GetNext(out token);
                        if (token.Type == TokenType.Operator)
                        {
                            Operator op = scanner.GetOperator(token);
                            // Only function, function block and program are recognised; any other
                            // `KindOfPOU` value always gives false.
                            if (op == Operator.Function && kind == KindOfPOU.Function) { return true; }
                            else if (op == Operator.FunctionBlock && kind == KindOfPOU.FunctionBlock) { return true; }
                            else if (op == Operator.Program && kind == KindOfPOU.Program) { return true; }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null operand throws. The `bTrim` flag controls trimming only on older compilers; the
        /// version branch below always trims.
        /// </summary>
        internal static string CleanOperand(IOperand iop, bool bTrim)
        {
            if (iop == null)
            {
                throw new ArgumentNullException("iop");
            }
            string stOperandExpression = iop.OperandExpr;
            if (bTrim)
                stOperandExpression = stOperandExpression.Trim();

            if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 20) ||
                (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
            {
                if (!bTrim)
                    stOperandExpression = stOperandExpression.Trim();
                int idxCom = stOperandExpression.IndexOf("//");
                // A "//" at index 0 is left in place, so text that is entirely a line comment is
                // returned trimmed but not emptied.
                if (idxCom > 0)
                    stOperandExpression = stOperandExpression.Substring(0, idxCom);
            }

            return stOperandExpression;
        }

        /// <summary>
        /// Every slot receives the same string reference. A count of zero gives an empty array, and
        /// a negative count makes the array allocation throw.
        /// </summary>
        internal static string[] CreateAndStuff(string stString, int nCount)
        {
            string[] stArray = new string[nCount];
            for (int i = 0; i < nCount; i++)
            {
                stArray[i] = stString;
            }

            return stArray;
        }






    }


    /// <summary>
    /// Injects the dependencies of the NWL plugin,
    /// including the PLCopen add data providers and readers.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region Properties
        /// <summary>
        /// Properties marked Shared receive a provider for a shared instance;
        /// `STImplementationObjectProvider` is the only one without that mark. Each setter is
        /// private, so only the injection in the constructor fills them.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager16> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The only setter that is internal rather than private, so code in the same assembly, such
        /// as a test built with the `isUnitTest` constructor, can supply the version manager by
        /// hand.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            internal set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Marked Optional, so the injection may leave this provider without a localization
        /// manager.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Collects every registered add-data provider; Optional allows the collection to be empty.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataProviderNWL> AddDataProvidersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Collects every registered add-data reader; Optional allows the collection to be empty.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataReaderNWL> AddDataReadersProvider
        {
            get;
            private set;
        }


        #endregion proterties

        #region Constructors

        /// <summary>
        /// Fills every attributed property through the component model's singleton at construction,
        /// so the providers are ready as soon as the constructor returns.
        /// </summary>
        public DependencyBag()
        {
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// With `isUnitTest` true the constructor returns before injection and all providers stay
        /// null until a test sets them.
        /// </summary>
        internal DependencyBag(bool isUnitTest)
        {
            if (isUnitTest)
            {
                return;
            }
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #endregion constructors

        #region IDependencyInjectable Members
        /// <summary>
        /// Called by the component model after injection; no further setup is needed because every
        /// dependency is reached through its provider.
        /// </summary>
        public void InjectionComplete()
        {
            //do nothing here
        }

        #endregion  IDependencyInjectable Members
    }
}
