/*
 * Turns the alarm section of a module declaration into an alarm extension declaration.
 * Read(mdclFull) finds the one section named with the extension prefix plus ".Alarm" and walks its
 * SetAlarm subsections. For each one it gathers numbered message texts, latch variables,
 * deactivation, pending time, higher-priority alarm and module-call flags. It then builds a
 * compare, range, change or event alarm, depending on which condition subsection it finds first.
 * After the alarms it reads an optional EmbeddedAlarmVisu section, and AlarmExtensionDecl carries
 * both results under the same extension id. Every lookup goes through DH, which matches names
 * case-insensitively and returns null or a default when an entry is missing.
 */
#region Using directives

using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    public class AlarmExtensionDeclCreator : IExtensionDeclCreator3
    {
        /// <summary>
        /// The creator and the declaration it produces share this id, and DH.GetALGDecl uses it to
        /// find the declaration again in module metadata.
        /// </summary>
        public static readonly String EXTENSION_ID = AlarmGeneratorExtension.PREFIX + ".AlarmDecl";

        public String Id
        {
            get { return EXTENSION_ID; }
        }

        public PELTELOR.ElreVia.Composer.IExtensionDecl Read(PELTELOR.ElreVia.Composer.IMDecl mdclFull)
        {
            // The IMDecl overload of GetSec returns null both when no section matches and when
            // more than one does, so duplicate Alarm sections give the same null result as none.
            ISec mdclware = DH.GetSec(AlarmGeneratorExtension.PREFIX + ".Alarm", mdclFull);
            if (mdclware == null) { return null; }

            IList<ISetAlarm> setalarms = new List<ISetAlarm>();

            // Each SetAlarm subsection yields at most one alarm; one that has no Limit, Range,
            // Digital, Change or Event subsection is skipped without any message.
            foreach (ISec entry in DH.GetSecs("SetAlarm", mdclware.Entries))
            {
                String ar_name = entry.SecSyn.Target;
                // Expects a path-typed Class definition in every SetAlarm, because its value is
                // converted with ToString without a null check.
                String ar_class = DH.GetDefValue<DPath>("Class", entry.Entries).ToString();
                ITextRef default_text = DH.GetDefValue<ITextRef>("Message", entry.Entries);
                Dictionary<int, ITextRef> alarmtexts = new Dictionary<int, ITextRef>();
                // The plain Message definition always occupies number 1. Dictionary.Add throws on
                // a duplicate key, so a Messages subsection numbered 1, or two with the same
                // number, stops the whole read.
                alarmtexts.Add(1, default_text);
                IEnumerable<ISec> optional_alarmtexts = DH.GetSecs("Messages", entry.Entries);
                if (optional_alarmtexts != null && !Fun.IsEmpty(optional_alarmtexts))
                {
                    foreach (ISec optional_alarmtext in optional_alarmtexts)
                    {
                        ITextRef oVisu = DH.GetDefValue<ITextRef>("Message", optional_alarmtext.Entries);
                        // Number must be present. Text that does not parse as an integer leaves
                        // index at 0, so "3" is stored under key 3 and "x" under key 0.
                        int index; int.TryParse(DH.GetDef("Number", optional_alarmtext.Entries).Value.ToString(), out index);
                        alarmtexts.Add(index, oVisu);
                    }
                }

                Dictionary<int, String> latchvars = new Dictionary<int, String>();
                IEnumerable<ISec> optional_latchvars = DH.GetSecs("LatchVar", entry.Entries);
                // Numbered LatchVar subsections take the place of the fixed LatchVar1/LatchVar2
                // pair. The pair is read only when no such subsection exists.
                if (optional_latchvars != null && !Fun.IsEmpty(optional_latchvars))
                {
                    foreach (ISec optional_latchvar in optional_latchvars)
                    {
                        IInstanceAccess oLatchVar = DH.GetDefValue<IInstanceAccess>("LatchVar", optional_latchvar.Entries);
                        int index; int.TryParse(DH.GetDef("Number", optional_latchvar.Entries).Value.ToString(), out index);
                        // A missing latch instance is still stored under its number as a null
                        // entry; the key is not left out.
                        string sLatchVar = oLatchVar != null ? oLatchVar.ToString() : null;
                        latchvars.Add(index, sLatchVar);
                    }
                }
                else
                {
                    // Keys 1 and 2 are always added in this branch, and each holds null when its
                    // definition is absent.
                    IInstanceAccess oLatchVar = DH.GetDefValue<IInstanceAccess>("LatchVar1", entry.Entries);
                    string sLatchVar = oLatchVar != null ? oLatchVar.ToString() : null;
                    latchvars.Add(1, sLatchVar);
                    IInstanceAccess oLatchVar2 = DH.GetDefValue<IInstanceAccess>("LatchVar2", entry.Entries);
                    string sLatchVar2 = oLatchVar2 != null ? oLatchVar2.ToString() : null;
                    latchvars.Add(2, sLatchVar2);
                }

                IInstanceAccess oDeactivation = DH.GetDefValue<IInstanceAccess>("Deactivation", entry.Entries);
                String deactivation = oDeactivation != null ? oDeactivation.ToString() : null;
                IDef oPendingTime = DH.GetDef("PendingTime", entry.Entries);
                // PendingTime keeps the text of the first literal token in the definition, not a
                // parsed value. Without a literal it is null.
                String pendingTime = oPendingTime != null ? DH.GetLitValString(oPendingTime.DefSyn) : null;
                String higherPrioAlarm = DH.GetDefValue<String>("HigherPrioAlarm", entry.Entries);
                IDef oModuleCalls = DH.GetDef("ModuleCalls", entry.Entries);
                // The value is cast directly, so it must already be an EModuleAlarmCallFlags, such
                // as the value DTCallFlags.Parse produces. Without a ModuleCalls definition the
                // flags are NONE.
                EModuleAlarmCallFlags mc = oModuleCalls != null ? (EModuleAlarmCallFlags)oModuleCalls.Value : EModuleAlarmCallFlags.NONE;
                ISec secUL = DH.GetSec("UpperLimit", entry.Entries);
                ISec secLL = DH.GetSec("LowerLimit", entry.Entries);
                ISec secIR = DH.GetSec("InsideRange", entry.Entries);
                ISec secOR = DH.GetSec("OutsideRange", entry.Entries);
                ISec secDigital = DH.GetSec("Digital", entry.Entries);
                ISec secChange = DH.GetSec("Change", entry.Entries);
                ISec secEvent = DH.GetSec("Event", entry.Entries);
                // Only one kind is built per entry, tested in this order: comparison, range,
                // change, event. Within a comparison, UpperLimit wins over LowerLimit, and
                // LowerLimit wins over Digital.
                if (secUL != null || secLL != null || secDigital != null)  /* compare */
                {
                    ISec secComparison = secUL ?? secLL ?? secDigital;
                    // read parameters
                    bool incBorder = DH.GetDefValue<bool>("IncludeBorder", secComparison.Entries);
                    bool equal = DH.GetDefValue<bool>("Equal", secComparison.Entries);
                    // Missing booleans read as false. UpperLimit with IncludeBorder gives
                    // GreaterEqual and without it Greater. LowerLimit gives LessEqual or Less.
                    // Digital gives Equal when Equal is set and NotEqual otherwise.
                    Operator op = secUL != null || secLL != null ? 
                        (secUL != null ? (incBorder ? Operator.GreaterEqual : Operator.Greater) : (incBorder ? Operator.LessEqual : Operator.Less))
                        : (equal ? Operator.Equal : Operator.NotEqual);
                    String exp = DH.GetDefValue<String>("Expression", secComparison.Entries);
                    // The reference expression comes from the definition that matches the chosen
                    // kind: UpperExpression, LowerExpression or EqualsExpression.
                    String compExp = secUL != null || secLL != null ? (secUL != null ? DH.GetDefValue<String>("UpperExpression", secComparison.Entries) : DH.GetDefValue<String>("LowerExpression", secComparison.Entries))
                                                                    : DH.GetDefValue<String>("EqualsExpression", secComparison.Entries);
                    String strHysteresis = DH.GetDefValue<String>("Hysteresis", secComparison.Entries);
                    // Hysteresis is evaluated as a constant expression in the implementing project
                    // through ACH.CI, so ACH.Helpers must have been assigned first. A long result
                    // such as 5 becomes 5.0, a double is kept, and any other result or a missing
                    // Hysteresis gives 0.
                    Object objHysteresis = strHysteresis != null ? ACH.CI.FromConstantExpression(mdclFull.ImplementedBy, strHysteresis) : 0;
                    double dHysteresis = objHysteresis is long ? (long)objHysteresis : (objHysteresis is double ? (double)objHysteresis : 0);
                    // create
                    setalarms.Add(new SetAlarmCompare(Guid.Empty, Guid.Empty, mc,
                                                 ar_name, ar_class, mdclFull.DeclSyn.Pos.ProjectHandle, alarmtexts, latchvars,
                                                 deactivation, pendingTime, higherPrioAlarm,
                                                 exp, op, compExp, dHysteresis));
                }
                else if (secIR != null || secOR != null) /* range */
                {
                    // InsideRange takes precedence over OutsideRange, and insideRange records
                    // which of the two was used.
                    ISec secRange = secIR ?? secOR;
                    // read parameters
                    bool insideRange = secIR != null;
                    // Missing bounds read as null strings and missing border flags as false.
                    String exp = DH.GetDefValue<String>("Expression", secRange.Entries);
                    String areaLow = DH.GetDefValue<String>("AreaLow", secRange.Entries);
                    bool lowBorder = DH.GetDefValue<bool>("LowIncludeBorder", secRange.Entries);
                    String areaHigh = DH.GetDefValue<String>("AreaHigh", secRange.Entries);
                    bool highBorder = DH.GetDefValue<bool>("HighIncludeBorder", secRange.Entries);
                    String strHysteresis = DH.GetDefValue<String>("Hysteresis", secRange.Entries);
                    Object objHysteresis = strHysteresis != null ? ACH.CI.FromConstantExpression(mdclFull.ImplementedBy, strHysteresis) : 0;
                    double dHysteresis = objHysteresis is long ? (long)objHysteresis : (objHysteresis is double ? (double)objHysteresis : 0);
                    // create
                    setalarms.Add(new SetAlarmRange(Guid.Empty, Guid.Empty, mc,
                                                 ar_name, ar_class, mdclFull.DeclSyn.Pos.ProjectHandle, alarmtexts, latchvars,
                                                 deactivation, pendingTime, higherPrioAlarm,
                                                 exp, insideRange, areaLow, lowBorder, areaHigh, highBorder, dHysteresis));
                }
                else if (secChange != null) /* change */
                {
                    String exp = DH.GetDefValue<String>("Expression", secChange.Entries);
                    // create
                    setalarms.Add(new SetAlarmChange(Guid.Empty, Guid.Empty, mc, ar_name, ar_class, mdclFull.DeclSyn.Pos.ProjectHandle, 
                                                     alarmtexts, latchvars, deactivation, pendingTime, higherPrioAlarm, exp));
                }
                else if (secEvent != null) /* alarm event */
                {
                    // create
                    setalarms.Add(new SetAlarmEvent(Guid.Empty, Guid.Empty, mc, ar_name, ar_class, mdclFull.DeclSyn.Pos.ProjectHandle,
                                                    alarmtexts, latchvars, deactivation, pendingTime, higherPrioAlarm, entry.SecSyn.Target));
                }
            }

            // Only the first EmbeddedAlarmVisu section is used, and without one the visu stays
            // null.
            ISec secEmbeddedAlarmVisu = DH.GetSec("EmbeddedAlarmVisu", mdclware.Entries);
            IEmbeddedAlarmVisu embeddedAlarmVisu = null;
            if (secEmbeddedAlarmVisu != null)
            {
                String placeholder = DH.GetDefValue<String>("Placeholder", secEmbeddedAlarmVisu.Entries);
                // VisuTemplate is expected; its path is joined with "." before storing.
                String visutemplate = DH.GetDefValue<DPath>("VisuTemplate", secEmbeddedAlarmVisu.Entries).ToString(".");
                // Unlike the alarm entries, these lookups pass explicit defaults: null for the
                // three instance accesses, false for the banner, Newest, 0..255 and an empty class
                // list.
                IInstanceAccess acknowledgeVar = DH.GetDefValue<IInstanceAccess>("AcknowledgeVar", secEmbeddedAlarmVisu.Entries, null);
                IInstanceAccess acknowledgeVisible = DH.GetDefValue<IInstanceAccess>("AcknowledgeVisible", secEmbeddedAlarmVisu.Entries, null);
                IInstanceAccess showHistory = DH.GetDefValue<IInstanceAccess>("ShowHistory", secEmbeddedAlarmVisu.Entries, null);
                bool createAlarmBanner = DH.GetDefValue<bool>("CreateAlarmBanner", secEmbeddedAlarmVisu.Entries, false);
                EFilterCriteria filterCriteria = DH.GetDefValue<EFilterCriteria>("FilterCriteria", secEmbeddedAlarmVisu.Entries, EFilterCriteria.Newest);
                // The default applies only when PriorityRange is absent. DTRange.Parse encodes an
                // open upper end ("inf") as 0 in the second element.
                Pair<int, int> priorange = DH.GetDefValue<Pair<int, int>>("PriorityRange", secEmbeddedAlarmVisu.Entries, new Pair<int, int>(0, 255));
                List<String> alarmClasses = DH.GetDefValue<List<String>>("AlarmClasses", secEmbeddedAlarmVisu.Entries, new List<String>());
                embeddedAlarmVisu = new EmbeddedAlarmVisu(placeholder, visutemplate, acknowledgeVar, acknowledgeVisible, showHistory, createAlarmBanner, filterCriteria, new PriorityRange(priorange.first, priorange.second), alarmClasses);
            }

            // A declaration is returned even with no SetAlarm entries, in which case it has an
            // empty list and possibly a null visu.
            return new AlarmExtensionDecl(setalarms, embeddedAlarmVisu);
        }

        /// <summary>
        /// The project number, compile info and both caches are ignored; this overload reads only
        /// from the declaration.
        /// </summary>
        public PELTELOR.ElreVia.Composer.IExtensionDecl Read(int nPrimaryProject, ICompileInfo ci, IMDecl mdclFull, IDictionary<String, KeyValuePair<System.Drawing.Icon, String>> iconCache, IDictionary<String, KeyValuePair<String, String>> textCache)
        { return Read(mdclFull); }

        /// <summary>
        /// Also ignores its project and compile-info arguments.
        /// </summary>
        public PELTELOR.ElreVia.Composer.IExtensionDecl Read(int nPrimaryProject, PELTELOR.ElreVia.Composer.ICompileInfo ci, PELTELOR.ElreVia.Composer.IMDecl mdclFull)
        { return Read(mdclFull); }
    }

    public class AlarmExtensionDecl : IAlarmExtensionDecl2
    {
        /// <summary>
        /// Holds the list it was given, not a copy, so changes made by the caller show through
        /// SetAlarms.
        /// </summary>
        private IList<ISetAlarm> m_SetAlarms;
        private IEmbeddedAlarmVisu m_EmbVisu;

        public AlarmExtensionDecl(IList<ISetAlarm> setAlarms, IEmbeddedAlarmVisu embVisu)
        {
            m_SetAlarms = setAlarms;
            m_EmbVisu = embVisu;
        }

        #region IAlarmExtensionDecl Members
        public System.Collections.Generic.IList<ISetAlarm> SetAlarms
        {
            get { return m_SetAlarms; }
        }
        #endregion

        #region IExtensionDecl Members

        public String Id
        {
            // Reports the same id as the creator, so lookups by
            // AlarmExtensionDeclCreator.EXTENSION_ID find this object.
            get { return AlarmExtensionDeclCreator.EXTENSION_ID; }
        }

        #endregion

        public IEmbeddedAlarmVisu EmbeddedAlarmVisu
        {
            get { return m_EmbVisu; }
        }
    }
}
