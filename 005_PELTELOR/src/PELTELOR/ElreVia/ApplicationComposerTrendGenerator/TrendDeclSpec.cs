/*
 * Defines the layout of a "Trend" declaration section and validates each part of it. The
 * constructor builds one nested spec tree: Trend holds TrendRecording and TrendVariable, with Visu
 * inside TrendRecording and Warning inside TrendVariable, and each section gets its own check
 * callback. Each callback reads definitions by name from the fully resolved section `secFull`. It
 * adds error or warning messages to `args.Messages` at the position of the offending definition,
 * and it returns false if any error was added. Variable references are resolved against
 * `mdclFull.ImplementedBy` through CheckInstanceAccess and CheckVarType, and SecSpecs hands out
 * the tree that the constructor built.
 */
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>Class TrendDeclSpec.</summary>
    public class TrendDeclSpec : IDeclSpec
    {
        /// <summary>
        /// Holds the single top-level Trend spec built in the constructor. SecSpecs returns this
        /// same list instance, so every caller shares it.
        /// </summary>
        private IList<ISecSpec> m_Secs;

        /// <summary>Initializes a new instance of the <see cref="TrendDeclSpec"/> class.</summary>
        public TrendDeclSpec()
        {
            m_Secs = new List<ISecSpec>();
            // The last argument of each CreateSecSpec call is that section's validator: CheckVisu
            // for Visu, CheckTrendRecording for TrendRecording, CheckWarning for Warning,
            // CheckTrendVariable for TrendVariable and CheckTrend for Trend. "Color" is declared
            // both in TrendVariable and in Warning, and each validator looks it up only in its own
            // section. The Warning entries are built as IDefSpec tuples rather than IEntrySpec.
            m_Secs.Add(ACH.SF.CreateSecSpec("Trend", false,
                        Fun.Tuple("UPDATE"),
                        false, "core_Application_Composer.chm::/ac_module_fb_sec_trend.htm",
                        Fun.Tuple<IEntrySpec>(
                            ACH.SF.CreateSecSpec("TrendRecording", false, Fun.Tuple("UPDATE"), true,
                                    Fun.Tuple<IEntrySpec>(
                                        ACH.SF.CreateDefSpec("Task", false, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                        ACH.SF.CreateDefSpec("CycleTime", false, new List<string>(), ACH.TF.GetDefTypeTimeLiteral()),
                                        ACH.SF.CreateDefSpec("LimitType", false, new List<string>(), DTFileLimit.Instance),
                                        ACH.SF.CreateDefSpec("LimitMaximum", false, new List<string>(), ACH.TF.GetDefTypeLiteral()),
                                        ACH.SF.CreateDefSpecFBVar("RecordCondition", false, new List<string>()),
                                        ACH.SF.CreateSecSpec("Visu", false, Fun.Tuple("UPDATE"),
                                                false, Fun.Tuple<IEntrySpec>(
                                                    ACH.SF.CreateDefSpec("VisuPlaceholder", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                                    ACH.SF.CreateDefSpec("VisuTemplate", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                                    ACH.SF.CreateDefSpec("Target", false, new List<string>(), ACH.TF.GetDefTypeStringLiteral())), CheckVisu)), CheckTrendRecording),
                            ACH.SF.CreateSecSpec("TrendVariable", false,
                                    Fun.Tuple("UPDATE"),
                                    true,
                                        Fun.Tuple<IEntrySpec>(
                                            ACH.SF.CreateDefSpecFBVar("Variable", true, new List<string>()),
                                            ACH.SF.CreateDefSpec("TrendRecording", true, new List<string>(), ACH.TF.GetDefTypeId()),
                                            ACH.SF.CreateDefSpecText("Description", false, new List<string>()),
                                            ACH.SF.CreateDefSpec("Color", false, new List<string>(), ACH.TF.GetDefTypeLiteral()),
                                            ACH.SF.CreateDefSpec("GraphType", false, new List<string>(), DTGraphTypeFlag.Instance),
                                            ACH.SF.CreateDefSpec("LineWidth", false, new List<string>(), ACH.TF.GetDefTypeLiteral()),
                                            ACH.SF.CreateDefSpec("LineStyle", false, new List<string>(), DTLineStyleFlag.Instance),
                                            ACH.SF.CreateSecSpec("Warning", false, Fun.Tuple("UPDATE"),
                                                true, Fun.Tuple<IDefSpec>(
                                                                ACH.SF.CreateDefSpec("Limit", true, new List<string>(), ACH.TF.GetDefTypeLiteral()),
                                                                ACH.SF.CreateDefSpec("Color", false, new List<string>(), ACH.TF.GetDefTypeLiteral())), CheckWarning)),
                                CheckTrendVariable)), CheckTrend));
        }

        /// <summary>
        /// Checks the Visu section in two independent steps, a template check and a placeholder
        /// check. It records every problem it finds rather than stopping at the first one.
        /// </summary>
        private bool CheckVisu(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                            ISec sec, ISec secFull)
        {
            bool ret = true;

            IDef vuTemplateDef = DH.GetDef(secFull, "VisuTemplate");
            string templateName = DH.GetDefValue<string>(vuTemplateDef);
            // The template name is checked against the project that owns the declaration. An
            // unknown template sets the result to false and reports the name it could not use.
            if(!VH.IsValidTrendTemplate(mdcl.DeclSyn.Pos.ProjectHandle, templateName))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_NoValidTrendTemplate, templateName), vuTemplateDef.DefSyn.Pos));
            }
            // Runs whether or not the template was valid. Any messages it adds do not change the
            // value this method returns.
            VH.CheckVisuAdditionalElements(mdcl.DeclSyn.Pos.ProjectHandle, templateName, args.Messages, vuTemplateDef.DefSyn.Pos);

            IDef vuPlacholderDef = DH.GetDef(secFull, "VisuPlaceholder");
            string placeholder = DH.GetDefValue<string>(vuPlacholderDef);
            // The prefix test ignores case under the invariant culture. For example,
            // "placeholder_Trend1" is rejected, while "MyPlaceholder_1" passes because the prefix
            // must come first.
            if(placeholder.StartsWith("Placeholder_", true, CultureInfo.InvariantCulture))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, Resources.Err_InvalidPlaceholder, vuPlacholderDef.DefSyn.Pos));
            }
            return ret;
        }

        /// <summary>
        /// Validates one Warning section: its target keyword, its Limit and its Color. Each failure
        /// adds its own error, so one section can report up to three.
        /// </summary>
        private bool CheckWarning(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                    ISec sec, ISec secFull)
        {
            bool ret = true;

            // The target comparison ignores case. For example, "max" or "Min" is accepted, but
            // "Maximum" is rejected.
            if (!GH.StrEqCI(secFull.SecSyn.Target, "MAX")
                && !GH.StrEqCI(secFull.SecSyn.Target, "MIN"))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, Resources.Err_NoValidMinMax, secFull.SecSyn.Pos));
            }

            IDef limitDef = DH.GetDef(secFull, "Limit");
            if (limitDef != null)
            {
                // The parsed float is thrown away; only whether GH.TryParseWarningLimit succeeds
                // matters. A Limit that is absent is not checked here.
                string limitString = DH.GetDefValue<string>(limitDef);
                float limit;
                if (!GH.TryParseWarningLimit(limitString, out limit))
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToParseToFloat, limitString), limitDef.DefSyn.Pos));
                }
            }

            IDef colorDef = DH.GetDef(secFull, "Color");
            if (colorDef != null)
            {
                // The parsed colour integer is also thrown away. The definition only has to be
                // parseable by GH.TryParseColor.
                string colorString = DH.GetDefValue<string>(colorDef);
                int color;
                if (!GH.TryParseColor(colorString, out color))
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToParseToColor, colorString), colorDef.DefSyn.Pos));
                }
                
            }
            return ret;
        }

        /// <summary>
        /// Validates one TrendVariable section. Because `&amp;=` does not short-circuit,
        /// CheckVarType still runs after CheckInstanceAccess has failed, and the later checks also
        /// run regardless.
        /// </summary>
        private bool CheckTrendVariable(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            // Passing null as the type means only existence of the variable is checked here. The
            // type restriction comes from CheckVarType.
            bool ret = CheckInstanceAccess(args, "Variable", null, secFull, mdclFull);
            ret &= CheckVarType(args, "Variable", secFull, mdclFull);

            IDef descriptionDef = DH.GetDef(secFull, "Description");
            if (descriptionDef != null)
            {
                // A Description that resolves to a text-list reference is accepted with a warning.
                // A further warning is added if that row cannot be found in the project. Any other
                // value is an error.
                ITextRef textListRef = DH.GetDefValue<ITextRef>(descriptionDef);
                if(textListRef != null)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Warning, Resources.Warn_DescriptionNotUsed, descriptionDef.DefSyn.Pos));
                    ITextListObject textListObject = null;
                    if(GH.GetTextListRow(mdclFull.DeclSyn.Pos.ProjectHandle, textListRef, out textListObject) == null)
                    {
                        // The text entry is reported as "TextlistName.Id", positioned at the
                        // section rather than at the Description definition.
                        args.Messages.Add(new CMsg(ELogSeverity.Warning, string.Format(Resources.Wrn_TextEntryNotFound, (textListRef.TextlistName + '.' + textListRef.Id)), secFull.SecSyn.Pos));
                    }
                }
                else
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, Resources.Err_NotTextListEntryParsable, descriptionDef.DefSyn.Pos));
                    ret = false;
                }
            }

            IDef colorDef = DH.GetDef(secFull, "Color");
            if (colorDef != null)
            {
                string colorString = DH.GetDefValue<string>(colorDef);
                int color;
                if (!GH.TryParseColor(colorString, out color))
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToParseToColor, colorString), colorDef.DefSyn.Pos));
                }
                
            }

            IDef graphTypeDef = DH.GetDef(secFull, "GraphType");
            // A missing GraphType definition, or one with a null value, is skipped. Otherwise the
            // value must match a defined member of EGraphType.
            if( graphTypeDef != null 
                && graphTypeDef.Value != null
                && !Enum.IsDefined(typeof(EGraphType), graphTypeDef.Value))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_NoValidEnumValue, graphTypeDef.Value), graphTypeDef.DefSyn.Pos));
            }

            IDef linestyleDef = DH.GetDef(secFull, "LineStyle");
            // Uses the same rule as GraphType, applied against EPenStyle.
            if (linestyleDef != null
                && linestyleDef.Value != null
                && !Enum.IsDefined(typeof(EPenStyle), linestyleDef.Value))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_NoValidEnumValue, linestyleDef.Value), linestyleDef.DefSyn.Pos));
            }

            IDef lineWidthDef = DH.GetDef(secFull, "LineWidth");
            if (lineWidthDef != null)
            {
                string lineWidthString = DH.GetDefValue<string>(lineWidthDef);
                int lineWidth = 0;
                // int.TryParse uses the current culture. A value is accepted only if it parses and
                // lies between 1 and 255 inclusive. For example, "0" or "300" gives the range
                // error, and "abc" gives the parse error.
                if(!int.TryParse(lineWidthString, out lineWidth))
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToParseToInt, lineWidthString), lineWidthDef.DefSyn.Pos));
                }
                else if(lineWidth < 1 || lineWidth > 0xff)
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_LineWidthNotInRange, lineWidth), lineWidthDef.DefSyn.Pos));
                }
            }

            return ret;
        }

        /// <summary>
        /// Validates a TrendRecording section. RecordCondition must resolve to a BOOL variable of
        /// the implementing block; LimitMaximum, LimitType and CycleTime are each checked only when
        /// present.
        /// </summary>
        private bool CheckTrendRecording(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                            ISec sec, ISec secFull)
        {
            bool ret = CheckInstanceAccess(args, "RecordCondition", TypeClass.BOOL, secFull, mdclFull);

            IDef limitMaxDef = DH.GetDef(secFull, "LimitMaximum");
            if (limitMaxDef != null)
            {
                string limitMaxString = DH.GetDefValue<string>(limitMaxDef);
                ulong limitMax;
                // ulong.TryParse rejects signs and fractions. For example, "-1" and "10.5" both
                // fail, while "18446744073709551615" is the largest value accepted.
                if (!ulong.TryParse(limitMaxString, out limitMax))
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToParseToInt, limitMaxString), limitMaxDef.DefSyn.Pos));
                }
            }

            IDef limitTypeDef = DH.GetDef(secFull, "LimitType");
            if (limitTypeDef != null
                && !Enum.IsDefined(typeof(FileLimit), limitTypeDef.Value))
            {
                ret = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_NoValidEnumValue, limitTypeDef.Value), limitTypeDef.DefSyn.Pos));
            }

            IDef cycleTimeDef = DH.GetDef(secFull, "CycleTime");
            if( cycleTimeDef != null )
            {
                TimeSpan cycle = DH.GetDefValue<TimeSpan>(cycleTimeDef);

                try
                {
                    // Convert.ToUInt32(double) rounds and throws OverflowException outside the
                    // UInt32 range, and the converted number itself is discarded. For example, a
                    // cycle of 50 days is 4,320,000,000 ms, which is above 4,294,967,295 and so is
                    // reported. A cycle of -1 ms is also reported.
                    Convert.ToUInt32(cycle.TotalMilliseconds);
                }
                catch(OverflowException)
                {
                    ret = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_UnableToConvertToMs, cycleTimeDef.Value), cycleTimeDef.DefSyn.Pos));
                }
            }

            return ret;
        }

        /// <summary>
        /// The top-level Trend section adds no checks of its own. All validation lives in the
        /// nested section callbacks.
        /// </summary>
        private bool CheckTrend(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                    ISec sec, ISec secFull)
        {
            return true;
        }

        /// <summary>
        /// Finds the definition named `stDef` in the section's entries and resolves its instance
        /// access in `mdcl.ImplementedBy`. A missing definition passes. When `type` is given, the
        /// variable's compiled type class must equal it exactly.
        /// </summary>
        private bool CheckInstanceAccess(IAnalyzerArgs args, string stDef, TypeClass? type, ISec secFull, IMDecl mdcl)
        {
            IDef varDef = DH.GetDef(stDef, secFull.Entries);
            if( varDef != null )
            {
                IInstanceAccess instAccess = DH.GetDefValue<IInstanceAccess>(varDef);
                IVar instAccessVar = ACH.CH.FindVar(mdcl.ImplementedBy, instAccess);
                if( instAccessVar == null )
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_CanNotFindInstanceAccesVar_2, instAccess.ToString(), mdcl.ImplementedBy.Name), varDef.DefSyn.Pos));
                    return false;
                }
                else if(type != null && ((IVar2)instAccessVar).TypeCI(args.CompileInfo).LMMType.Class != type.Value)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_InstVarNotOfNeededType_3, instAccess.ToString(), type.ToString(), stDef), varDef.DefSyn.Pos));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resolves the variable in the same way as CheckInstanceAccess, then rejects it if its
        /// type class is null or not one of the traceable classes listed in TypeIsNotTracable.
        /// </summary>
        private bool CheckVarType(IAnalyzerArgs args, string stDef, ISec secFull, IMDecl mdcl)
        {
            IDef varDef = DH.GetDef(stDef, secFull.Entries);
            if (varDef != null)
            {
                IInstanceAccess instAccess = DH.GetDefValue<IInstanceAccess>(varDef);
                IVar instAccessVar = ACH.CH.FindVar(mdcl.ImplementedBy, instAccess);
                if (instAccessVar == null)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_CanNotFindInstanceAccesVar_2, instAccess.ToString(), mdcl.ImplementedBy.Name), varDef.DefSyn.Pos));
                    return false;
                }

                TypeClass? type = ((IVar2)instAccessVar).TypeCI(args.CompileInfo).LMMType.Class;
                // type.ToString() on a null TypeClass? yields an empty string, so the message
                // shows no type name in that case.
                if(type == null || TypeIsNotTracable(type.Value)) //case BIT case STRING, WSTRING case ENUM
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Resources.Err_InstVarWrongType, instAccess.ToString(), type.ToString()), varDef.DefSyn.Pos));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only for the twelve listed integer and real classes, and true for
        /// everything else. For example, BOOL, LINT, LWORD and STRING all count as not traceable,
        /// so CheckVarType rejects them.
        /// </summary>
        private bool TypeIsNotTracable(TypeClass type)
        {
            switch (type)
            {
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                case TypeClass.SINT:
                case TypeClass.INT:
                case TypeClass.DINT:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                case TypeClass.ULINT:
                case TypeClass.REAL:
                case TypeClass.LREAL:
                    return false;
            }
            return true;
        }

        /// <value>The decl creators.</value>
        public IList<IExtensionDeclCreator> DeclCreators
        {
            // Each read builds a new list holding a new TrendExtensionDeclCreator, so instances
            // are not shared between callers.
            get
            {
                return new List<IExtensionDeclCreator>(
                    Fun.Tuple(new TrendExtensionDeclCreator()));
            }
        }

        /// <summary>Gets the sec specs.</summary>
        /// <value>The sec specs.</value>
        public IList<ISecSpec> SecSpecs
        {
            get
            {
                return m_Secs;
            }
        }

        /// <summary>
        /// Declaration-level check that always passes. Errors can only come from the section
        /// callbacks registered in the constructor.
        /// </summary>
        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }
    }
}
