/*
 * Assembles quick-tip content for a signature found by the inherited Determine methods: header
 * lines first, then one parameter row per shown variable. Both entry points start with
 * AddSignature and AddSignatureCommentIfExists; GetQuickTipData also adds a library-path header
 * line and ends with AddReturnValue rows. Each variable row goes through AddVariable, which uses
 * GetVariableScope to drop variables that are not inputs, outputs or in-outs. Signature and
 * variable comments are cleaned the same way: summary tags are removed, line breaks and tabs
 * become spaces, and runs of spaces collapse to one.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal sealed class QuickTipBuilder : AbstractFB_InitSupportingBuilder
    {
        /// <summary>
        /// The single shared instance; the constructor is private, so every caller goes through
        /// this property.
        /// </summary>
        internal static QuickTipBuilder Instance { get; } = new QuickTipBuilder();

        private QuickTipBuilder()
        {
            // Nothing to do
        }

        /// <summary>
        /// Returns null when no signature is found. Every variable of the signature is offered to
        /// AddVariable unless it is matched by the inherited FB_Init or default-output checks or
        /// carries the implicit-input attribute, and AddVariable then keeps only those with a
        /// scope. Unlike GetQuickTipData, this adds no library-path line and no return row.
        /// </summary>
        internal QuickTipData GetQuickTipDataFBInit(Guid gdObject, string stAccessPath)
        {
            ISignature signature = DetermineFBInitSignature(gdObject, stAccessPath, out IPreCompileContext pcc);

            if (signature != null)
            {
                QuickTipData result = new QuickTipData();

                AddSignature(signature, pcc, result);
                AddSignatureCommentIfExists(signature, result);

                foreach (IVariable var in signature.All)
                {
                    if (!IsDefaultFB_InitParameter(var)
                        && !IsDefaultVarOutput(var, signature)
                        && !var.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_INPUT))
                    {
                        AddVariable(var, result);
                    }
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Builds one regular-style header line from a keyword for the POU type, an optional parent
        /// prefix, the original name and an optional return type. For example, a METHOD named Reset
        /// whose parent resolves to MyFb, and which has a variable named Reset with type text BOOL,
        /// gives "METHOD MyFb.Reset: BOOL". POU types not listed in the switch get no keyword.
        /// </summary>
        private void AddSignature(ISignature sign, IPreCompileContext pcc, QuickTipData quickTipData)
        {
            LStringBuilder stbSign = new LStringBuilder();
            switch (sign.POUType)
            {
                case Operator.TYPE:
                    stbSign.Append("TYPE");
                    stbSign.Append(" ");
                    break;
                case Operator.FB:
                    stbSign.Append("FUNCTION_BLOCK");
                    stbSign.Append(" ");
                    break;
                case Operator.PROGRAM:
                    stbSign.Append("PROGRAM");
                    stbSign.Append(" ");
                    break;
                case Operator.FUNCTION:
                    stbSign.Append("FUNCTION");
                    stbSign.Append(" ");
                    break;
                case Operator.GVL:
                    stbSign.Append("VAR_GLOBAL");
                    stbSign.Append(" ");
                    break;
                case Operator.VAR_ACCESS:
                    stbSign.Append("VAR_ACCESS");
                    stbSign.Append(" ");
                    break;
                case Operator.VAR_CONFIG:
                    stbSign.Append("VAR_CONFIG");
                    stbSign.Append(" ");
                    break;
                case Operator.METHOD:
                    stbSign.Append("METHOD");
                    stbSign.Append(" ");
                    break;
                case Operator.ACTION:
                    stbSign.Append("ACTION");
                    stbSign.Append(" ");
                    break;
                case Operator.PROPERTY:
                    stbSign.Append("PROPERTY");
                    stbSign.Append(" ");
                    break;
            }

            // The parent prefix is written only when the parent GUID is set and the context
            // resolves it; otherwise the name stands alone without a dot.
            if (sign.ParentObjectGuid != Guid.Empty)
            {
                ISignature parentSign = pcc.GetSignature(sign.ParentObjectGuid);
                if (parentSign != null)
                {
                    stbSign.Append(parentSign.OrgName + ".");
                }
            }

            stbSign.Append(sign.OrgName);

            // The return type is the type of the first variable whose Name equals the signature's
            // Name, ignoring case; when none matches, no colon suffix is written.
            IType returnType = null;
            foreach (IVariable localVar in sign.All)
            {
                if (string.Equals(localVar.Name, sign.Name, StringComparison.OrdinalIgnoreCase))
                {
                    returnType = localVar.Type;
                    break;
                }
            }

            if (returnType != null)
            {
                stbSign.Append(": ");
                stbSign.Append(returnType.ToString());
            }

            QuickTipHeaderLine signatureLine = new QuickTipHeaderLine(stbSign.ToString(), FontStyle.Regular);
            quickTipData.AddHeaderLine(signatureLine);
        }

        /// <summary>
        /// A docu comment attribute wins over a normal one. If the chosen attribute value is empty,
        /// the Comment of an ISignature3 is used instead, but only when one of the two attributes
        /// exists. An empty result adds no line.
        /// </summary>
        private void AddSignatureCommentIfExists(ISignature sign, QuickTipData quickTipData)
        {
            if (sign.HasAttribute("''DOCU__COMMENT") ||
                sign.HasAttribute("''NORMAL__COMMENT"))
            {
                string stInputComment;
                if (sign.HasAttribute("''DOCU__COMMENT"))
                {
                    stInputComment = sign.GetAttributeValue("''DOCU__COMMENT");
                }
                else
                {
                    stInputComment = sign.GetAttributeValue("''NORMAL__COMMENT");
                }

                if (string.IsNullOrEmpty(stInputComment))
                {
                    stInputComment = (sign as ISignature3)?.Comment;
                }

                if (!string.IsNullOrEmpty(stInputComment))
                {
                    stInputComment = stInputComment
                        .Replace("<summary>", string.Empty)
                        .Replace("</summary>", string.Empty)
                        .Replace('\r', ' ')
                        .Replace('\n', ' ')
                        .Replace('\t', ' ');

                    stInputComment = NormalizeAndTrimMultiWhiteSpaces(stInputComment);

                    QuickTipHeaderLine commentLine = new QuickTipHeaderLine(stInputComment, FontStyle.Italic);
                    quickTipData.AddHeaderLine(commentLine);
                }
            }
        }

        /// <summary>
        /// Returns null for a variable with none of the input, output and in-out flags, which makes
        /// AddVariable skip it; bIsInput is set from the input flag in every case. Without an array
        /// override, in-out wins over input and input over output, so a variable flagged both input
        /// and in-out shows as VAR_IN_OUT.
        /// </summary>
        private string GetVariableScope(IVariable var, out bool bIsInput)
        {
            bIsInput = var.GetFlag(VarFlag.Input);
            bool bIsOutput = var.GetFlag(VarFlag.Output);
            bool bIsInOut = var.GetFlag(VarFlag.InOut);

            string scope = null;
            if (bIsInput || bIsOutput || bIsInOut)
            {
                // A variable-length array flagged as input can report its declared scope through
                // an attribute; values other than Inout and Input fall through to the flag checks.
                if (bIsInput
                    && var.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY)
                    && var.HasAttribute("variable_length_array_original_scope"))
                {
                    switch (var.GetAttributeValue("variable_length_array_original_scope"))
                    {
                        case "Inout":
                            return "VAR_IN_OUT";
                        case "Input":
                            return "VAR_INPUT";
                    }
                }

                if (bIsInOut)
                {
                    scope = "VAR_IN_OUT";
                }
                else if (bIsInput)
                {
                    scope = "VAR_INPUT";
                }
                else
                {
                    scope = "VAR_OUTPUT";
                }
            }

            return scope;
        }

        /// <summary>
        /// Adds a four-cell row: scope, original name in bold, type text, and comment in italics.
        /// The row is added to the data before its cells are filled, and a null comment gives an
        /// empty cell.
        /// </summary>
        private void AddVariable(IVariable var, QuickTipData quickTipData)
        {
            string scope = GetVariableScope(var, out bool bIsInput);

            if (string.IsNullOrEmpty(scope))
            {
                return;
            }

            QuickTipParameterLine varLine = new QuickTipParameterLine();
            quickTipData.AddParameterLine(varLine);

            string comment = string.Empty;
            if (var.Comment != null)
            {
                comment = var.Comment;
                comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
                comment = NormalizeAndTrimMultiWhiteSpaces(comment);
            }

            varLine.AddParameterCell(new QuickTipParameterCell(scope, FontStyle.Regular));
            varLine.AddParameterCell(new QuickTipParameterCell(var.OrgName, FontStyle.Bold));
            bool bIsVariableLengthArray = var.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY);

            string type = var.Type == null ? string.Empty : var.Type.ToString();

            // The initial value is shown only for inputs that have one and only when the
            // compiler-version check passes; type text T and initial text V become "T := V;".
            bool bAddInitialValue = bIsInput
                                 && var.Initial != null
                                 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0);

            if (bAddInitialValue)
            {
                type += " := " + var.Initial.ToString() + ";";
            }
            else if (bIsVariableLengthArray)
            {
                string stDims = var.GetAttributeValue(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY);
                if (!string.IsNullOrEmpty(stDims))
                {
                    type = stDims;
                }
            }

            varLine.AddParameterCell(new QuickTipParameterCell(type, FontStyle.Regular));
            varLine.AddParameterCell(new QuickTipParameterCell(comment, FontStyle.Italic));
        }

        /// <summary>
        /// Returns null when no signature is found. Rows are made only for the variables of the
        /// returned identifiers and are sorted by their position in sign.All; a variable missing
        /// from sign.All gets index -1 and sorts first. Null variables and those matched by the
        /// default-output check are skipped here, and the latter are left to AddReturnValue.
        /// </summary>
        internal QuickTipData GetQuickTipData(Guid gdObject, string accessPath)
        {
            DetermineSignature(gdObject, accessPath, out ISignature sign, out IPreCompileContext pcc, out IIdentifierInfo[] identifiers);

            if (sign == null)
            {
                return null;
            }

            QuickTipData result = new QuickTipData();
            AddSignature(sign, pcc, result);

            if (!string.IsNullOrEmpty(sign.LibraryPath))
            {
                QuickTipHeaderLine libraryLine = new QuickTipHeaderLine(sign.LibraryPath, FontStyle.Regular);
                result.AddHeaderLine(libraryLine);
            }

            AddSignatureCommentIfExists(sign, result);

            foreach (IVariable var in identifiers.Select(ii => ii.Variable).OrderBy(x => Array.IndexOf(sign.All, x)))
            {
                if (var != null && !IsDefaultVarOutput(var, sign))
                {
                    AddVariable(var, result);
                }
            }

            AddReturnValue(sign, result);

            return result;
        }

        /// <summary>
        /// Adds a "[return]" row with an empty name cell for each variable matched by the
        /// default-output check, but only when its cleaned comment has visible text, so an
        /// uncommented return value adds nothing.
        /// </summary>
        private void AddReturnValue(ISignature sign, QuickTipData result)
        {
            foreach (IVariable var in sign.All)
            {
                if (var != null && IsDefaultVarOutput(var, sign))
                {
                    string comment = string.Empty;
                    if (var.Comment != null)
                    {
                        comment = var.Comment;
                        comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
                        comment = NormalizeAndTrimMultiWhiteSpaces(comment);
                    }

                    if (!string.IsNullOrWhiteSpace(comment))
                    {
                        QuickTipParameterLine returnValLine = new QuickTipParameterLine();
                        result.AddParameterLine(returnValLine);
                        returnValLine.AddParameterCell(new QuickTipParameterCell("[return]", FontStyle.Regular));
                        returnValLine.AddParameterCell(new QuickTipParameterCell(string.Empty, FontStyle.Bold));
                        returnValLine.AddParameterCell(new QuickTipParameterCell(var.Type != null ? var.Type.ToString() : string.Empty, FontStyle.Regular));
                        returnValLine.AddParameterCell(new QuickTipParameterCell(comment, FontStyle.Italic));
                    }
                }
            }
        }

        /// <summary>
        /// Splits only on the space character, drops empty pieces and joins the rest with single
        /// spaces; for example "  a   b " becomes "a b", and an all-space string becomes empty.
        /// Callers turn tabs and line breaks into spaces first and never pass null.
        /// </summary>
        private string NormalizeAndTrimMultiWhiteSpaces(string stInputComment)
        {
            char[] cSpliter = new char[] { ' ' };
            string[] lstSplit = stInputComment.Split(cSpliter, StringSplitOptions.RemoveEmptyEntries);
            string tmpresult = "";
            foreach (string i in lstSplit)
            {
                tmpresult = tmpresult + i + " ";
            }

            tmpresult = tmpresult.Trim();
            return tmpresult;
        }
    }
}
