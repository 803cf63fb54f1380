/*
 * Builds the argument-list text that the input assistant inserts after a call to a program,
 * function block, function, method or action in Structured Text. Each formatter walks a
 * signature's variables, keeps inputs, in-outs and outputs by its own rules, and writes 'name:= '
 * for inputs and in-outs and 'name=> ' for outputs, separated by commas. Once the number of
 * parameters exceeds a threshold, each parameter starts on its own tab-indented line. The program
 * and function block formatter also collects parameters inherited from base signatures and can
 * switch by flag to an output-assignment form; the concrete formatter classes only add a type GUID
 * to a shared base.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Formatter for the arguments of programs and functionblocks.
    /// </summary>
    public class STPrgFBArgumentsFormatter : IInputAssistantArgumentsFormatter2
    {
        /// <summary>
        /// Bit set of FormatterFlags; starts with no flag set.
        /// </summary>
        private FormatterFlags m_flags;

        /// <summary>
        /// Implements <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter.FormatString"/>.
        /// </summary>
        public string FormatString(ISignature signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            LStringBuilder result = new LStringBuilder();
            
            List<IVariable> alArguments = new List<IVariable>();
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();
            // Collects base-first: base signatures are visited before the signature's own
            // variables, so inherited parameters come first in the text.
            GetAllVariables(signature, alArguments, hsRecursionCheck);

            // More than four collected arguments, e.g. five inputs, put each argument on its own
            // line after a newline and a tab.
            bool multiline = alArguments.Count > 4; 
            bool first = true;

            bool addOutputs = GetFlag(FormatterFlags.AddOutputs);
            // AddOutputs changes both the prefix written here and which variables GetAllVariables
            // collected.
            if (addOutputs)
            {
                result.Append(" := (");
            }
            else
            {
                result.Append("(");
            }

            foreach (IVariable var in alArguments)
            {
                // The separator is written before every argument except the first, so the list
                // never ends with a comma.
                if (first)
                    first = false;
                else
                    result.Append(", ");

                if (multiline)
                {
                    result.Append(Environment.NewLine + "\t");
                }

                result.Append(var.OrgName);

                // Outputs use '=>' and all others ':='; a trailing space follows and the value is
                // left empty, e.g. '(a:= , b=> );'.
                if (var.GetFlag(VarFlag.Out))
                {
                    result.Append("=> ");
                }
                else
                {
                    result.Append(":= ");
                }
            }


            // Closes with ');' so the text ends the call statement; the function formatter closes
            // with ')' only.
            result.Append(");");

            return result.ToString();
        }

        /// <summary>
        /// Recursively appends the visible variables of the signature and of its base signatures;
        /// hsRecursionCheck records every visited signature, so an inheritance cycle stops instead
        /// of recursing forever.
        /// </summary>
        private void GetAllVariables(ISignature signature, List<IVariable> alVars, HashSet<ISignature> hsRecursionCheck)
        {
            hsRecursionCheck.Add(signature);

            ISignature signatureBase;
            // Only ISignature2 instances can report a base signature; others contribute only their
            // own variables.
            if (signature is ISignature2)
            {
                signatureBase = APEnvironment.LanguageModelMgr.GetBaseSignature(signature as ISignature2);
                if (signatureBase != null)
                {
                    if (!hsRecursionCheck.Contains(signatureBase ))
                    {
                        GetAllVariables(signatureBase, alVars, hsRecursionCheck);
                    }
                }
            }

            bool addOutputs = GetFlag(FormatterFlags.AddOutputs);
            IVariable[] all = signature.All;
            foreach (IVariable var in all)
            {
                if (VisibilityUtil.IsHiddenVariable(signature, var, GUIHidingFlags.All ))
                    continue;
                // Without AddOutputs: inputs, in-outs and outputs. With AddOutputs: inputs, plus
                // static variables of action blocks that are not properties.
                if (var.GetFlag(VarFlag.In) ||
                    (var.GetFlag(VarFlag.VarIn_Out) && !addOutputs) ||
                    (var.GetFlag(VarFlag.Out) && !addOutputs) ||
                    (var.GetFlag(VarFlag.Static) && signature.POUType == Operator.ActionBlock && 
                      !var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && addOutputs))
                {
                    alVars.Add(var);
                }
            }
        }

        /// <summary>
        /// Set this flag, if all parameters should be written or just those which are not parameters.
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="bSetTrue"></param>
        public void SetFlag(FormatterFlags flag, bool bSetTrue)
        {
            // Setting or clearing changes only the bits of flag and leaves all other flags as they
            // are.
            if (bSetTrue)
            {
                m_flags |= flag;
            }
            else
            {
                m_flags &= ~flag;
            }
        }

        /// <summary>
        /// Get a flag
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool GetFlag(FormatterFlags flag)
        {
            // For a combined flag value this is true only when every one of its bits is set.
            return (m_flags & flag) == flag;
        }
    }

    /// <summary>
    /// Formatter for the arguments of programs.
    /// </summary>
    [TypeGuid("{4FA824C2-D566-44d1-B911-3AC22AC17A97}" )]
    public class STProgramArgumentsFormatter : STPrgFBArgumentsFormatter
    {
    }

    /// <summary>
    /// Formatter for the arguments of functionblocks.
    /// </summary>
    [TypeGuid("{026107CA-1E83-452b-988A-A66F14620C84}" )]
    public class STFunctionBlockArgumentsFormatter : STPrgFBArgumentsFormatter
    {
    }

    /// <summary>
    /// Formatter for the arguments of functions.
    /// </summary>
    public class STFunMethodArgumentsFormatter : IInputAssistantArgumentsFormatter
    {
        /// <summary>
        /// Implements <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter.FormatString"/>.
        /// </summary>
        public string FormatString(ISignature signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            LStringBuilder result = new LStringBuilder();
            
            // The threshold counts the signature's inputs and in-outs, not the written outputs,
            // and includes hidden ones; e.g. three inputs and two in-outs give five, which is more
            // than four.
            bool multiline = signature.Inputs.Length + signature.InOuts.Length > 4; 

            bool first = true;
            result.Append("(");


            IVariable[] all = signature.All;
            foreach (IVariable var in all)
            {
                if (VisibilityUtil.IsHiddenVariable(signature, var, GUIHidingFlags.All ))
                    continue;
                // An output with the same name as the signature itself is left out.
                if (var.GetFlag(VarFlag.Out) && var.Name == signature.Name)
                    continue;
                // Only inputs, in-outs and outputs are written; all other variable kinds are
                // skipped.
                if (!var.GetFlag(VarFlag.In) && !var.GetFlag(VarFlag.VarIn_Out) && !var.GetFlag(VarFlag.Out))
                    continue;

                if (first)
                    first = false;
                else
                    result.Append(", ");

                if (multiline)
                {
                    result.Append(Environment.NewLine + "\t");
                }

                result.Append(var.OrgName);

                if (var.GetFlag(VarFlag.Out))
                {
                    result.Append("=> ");
                }
                else
                {
                    result.Append(":= ");
                }
            }

            // Closes with ')' only, without a semicolon.
            result.Append(")");

            return result.ToString();
        }
    }

    /// <summary>
    /// Formatter for parameter view of FB_INIT, which filters output of PROGRAM or FUNCTION_BLOCK call by BINITRETAINS and BINCOPYCODE
    /// </summary>
    public static class FBInitArgumentsFormatter
    {
        /// <summary>
        /// Implements <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter.FormatString"/>.
        /// </summary>
        public static string FormatString(ISignature signature)
        {
            // Only FB_INIT signatures are formatted; a null signature or any other name throws
            // ArgumentNullException.
            if (signature == null || signature.Name != "FB_INIT")
            {
                throw new ArgumentNullException("signature");
            }
            LStringBuilder result = new LStringBuilder();
            
            // Here the threshold is more than six inputs and in-outs.
            bool multiline = signature.Inputs.Length + signature.InOuts.Length > 6; 

            bool first = true;
            result.Append("(");


            IVariable[] all = signature.All;
            foreach (IVariable var in all)
            {
                // These two parameters are always left out, matched by their upper-case names.
                if (var.Name == "BINITRETAINS" || var.Name == "BINCOPYCODE")
                    continue;
                if (var.GetFlag(VarFlag.Out) && var.Name == signature.Name)
                    continue;
                if (!var.GetFlag(VarFlag.In) && !var.GetFlag(VarFlag.VarIn_Out) && !var.GetFlag(VarFlag.Out))
                    continue;

                if (first)
                    first = false;
                else
                    result.Append(", ");

                if (multiline)
                {
                    result.Append(Environment.NewLine + "\t");
                }

                result.Append(var.OrgName);

                if (var.GetFlag(VarFlag.Out))
                {
                    result.Append("=> ");
                }
                else
                {
                    result.Append(":= ");
                }
            }

            result.Append(")");

            return result.ToString();
        }
    }

    /// <summary>
    /// Formatter for the arguments of functions. 
    /// </summary>
    [TypeGuid("{B0025267-9BFB-4f4c-AD4B-2098381983EE}")]
    public class STFunctionArgumentsFormatter : STFunMethodArgumentsFormatter
    {
    }

    /// <summary>
    /// Formatter for the arguments of methods. 
    /// </summary>
    [TypeGuid("{EBB83E2A-74FB-4a62-96C3-977304005A34}" )]
    public class STMethodArgumentsFormatter : STFunMethodArgumentsFormatter
    {
    }

    /// <summary>
    /// Formatter for the arguments of actions.
    /// </summary>
    [TypeGuid("{CFB34DE8-96C7-4a5d-85F2-2118AA160971}")]
    public class STActionArgumentsFormatter : IInputAssistantArgumentsFormatter
    {
        /// <summary>
        /// Implements <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter.FormatString"/>.
        /// </summary>
        public string FormatString(ISignature signature)
        {
            // Returns '()' for any signature, including null.
            return "()";
        }
    }
}
