/*
 * Declares the layout of an alarm declaration section and validates what a declaration puts in it.
 * The constructor builds one section specification named Alarm, with SetAlarm (latch, message and
 * seven alternative condition sub-sections) and EmbeddedAlarmVisu nested inside it, and passes one
 * of the private Check methods with each section as a delegate. Each check method receives the
 * mdcl and mdclFull declarations and the sec and secFull sections, reads entries from secFull,
 * adds error or warning CMsg entries to args.Messages, and returns false when it records an error.
 * The checks combine helper results with &=, so every helper still runs after an earlier failure
 * and all problems are reported in one pass. The only state is m_Secs, built once in the
 * constructor and returned as-is by SecSpecs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities.Enums;


namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// Alarm DeclSpec.
    /// </summary>
    public class AlarmDeclSpec : IDeclSpec
    {
        #region Members
        /// <summary>
        /// Holds the section specification tree. It is filled once in the constructor, and SecSpecs
        /// returns this same list instance rather than a copy.
        /// </summary>
        private IList<ISecSpec> m_Secs;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor of AlarmDeclSpec.
        /// </summary>
        public AlarmDeclSpec()
        {
            m_Secs = new List<ISecSpec>();
            // The Alarm section is the single top-level entry, and all other sections are nested
            // in its child tuple. Each CreateSecSpec call gets a name, two boolean flags, a tuple
            // holding "UPDATE", its child entries, and the Check method that validates it.
            // SetAlarm, LatchVar and Messages pass true as the second flag. Alarm, the condition
            // sections and EmbeddedAlarmVisu pass false.
            m_Secs.Add(ACH.SF.CreateSecSpec(
                "Alarm", false, Fun.Tuple("UPDATE"), false,
                Fun.Tuple(
                    ACH.SF.CreateSecSpec("SetAlarm", false, Fun.Tuple("UPDATE"), true,
                        Fun.Tuple<IEntrySpec>(ACH.SF.CreateDefSpec("Class", true, new List<string>(), ACH.TF.DefTypeQId),
                            ACH.SF.CreateDefSpec("Message", true, new List<string>(), ACH.TF.GetDefTypeTextListEntry()),
                            ACH.SF.CreateDefSpecFBVar("LatchVar1", false, new List<string>()),
                            ACH.SF.CreateDefSpecFBVar("LatchVar2", false, new List<string>()),
                            ACH.SF.CreateDefSpecFBVar("Deactivation", false, new List<string>()),
                            ACH.SF.CreateDefSpec("PendingTime", false, new List<string>(), ACH.TF.GetDefTypeTimeLiteral()),
                            ACH.SF.CreateDefSpec("HigherPrioAlarm", false, new List<string>(),
                                ACH.TF.GetDefTypeId()),
                            ACH.SF.CreateDefSpec("ModuleCalls", false, new List<string>(), DTCallFlags.Instance),
                            ACH.SF.CreateSecSpec("LatchVar", false, Fun.Tuple("UPDATE"), true,
                                Fun.Tuple(
                                    ACH.SF.CreateDefSpecFBVar("LatchVar", true, new List<string>()),
                                    ACH.SF.CreateDefSpec("Number", true, new List<string>(), ACH.TF.GetDefTypeLiteral())),
                                CheckLatchVar),
                            ACH.SF.CreateSecSpec("Messages", false, Fun.Tuple("UPDATE"), true,
                                Fun.Tuple(
                                    ACH.SF.CreateDefSpecText("Message", true, new List<string>()),
                                    ACH.SF.CreateDefSpec("Number", true, new List<string>(), ACH.TF.GetDefTypeLiteral())),
                                CheckMessages),
                            ACH.SF.CreateSecSpec("UpperLimit", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("IncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("UpperExpression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("Hysteresis", false, new List<string>(), ACH.TF.GetDefTypeLiteral())
                                    ), CheckUpperLimit),
                            ACH.SF.CreateSecSpec("LowerLimit", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("IncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("LowerExpression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("Hysteresis", false, new List<string>(), ACH.TF.GetDefTypeLiteral())
                                    ), CheckLowerLimit),
                            ACH.SF.CreateSecSpec("InsideRange", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("AreaLow", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("LowIncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("HighIncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("AreaHigh", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("Hysteresis", false, new List<string>(), ACH.TF.GetDefTypeLiteral())
                                    ), CheckInsideRange),
                            ACH.SF.CreateSecSpec("OutsideRange", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("AreaLow", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("LowIncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("HighIncludeBorder", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("AreaHigh", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("Hysteresis", false, new List<string>(), ACH.TF.GetDefTypeLiteral())
                                    ), CheckOutsideRange),
                            ACH.SF.CreateSecSpec("Digital", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral()),
                                    ACH.SF.CreateDefSpec("Equal", true, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                                    ACH.SF.CreateDefSpec("EqualsExpression", true, new List<string>(),
                                        ACH.TF.GetDefTypeStringLiteral())
                                    ), CheckDigital),
                            ACH.SF.CreateSecSpec("Change", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple(ACH.SF.CreateDefSpec("Expression", true, new List<string>(), ACH.TF.GetDefTypeStringLiteral())),
                                CheckChange),
                            ACH.SF.CreateSecSpec("Event", false, Fun.Tuple("UPDATE"), false,
                                Fun.Tuple<IDefSpec>(),
                                CheckEvent)
                            ),
                        CheckSetAlarm),
                    ACH.SF.CreateSecSpec("EmbeddedAlarmVisu", false, Fun.Tuple("UPDATE"), false,
                        Fun.Tuple<IEntrySpec>(ACH.SF.CreateDefSpec("Placeholder", true, new List<string>(),
                                ACH.TF.GetDefTypeId()),
                            ACH.SF.CreateDefSpec("VisuTemplate", true, new List<string>(), ACH.TF.DefTypeQId),
                            ACH.SF.CreateDefSpecFBVar("AcknowledgeVar", false, new List<string>()),
                            ACH.SF.CreateDefSpecFBVar("AcknowledgeVisible", false, new List<string>()),
                            ACH.SF.CreateDefSpecFBVar("ShowHistory", false, new List<string>()),
                            ACH.SF.CreateDefSpec("CreateAlarmBanner", false, new List<string>(), ACH.TF.GetDefTypeBoolFlag()),
                            ACH.SF.CreateDefSpec("FilterCriteria", false, new List<string>(), DTFilterCriteriaType.Instance),
                            ACH.SF.CreateDefSpec("PriorityRange", false, new List<string>(), DTRange.Instance),
                            ACH.SF.CreateDefSpec("AlarmClasses", false, new List<string>(), DTAlarmClassList.Instance)
                            ),
                        CheckEmbeddedVisu)),
                CheckAlarm));
        }
        #endregion

        #region Methods
        #region check functions
        /// <summary>
        /// Validator for the outer Alarm section. It performs no checks and returns true, so all
        /// validation happens in the nested section checks.
        /// </summary>
        private bool CheckAlarm(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            return bOk;
        }

        /// <summary>
        /// Validates one numbered LatchVar sub-section. The referenced variable must resolve in the
        /// implementing declaration, with any type allowed. Number must be an integer from 1 to 10
        /// inclusive.
        /// </summary>
        private bool CheckLatchVar(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            // Passing null as the type means only the variable's existence is checked, not its
            // type class.
            bOk &= CheckInstanceAccess(args, "LatchVar", null, secFull, mdclFull);

            IDef difNumber = DH.GetDef("Number", secFull.Entries);
            int iNum;
            // The value is converted with ToString before parsing, so any value whose text form is
            // an integer, such as "3", is accepted.
            if (Int32.TryParse(difNumber.Value.ToString(), out iNum))
            {
                // The lower and upper tests exclude each other. For example, 0 or -2 records
                // Err_NumberLatchTooSmall, 11 records Err_NumberLatchTooBig, and 1 through 10
                // pass.
                if (iNum <= 0)
                {
                    bOk = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error,
                        String.Format(Strings.Err_NumberLatchTooSmall, iNum), difNumber.DefSyn.Pos));
                }
                if (iNum > 10)
                {
                    bOk = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error,
                        String.Format(Strings.Err_NumberLatchTooBig, iNum), difNumber.DefSyn.Pos));
                }
            }
            else
            {
                // Non-integer text such as "abc" records Err_NumberNoInt, quoting the raw text at
                // the Number entry's position.
                bOk = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error,
                    String.Format(Strings.Err_NumberNoInt, difNumber.Value.ToString()), difNumber.DefSyn.Pos));
            }

            return bOk;
        }

        /// <summary>
        /// Validates one Messages sub-section. Message must be readable as a text list reference,
        /// and Number must be an integer greater than 1.
        /// </summary>
        private bool CheckMessages(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            var dfText = DH.GetDefValue<ITextRef>("Message", secFull.Entries);
            // A null here means the Message value could not be read as ITextRef, which is an
            // error. A readable reference whose text list row is not found only produces a warning
            // and leaves bOk true.
            if (dfText != null)
            {
                ITextListObject txo = null;
                if (GH.GetTextListRow(mdclFull.DeclSyn.Pos.ProjectHandle, dfText, out txo) == null)
                {
                    // The warning names the entry as TextlistName.Id; a list "Alarms" with id
                    // "Msg1" is shown as "Alarms.Msg1".
                    args.Messages.Add(new CMsg(ELogSeverity.Warning, String.Format(Strings.Wrn_TextEntryNotFound_1, dfText.TextlistName + "." + dfText.Id), secFull.SecSyn.Pos));
                }
            }
            else
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_NotTextListEntryParsable, secFull.SecSyn.Pos));
                bOk = false;
            }

            IDef difNumber = DH.GetDef("Number", secFull.Entries);
            int iNum;
            if (Int32.TryParse(difNumber.Value.ToString(), out iNum))
            {
                // This bound is stricter than the one for latch numbers: 1 is rejected, so the
                // smallest accepted value is 2. No upper bound is checked.
                if (iNum <= 1)
                {
                    bOk = false;
                    args.Messages.Add(new CMsg(ELogSeverity.Error,
                        String.Format(Strings.Err_NumberMessageTooSmall_1, iNum), difNumber.DefSyn.Pos));
                }
            }
            else
            {
                bOk = false;
                args.Messages.Add(new CMsg(ELogSeverity.Error,
                    String.Format(Strings.Err_NumberNoInt, difNumber.Value.ToString()), difNumber.DefSyn.Pos));
            }


            return bOk;
        }

        /// <summary>
        /// Validates the SetAlarm section in this order: the alarm class must exist, Message must
        /// be a text reference, exactly one condition sub-section must be present, the latch and
        /// deactivation variables must resolve, the module call flags are checked against the
        /// declaration, and numbered LatchVar sub-sections must not repeat a number.
        /// </summary>
        private bool CheckSetAlarm(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            bool bClassFound = false;
            // Class holds a dotted path. The last component is the class name and any leading
            // components form a library namespace path. For example, Lib.Classes.Error gives class
            // Error in namespace Lib.Classes, while a bare Error is looked up in the declaration's
            // own project.
            var dpPath = DH.GetDefValue<DPath>("Class", secFull.Entries);
            // Components is indexed at NumComponents - 1, so the Class path must contain at least
            // one component.
            string stClassName = dpPath.Components[dpPath.NumComponents - 1];
            dpPath = DPath.SubPath(dpPath, 0, dpPath.NumComponents - 1);
            int? iProjHandle;
            if (dpPath.NumComponents > 0)
            {
                // The ?. leaves iProjHandle null when no project matches the namespace path. The
                // search is then skipped and the class is reported as missing.
                iProjHandle =
                    ACH.PCU.GetProjectByLibNamespacePath(mdclFull.DeclSyn.Pos.ProjectHandle, dpPath.ToString())?.Handle;
            }
            else
            {
                iProjHandle = mdclFull.DeclSyn.Pos.ProjectHandle;
            }

            if (iProjHandle.HasValue)
            {
                // Every object in that project carrying the class name is a candidate. Only one
                // without a parent (ParentObjectGuid is Guid.Empty) whose type is assignable to
                // IAlarmClassTemplateObject counts, and the first such match ends the loop.
                foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(iProjHandle.Value, stClassName))
                {
                    var moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle.Value, guid);
                    if (moStub.ParentObjectGuid == Guid.Empty &&
                        typeof(IAlarmClassTemplateObject).IsAssignableFrom(moStub.ObjectType))
                    {
                        bClassFound = true;
                        break;
                    }
                }
            }

            // A missing class is an error reported at the section position, naming only the last
            // path component.
            if (!bClassFound)
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, String.Format(Strings.Err_MissingAlarmClassTemp_1, stClassName),
                    secFull.SecSyn.Pos));
                bOk = false;
            }

            // bOk has already been set false above when the class is missing, so this line repeats
            // that result.
            bOk &= bClassFound;

            var dfText = DH.GetDefValue<ITextRef>("Message", secFull.Entries);
            if (dfText != null)
            {
                ITextListObject txo = null;
                if (GH.GetTextListRow(mdclFull.DeclSyn.Pos.ProjectHandle, dfText, out txo) == null)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Warning, String.Format(Strings.Wrn_TextEntryNotFound_1, dfText.TextlistName + "." + dfText.Id), secFull.SecSyn.Pos));
                }
            }
            else
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_NotTextListEntryParsable, secFull.SecSyn.Pos));
                bOk = false;
            }

            // Counts how many of the seven condition sub-sections are present. An alarm needs
            // exactly one.
            int iSecCount = 0;
            ISec secUpperLimit = DH.GetSec("UpperLimit", secFull.Entries);
            iSecCount += (secUpperLimit != null) ? 1 : 0;
            ISec secLowerLimit = DH.GetSec("LowerLimit", secFull.Entries);
            iSecCount += (secLowerLimit != null) ? 1 : 0;
            ISec secInsideRange = DH.GetSec("InsideRange", secFull.Entries);
            iSecCount += (secInsideRange != null) ? 1 : 0;
            ISec secOutsideRange = DH.GetSec("OutsideRange", secFull.Entries);
            iSecCount += (secOutsideRange != null) ? 1 : 0;
            ISec secDigital = DH.GetSec("Digital", secFull.Entries);
            iSecCount += (secDigital != null) ? 1 : 0;
            ISec secChange = DH.GetSec("Change", secFull.Entries);
            iSecCount += (secChange != null) ? 1 : 0;
            ISec secEvent = DH.GetSec("Event", secFull.Entries);
            iSecCount += (secEvent != null) ? 1 : 0;

            // Zero condition sections records Err_AtLeastOneAlarmTypeSection.
            if (iSecCount == 0)
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_AtLeastOneAlarmTypeSection, secFull.SecSyn.Pos));
                bOk = false;
            }
            else if (iSecCount > 1)
            {
                // When more than one is present, the message goes to the first non-null section in
                // the fixed order UpperLimit, LowerLimit, InsideRange, OutsideRange, Digital,
                // Change, Event. For example, Digital plus Event is reported at the Digital
                // section.
                var secDouble = secUpperLimit ?? (secLowerLimit ?? (secInsideRange ?? (secOutsideRange ?? (secDigital ?? (secChange ?? secEvent)))));
                args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_OnlyOneAlarmTypeSection, secDouble.SecSyn.Pos));
                bOk = false;
            }

            // check lachvariables
            bOk &= CheckInstanceAccess(args, "LatchVar1", null, secFull, mdclFull);
            // LatchVar1 and LatchVar2 accept a variable of any type, while Deactivation must have
            // type class Bool.
            bOk &= CheckInstanceAccess(args, "LatchVar2", null, secFull, mdclFull);
            bOk &= CheckInstanceAccess(args, "Deactivation", TypeClass.Bool, secFull, mdclFull);

            // When there is no ModuleCalls entry, the flags count as None and all module call
            // checks below are skipped.
            IDef dfModuleCalls = DH.GetDef("ModuleCalls", secFull.Entries);
            // The entry value is cast directly to EModuleAlarmCallFlags, so it must hold a boxed
            // value of that enum type.
            EModuleAlarmCallFlags moduleCalls = (dfModuleCalls != null)
                ? (EModuleAlarmCallFlags)dfModuleCalls.Value
                : EModuleAlarmCallFlags.None;
            if (moduleCalls != EModuleAlarmCallFlags.None)
            {
                // Requesting calls from children while the declaration has a std.Toplevel section
                // is only a warning; bOk is unchanged.
                if ((moduleCalls & EModuleAlarmCallFlags.GetCallFromChildren) != 0 &&
                    DH.GetSec("std.Toplevel", mdclFull) != null)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Warning,
                        string.Format(Strings.Wrn_ModuleCallsParentButToplevel_1, mdclFull.DeclSyn.ModuleName.Name),
                        secFull.SecSyn.Pos));
                }

                // check it is implementing the interface
                IDecl itfModuleAlarm = args.CompileInfo.FindDeclaration(secFull.SecSyn.Pos.ProjectHandle,
                    secFull.SecSyn.Pos.ObjectGuid, STR_ITFMODULEALARMING);
                // A warning is given if the interface named by STR_ITFMODULEALARMING is not found,
                // if mdcl has no implementing declaration, or if mdclFull's implementation does
                // not implement the interface. None of these cases affects bOk.
                if (itfModuleAlarm == null || mdcl.ImplementedBy == null ||
                    !args.CompileInfo.ImplementsInterface(mdclFull.ImplementedBy, itfModuleAlarm))
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Warning, string.Format(Strings.Wrn_NotImplementsModAlarmItf_2, secFull.SecSyn.Target, STR_ITFMODULEALARMING), secFull.SecSyn.Pos));
                }
            }

            // The LatchVar sub-sections are the numbered form of latch variables. Using them
            // together with LatchVar1 or LatchVar2 only produces a warning.
            IEnumerable<ISec> secs = DH.GetSecs("LatchVar", secFull.Entries);
            if (secs != null && !Fun.IsEmpty(secs))
            {
                // there are old and new latch vars, something is mixed up
                {
                    IDef difLatchVar1 = DH.GetDef("LatchVar1", secFull.Entries);
                    IDef difLatchVar2 = DH.GetDef("LatchVar2", secFull.Entries);
                    if (difLatchVar1 != null || difLatchVar2 != null)
                    {
                        // The warning points at LatchVar1 when it is present, and otherwise at
                        // LatchVar2.
                        args.Messages.Add(new CMsg(ELogSeverity.Warning, Strings.Wrn_OldAndNewLatchVars,
                            (difLatchVar1  != null)? difLatchVar1.DefSyn.Pos : difLatchVar2.DefSyn.Pos));
                    }
                }

                // Collects the latch numbers already seen in this SetAlarm section, so that a
                // repeated number can be reported.
                var laUsedNumbers = new List<int>();
                foreach (ISec secLatch in secs)
                {
                    IDef difNumber = DH.GetDef("Number",secLatch.Entries);
                    // The parse result is discarded. Unparsable text leaves iNum at 0 and is
                    // skipped by the iNum > 0 test; CheckLatchVar, registered for each LatchVar
                    // section, reports such values.
                    Int32.TryParse(difNumber.Value.ToString(), out var iNum);
                    if (iNum > 0)
                    {
                        // For example, numbers 1, 2, 1 record one Err_NumberLatchNotUnique at the
                        // third section's Number entry, and the repeated 1 is not added to the
                        // list again.
                        if (laUsedNumbers.Contains(iNum))
                        {
                            args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_NumberLatchNotUnique,
                                difNumber.DefSyn.Pos));
                            bOk = false;
                        }
                        else
                        {
                            laUsedNumbers.Add(iNum);
                        }
                    }
                }
            }

            return bOk;
        }

        /// <summary>
        /// Upper limit uses the shared limit check, with UpperExpression as the threshold entry.
        /// </summary>
        private bool CheckUpperLimit(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckLimit(args, "UpperExpression",mdclFull, secFull);
        }

        /// <summary>
        /// Lower limit uses the same check, with LowerExpression as the threshold entry.
        /// </summary>
        private bool CheckLowerLimit(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckLimit(args, "LowerExpression", mdclFull, secFull);
        }

        /// <summary>
        /// Validates the monitored Expression, the given threshold expression and the optional
        /// Hysteresis. All three checks run even when an earlier one fails, so each problem gets
        /// its own message.
        /// </summary>
        private bool CheckLimit(IAnalyzerArgs args, string stLimitExpr, IMDecl mdclFull, ISec secFull)
        {
            bool bOk = true;
            bOk &= CheckExpression(args, "Expression", secFull, mdclFull);
            bOk &= CheckExpression(args, stLimitExpr, secFull, mdclFull);
            bOk &= CheckHysteresis(args, mdclFull, secFull);
            return bOk;
        }

        /// <summary>
        /// Hysteresis is optional, and nothing is checked when its string value is null. A present
        /// value is evaluated through FromConstantExpression in the context of the implementing
        /// declaration. Only a long or double result passes; any other result, including null,
        /// records an error at the Hysteresis entry.
        /// </summary>
        private static bool CheckHysteresis(IAnalyzerArgs args, IMDecl mdclFull, ISec secFull)
        {
            bool bOk = true;
            IDef dfHyst = DH.GetDef("Hysteresis", secFull.Entries);
            string stHyst = DH.GetDefValue<string>(dfHyst);
            if (stHyst != null)
            {
                object hyst = ACH.CI.FromConstantExpression(mdclFull.ImplementedBy, stHyst);
                if (!(hyst is long) && !(hyst is double))
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_HystOnlyIntsAllowed, dfHyst.DefSyn.Pos));
                    bOk = false;
                }
            }

            return bOk;
        }

        /// <summary>
        /// Inside and outside ranges are validated identically through CheckRange.
        /// </summary>
        private bool CheckInsideRange(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckRange(args, mdclFull, secFull);
        }

        private bool CheckOutsideRange(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckRange(args, mdclFull, secFull);
        }

        /// <summary>
        /// Checks Expression, AreaLow and AreaHigh as alarm expressions, plus the optional
        /// Hysteresis. LowIncludeBorder and HighIncludeBorder are not inspected, and AreaLow is not
        /// compared with AreaHigh.
        /// </summary>
        private bool CheckRange(IAnalyzerArgs args, IMDecl mdclFull, ISec secFull)
        {
            bool bOk = true;

            bOk &= CheckExpression(args, "Expression", secFull, mdclFull);
            bOk &= CheckExpression(args, "AreaLow",secFull, mdclFull);
            bOk &= CheckExpression(args, "AreaHigh", secFull, mdclFull);
            bOk &= CheckHysteresis(args, mdclFull, secFull);

            return bOk;
        }

        /// <summary>
        /// Checks the monitored expression and the EqualsExpression it is compared with. The Equal
        /// flag is not inspected.
        /// </summary>
        private bool CheckDigital(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            bOk &= CheckExpression(args, "Expression", secFull, mdclFull);
            bOk &= CheckExpression(args, "EqualsExpression", secFull, mdclFull);

            return bOk;
        }

        /// <summary>
        /// A Change section has only its monitored expression to check.
        /// </summary>
        private bool CheckChange(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckExpression(args, "Expression", secFull, mdclFull);
        }

        /// <summary>
        /// Event sections declare no entries, so there is nothing to validate and the check returns
        /// true.
        /// </summary>
        private bool CheckEvent(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }
        /// <summary>
        /// Reads the named entry as a string and passes it to PrepareAlarmExpression with the
        /// primary project and the given declaration. A null value or a failed preparation records
        /// Err_ProblemsPreparingExpression_1 with the returned compile flag and returns false. The
        /// prepared output in stExprOut is not used further; only success or failure matters here.
        /// </summary>
        private bool CheckExpression(IAnalyzerArgs args, string stDef, ISec secFull, IMDecl mdcl)
        {
            var dfExpression = DH.GetDef(stDef, secFull.Entries);
            string stExpression = DH.GetDefValue<string>(dfExpression);
            // Both outputs start as empty strings. When stExpression is null, the ||
            // short-circuits, preparation is skipped, and the error message is formatted with an
            // empty compile flag.
            string stExprOut="";
            string compileFlag = "";
            if(stExpression == null || !EH.PrepareAlarmExpression(GH.PrimaryProject, stExpression, mdcl, out stExprOut, out compileFlag))
            {
                // The error is placed at the entry's own position rather than the section's, so
                // the message points at the faulty expression.
                args.Messages.Add(new CMsg(ELogSeverity.Error, string.Format(Strings.Err_ProblemsPreparingExpression_1, compileFlag), dfExpression.DefSyn.Pos));
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// An absent entry passes. A present one must name a variable that can be found in
        /// mdcl.ImplementedBy. When a type is given, the variable's type class must equal it. Each
        /// failure records an error at the section position and returns false at once, so at most
        /// one message comes from each call.
        /// </summary>
        private bool CheckInstanceAccess(IAnalyzerArgs args, string stDef, TypeClass? type, ISec secFull, IMDecl mdcl)
        {
            IDef dfLV = DH.GetDef(stDef, secFull.Entries);
            if (dfLV != null)
            {
                IInstanceAccess ia = DH.GetDefValue<IInstanceAccess>(dfLV);
                IVar var = ACH.CH.FindVar(mdcl.ImplementedBy, ia);
                if (var == null)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error,
                        string.Format(Strings.Err_CanNotFindInstanceAccesVar_2, ia.ToString(),
                            mdcl.ImplementedBy.Name), secFull.SecSyn.Pos));
                    return false;
                }
                else if (type != null && ((IVar2)var).TypeCI(args.CompileInfo).LMMType.Class != type)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error,
                        string.Format(Strings.Err_InstVarNotOfNeededType_3, ia.ToString(), type.ToString(), stDef),
                        secFull.SecSyn.Pos));
                    return false;
                }
            }

            return true;
        }
        
        
        /// <summary>
        /// Validates the EmbeddedAlarmVisu section. The template must be found and be an embedded
        /// alarm visu template, and the three flag variables must be Bool. Banner and filter
        /// settings are checked against each other, listed alarm classes must exist, and the
        /// template's interface variables must match the configured entries.
        /// </summary>
        private bool CheckEmbeddedVisu(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            var stPlaceholder = DH.GetDefValue<string>("Placeholder", secFull.Entries);
            // The dotted path is turned back into a dot-separated string, which is used for the
            // lookup and in the error messages.
            var stVisuTempl = DH.GetDefValue<DPath>("VisuTemplate", secFull.Entries).ToString(".");
            IVisualObject voTemplate = null;

            voTemplate = VH.FindVisu(mdclFull.DeclSyn.Pos.ProjectHandle, Guid.Empty, stVisuTempl);
            // voTemplate stays null when the template is not found. CheckEmbeddedVisuVariables
            // then returns true, so a missing template produces only this one not-found error.
            if (voTemplate == null)
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, String.Format(Strings.Err_CouldNotFindVisu_1, stVisuTempl), secFull.SecSyn.Pos));
                bOk = false;
            }
            else if (!VH.IsEmbeddedAlarmVisuTemplate(voTemplate))
            {
                args.Messages.Add(new CMsg(ELogSeverity.Error, String.Format(Strings.Err_AlarmVisuNoTemplate, stVisuTempl), secFull.SecSyn.Pos));
                bOk = false;
            }

            // All three variables must have type class Bool. Each one is checked only if its entry
            // is present.
            bOk &= CheckInstanceAccess(args, "AcknowledgeVar", TypeClass.Bool, secFull, mdclFull);
            bOk &= CheckInstanceAccess(args, "AcknowledgeVisible", TypeClass.Bool, secFull, mdclFull);
            bOk &= CheckInstanceAccess(args, "ShowHistory", TypeClass.Bool, secFull, mdclFull);

            var difCreateBanner = DH.GetDef("CreateAlarmBanner", secFull.Entries);
            var difFilterCrit = DH.GetDef("FilterCriteria", secFull.Entries);

            // The XOR is true only when exactly one of CreateAlarmBanner and FilterCriteria is
            // given. The error fires only when that one is CreateAlarmBanner set to true. So
            // CreateAlarmBanner TRUE alone is rejected, while CreateAlarmBanner FALSE alone,
            // FilterCriteria alone, or both together pass.
            if ((difCreateBanner != null) ^ (difFilterCrit != null))
            {
                if ((difCreateBanner != null) && (bool)difCreateBanner.Value)
                {
                    args.Messages.Add(new CMsg(ELogSeverity.Error, Strings.Err_AlarmBannerOrFilterCriteria, secFull.SecSyn.Pos));
                    bOk = false;
                }
            }

            var difAlarmClasses = DH.GetDef("AlarmClasses", secFull.Entries);
            if (difAlarmClasses != null)
            {
                // Each listed path is resolved like the SetAlarm Class entry: the last component
                // is the class name and the rest is a library namespace path. The value is cast
                // with as, so it must be an IList<string>.
                foreach (string stClassPath in difAlarmClasses.Value as IList<string>)
                {
                    // check if such alarmclasses exist...
                    bool bClassFound = false;
                    // The path is split on '.', so "Lib.Error" gives namespace Lib and class
                    // Error.
                    var dpPath = new DPath(stClassPath, '.');
                    string stClassName = dpPath.Components[dpPath.NumComponents - 1];
                    dpPath = DPath.SubPath(dpPath, 0, dpPath.NumComponents - 1);
                    int? iProjHandle;
                    if (dpPath.NumComponents > 0)
                    {
                        iProjHandle =
                            ACH.PCU.GetProjectByLibNamespacePath(mdclFull.DeclSyn.Pos.ProjectHandle, dpPath.ToString())?.Handle;
                    }
                    else
                    {
                        iProjHandle = mdclFull.DeclSyn.Pos.ProjectHandle;
                    }

                    if (iProjHandle.HasValue)
                    {
                        foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(iProjHandle.Value, stClassName))
                        {
                            var moStub =
                                APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle.Value, guid);
                            if (moStub.ParentObjectGuid == Guid.Empty &&
                                typeof(IAlarmClassTemplateObject).IsAssignableFrom(moStub.ObjectType))
                            {
                                bClassFound = true;
                                break;
                            }
                        }

                        // A missing class here adds an error message but does not change bOk.
                        if (!bClassFound)
                        {
                            args.Messages.Add(new CMsg(ELogSeverity.Error,
                                String.Format(Strings.Err_MissingAlarmClassTemp_1,
                                    stClassName),
                                secFull.SecSyn.Pos));
                        }
                    }
                    else
                    {
                        // A namespace path that matches no project records an error, fails the
                        // check, and stops processing the remaining class paths.
                        args.Messages.Add(new CMsg(ELogSeverity.Error,
                            String.Format(Strings.Err_CouldNotFindProjectWithNamespace,
                                $"{dpPath}"),
                            secFull.SecSyn.Pos));
                        bOk = false;
                        break;
                    }
                }
            }

            // The banner flag defaults to false when CreateAlarmBanner is absent. It decides
            // whether AcknowledgeVisible and ShowHistory take part in the interface match.
            bOk &= CheckEmbeddedVisuVariables(args, voTemplate, secFull, (difCreateBanner != null)? (bool)difCreateBanner.Value : false);

            return bOk;
        }

        /// <summary>
        /// Matches the template's interface variables against the configured entries. Each
        /// configured entry claims one BOOL variable of kind VAR with a fixed name, compared
        /// ignoring case, and removes it from a working list. A claimed variable that is missing is
        /// an error, and any variable left in the list afterwards is also an error. The template
        /// must therefore declare exactly the variables the configuration uses.
        /// </summary>
        private bool CheckEmbeddedVisuVariables(IAnalyzerArgs args, IVisualObject voTemplate, ISec secFull, bool bCreateBanner)
        {
            bool bOk = true;

            // Without a template there is nothing to compare against. The not-found error has
            // already been reported by the caller.
            if (voTemplate == null)
            {
                return true;
            }

            IVisualInterfaceErrorMessage[] laVisuInterfaceErrors;
            var laVars = VH.ParseDeclaration(voTemplate, out laVisuInterfaceErrors);
            // A new list is built here so that the removals below only change this working list.
            laVars = new List<IVisualInterfaceVariable2>(laVars);

            {
                var difAckVar = DH.GetDef("AcknowledgeVar", secFull.Entries);
                IDef dif1 = null;
                IDef dif2 = null;
                // When a banner is created, AcknowledgeVisible and ShowHistory are ignored even if
                // set, so dif1 and dif2 stay null. The template must then not declare those two
                // variables, or they are reported as unexpected.
                if (!bCreateBanner)
                {
                    dif1 = DH.GetDef("AcknowledgeVisible", secFull.Entries);
                    dif2 = DH.GetDef("ShowHistory", secFull.Entries);
                }

                if (difAckVar != null)
                {
                    // FirstOrDefault claims only one match. If the template declares the same name
                    // twice, the second copy stays in laVars and is reported as unexpected.
                    var varAckSelected = (from v in laVars
                        where GH.StrEqIC(v.Name, VisuCreator.STR_VAR_ACK_SELECTED) &&
                              GH.StrEqIC(v.Type, "BOOL") && v.VariableType == Operator.VAR
                        select v).FirstOrDefault();
                    if (varAckSelected != null)
                    {
                        laVars.Remove(varAckSelected);
                    }
                    else
                    {
                        bOk = false;
                        args.Messages.Add(new CMsg(ELogSeverity.Error,
                            String.Format(Strings.Err_CouldNotFindVisuInterfaceVar, voTemplate.MetaObject.Name,
                                VisuCreator.STR_VAR_ACK_SELECTED),
                            secFull.SecSyn.Pos));
                    }
                }

                // Only checked when AcknowledgeVisible is set and no banner is created.
                if (dif1 != null)
                {
                    var varAckAll = (from v in laVars
                        where GH.StrEqIC(v.Name, VisuCreator.STR_VAR_ACK_ALL) && GH.StrEqIC(v.Type, "BOOL") &&
                              v.VariableType == Operator.VAR
                        select v).FirstOrDefault();
                    if (varAckAll != null)
                    {
                        laVars.Remove(varAckAll);
                    }
                    else
                    {
                        bOk = false;
                        args.Messages.Add(new CMsg(ELogSeverity.Error,
                            String.Format(Strings.Err_CouldNotFindVisuInterfaceVar, voTemplate.MetaObject.Name,
                                VisuCreator.STR_VAR_ACK_ALL),
                            secFull.SecSyn.Pos));
                    }
                }

                // Only checked when ShowHistory is set and no banner is created.
                if (dif2 != null)
                {
                    var varShowHistory = (from v in laVars
                        where GH.StrEqIC(v.Name, VisuCreator.STR_VAR_ACK_HISTORY) &&
                              GH.StrEqIC(v.Type, "BOOL") && v.VariableType == Operator.VAR
                        select v).FirstOrDefault();
                    if (varShowHistory != null)
                    {
                        laVars.Remove(varShowHistory);
                    }
                    else
                    {
                        bOk = false;
                        args.Messages.Add(new CMsg(ELogSeverity.Error,
                            String.Format(Strings.Err_CouldNotFindVisuInterfaceVar, voTemplate.MetaObject.Name,
                                VisuCreator.STR_VAR_ACK_HISTORY),
                            secFull.SecSyn.Pos));
                    }
                }

                // For example, a template declaring the ack-selected variable plus one extra
                // variable, with only AcknowledgeVar configured, has the first removed. The extra
                // one then produces one Err_UnexpectedVisuInterfaceVar, and bOk becomes false.
                if (laVars.Count > 0)
                {
                    bOk = false;
                    foreach (var var in laVars)
                    {
                        args.Messages.Add(new CMsg(ELogSeverity.Error,
                            String.Format(Strings.Err_UnexpectedVisuInterfaceVar, var.OrgName,
                                voTemplate.MetaObject.Name),
                            secFull.SecSyn.Pos));
                    }
                }
            }

            return bOk;
        }

        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Section specifications.
        /// </summary>
        public IList<ISecSpec> SecSpecs => m_Secs;
        #endregion

        #region IDeclSpec implementation
        /// <summary>
        /// Checks the declaration relative to DeclSpecs and creates messages
        /// found problems (e.g. missing instance accesses).
        /// </summary>
        /// <param name="args">Arguments for the DeclSpec analyzer.</param>
        /// <param name="mdcl">TextMDecl.</param>
        /// <param name="mdclFull">AstMDecl.</param>
        /// <returns>True if the check shows no problems, otherwise false.</returns>
        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            // The whole-declaration check performs no checks and returns true. Validation is done
            // by the section checks passed in the constructor.
            return true;
        }

        /// <summary>
        /// Delivers all IExtensionDeclCreator because this ISec Opject implements all 
        /// ExtensionDecTokens.
        /// Do not add here, other secs in the same declaration can have also other ExtensionDecTokens: 
        /// This will be called only ones per declaration.
        /// </summary>
        public IList<IExtensionDeclCreator> DeclCreators => new List<IExtensionDeclCreator> { new AlarmExtensionDeclCreator() };
        #endregion
        #region technical properties
        /// <summary>
        /// Interface to a Module that get alarms.
        /// </summary>
        public static readonly string STR_ITFMODULEALARMING = "AC_Alarming.IModuleAlarming";
        #endregion
    }
}
