using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    public class DefSpecDecl : IEntrySpec2
    {
        private String m_stName;
        private bool m_bIsMandatory;
        private IList<String> m_AllowedModifiers;
        private String m_stUrlOnlineHelp;
        public DefSpecDecl(String stName, bool bIsMandatory, IList<String> allowedModifiers, String stUrlOnlineHelp)
        {
            m_stName            = stName;
            m_bIsMandatory      = bIsMandatory;
            m_AllowedModifiers  = allowedModifiers;
            m_stUrlOnlineHelp   = stUrlOnlineHelp;
        }

        /// <summary>
        /// Der Typ des Defaults, der durch diese Spezifikation beschrieben wird.
        /// </summary>
        public IDefType Type { get { return DTQId.Instance; } }

        /// <summary>
        /// Springt zur Definition eines bestimmten Default-Werts.
        /// </summary>
        /// <param name="idTok">Der Token, in dem der Default-Wert steht.</param>
        /// <param name="ent">Der Default-Eintrag.</param>
        /// <param name="declMd">Die Deklaration des Default-Layers.</param>
        /// <returns>Die Source-Position der zum idTok korrespondierenden Definition.</returns>
        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            var Def = ent as IDef;
            // Returns null when the entry is not a default or its value is not a DPath, so no jump
            // target exists.
            if (Def == null) return null;
            var qidDef = Def.Value as DPath;
            if (qidDef == null) return null;
            // The dotted value is looked up as text in the project and object of the layer
            // declaration.
            var decl = ACH.CI.FindDeclaration(declMd.DeclSyn.Pos.ProjectHandle, declMd.DeclSyn.Pos.ObjectGuid, qidDef.ToString());
            if (decl == null) return null;
            return decl.Pos;
        }

        /// <summary>
        /// Erlaubte Default-Modifier.
        /// </summary>
        public IList<string> AllowedModifiers { get { return m_AllowedModifiers; } }

        /// <summary>
        /// Gibt an, dass dieser Default zwingend im Layer vorhanden sein muss.
        /// </summary>
        public bool IsMandatory { get { return m_bIsMandatory; } }
        
        /// <summary>
        /// Der Name des Defaults (respektiert die Namenskonventionen für Defaults).
        /// </summary>
        public string Name { get { return m_stName; } }

        /// <summary>
        /// Liefert die Url des online-Hilfe-Themas.
        /// </summary>
        public String GetOnlineHelpUrl() { return m_stUrlOnlineHelp; }
    }

    /// <summary>
    /// Defines a qualified identifier as a default value datatype (applies for example to the concrete
    /// task used by a cyclic communication channel).
    /// A qualified identifier consists of a list of simple identifiers that are separated by a '.' operator.
    /// The qualified identifier is delegated as a DPath.
    /// </summary>
    public class DTQId : IDefType
    {
        /// <summary>
        /// A single shared instance; the type has no state, so Instance always returns the same
        /// object.
        /// </summary>
        private static DTQId s_inst = new DTQId();

        /// <returns>Eine Instanz des Default-Typs.</returns>
        public static DTQId Instance { get { return s_inst; } }

        /// <summary>
        /// Liefert den lokalisierten Namen des Typen-Namens.
        /// </summary>
        /// <returns>Der lokalisierte Anzeigename des Typen-Namens.</returns>
        public String DisplayName { get { return Strings.DefType_QID; } }

        /// <summary>
        /// Parst eine einzelne Zeile und speichert das Ergebnis in <paramref name="val"/>.
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <param name="val">Der Wert bei return == true.</param>
        /// <returns>True, falls das Parsen erfolgreich war, ansonsten false (nach Registrierung der Fehlermeldung).</returns>
        public bool Parse(IParserArgs args, out Object val)
        {
            DPath qid;
            var bRet = ParseQId(args, out qid);
            val = qid;
            return bRet;
        }

        #region ParserHelpers

        /// <summary>
        /// Parst einen Token und gibt den erkannten Token in tOut bei return == true zurück.
        /// Die vom 'args.Tokens' gelesen Tokens werden konsumiert, falls ein Fehler auftritt wird die
        /// entsprechende Fehlermeldung in args registriert.
        /// Der Parameter pred definiert den Test, ob es sich um einen gültig erkannten Token handelt.
        /// Der Parameter stExpectedText gibt eine textuelle Beschreibung für den nächsten erwarteten Token an (für Logger-Eintrag).
        /// </summary>
        /// <remarks>T's nur IMToken !!</remarks>
        /// <param name="args">Parser-Zustand.</param>
        /// <param name="stExpectedText">Beschreibung des erwarteten Tokens.</param>
        /// <param name="pred">Prädikat, welches des Erkennen des nächsten Tokens bestimmt.</param>
        /// <param name="tOut">Erkannter Token bei return == true.</param>
        /// <returns>Falls der Token erkannt wurde true, ansonsten false.</returns>
        public static  bool ParseToken<T>(IParserArgs args, String stExpectedText, Fun1<IMToken, bool> pred, out T tOut)
        {
            if (IsEOI(args))
            {
                var stMsg = String.Format(Strings.DefType_Err_Prs_UnexpectedInput_1, stExpectedText);
                // At end of input there is no token position, so the current line and column are
                // used with length zero.
                Error(args, stMsg, args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
                tOut = default(T);
                return false;
            }
            if (!pred(args.Tokens.Peek()))
            {
                var tok = args.Tokens.Peek(); //IMToken
                var stMsg = String.Format(Strings.DefType_Err_Prs_UnexpectedTok_2, tok, stExpectedText);
                Error(args, stMsg, tok.Pos.Line, tok.Pos.Column, tok.Pos.Length);
                tOut = default(T);
                return false;
            }
            //das ist ein IMToken
            tOut = (T)args.Tokens.Peek();
            // The token is consumed only on success, so on failure the stream still points at the
            // offending token.
            args.Tokens.Consume();
            return true;
        }

        /// <summary>
        /// Parst am nächsten Token einen Punkt '.' (egal ob IMTokenKey oder ein IMTokenOp).
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <returns>True, falls das Parsen erfolgreich war, ansonsten false (nach Registrierung der Fehlermeldung).</returns>
        public static bool ParseSep(IParserArgs args)
        {
            IMToken op;
            return ParseToken(args, Strings.DefType_OP_1, tok => tok.TokenType == EMTokenType.EMTokenTypeOperator && (tok as IMTokenOp).Operator == ".", out op);
        }

        /// <summary>
        /// Parst am nächsten Token einen Bezeichner.
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <returns>Der Bezeichner, falls er erkannt wurde, ansonsten null.</returns>
        public static String ParseID(IParserArgs args)
        {
            IMTokenId tokId;
            // The error text for a missing identifier uses the same message as the separator.
            if (ParseToken(args, Strings.DefType_OP_1, tok => tok.TokenType == EMTokenType.EMTokenTypeId, out tokId))
                return tokId.Name;
            return null;
        }

        /// <summary>
        /// Prüfung, ob keine Tokens mehr erwartet werden.
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <returns>True, falls nach dem aktuellen Token kein Token mehr folgt.</returns>
        public static bool IsEOI(IParserArgs args)
        {
            // A missing token and an explicit EOI token both count as end of input.
            return !args.Tokens.HasToken || args.Tokens.Peek().TokenType==EMTokenType.EMTokenTypeEOI;
        }

        /// <summary>
        /// Liest einen qualifizierten Bezeichner von der Token-Liste und liefert ein DPath im Parameter qid zurück.
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <param name="qid">Bezeichner bei return == true.</param>
        /// <returns>True, falls der Bezeichner erkannt wurde.</returns>
        public static bool ParseQId(IParserArgs args, out DPath qid)
        {
            List<string> parts;
            // Identifiers are separated by '.' until end of input, so "A.B.C" gives a DPath with
            // parts A, B and C, and empty input gives an empty DPath.
            if (ParseSeq(args, IsEOI, ParseSep, ParseID, out parts))
            {
                qid = new DPath(parts);
                return true;
            }
            else
            {
                qid = null;
                return false;
            }
        }

        /// <summary>
        /// Parst eine Folge von Elementen. Die Folge wird beendet durch das Prädikat peekEnd, die Elemente
        /// werden mit der Funktion parseElem geparst, die Separatoren mittels parseSep.
        /// </summary>
        /// <remarks>
        /// <paramref name="peekEnd"/> sollte natürlich sicherstellen, dass wir bei Ende der Folge nciht ins Leere greifen,
        /// z.B. wenn Folge erwartet wird, statt e1,e2,...,eN kommt e1, dann ist kein Separator mehr vorhanden!
        /// </remarks>
        /// <param name="args">Parser-Zustand.</param>
        /// <param name="peekEnd">True, falls die Folge beendet ist.</param>
        /// <param name="parseSep">Parst den Separator.</param>
        /// <param name="parseElem">Parst ein Element.</param>
        /// <param name="elems">Die gelesenen Elemente bei return == true.</param>
        /// <returns>True, falls ein fehlerfreies Lesen der Folge möglich war.</returns>
        public static bool ParseSeq<T>(IParserArgs args, Fun1<IParserArgs, bool> peekEnd, Fun1<IParserArgs, bool> parseSep, Fun1<IParserArgs, T> parseElem, out List<T> elems)
        {
            // An empty sequence up to the end predicate is valid and yields an empty list.
            if (peekEnd(args))
            {
                elems = new List<T>();
                return true;
            }
            var e =  parseElem(args);
            // parseElem signals failure with null, so T must be a type where null means failure,
            // as string is for ParseID.
            if (e == null)
            {
                elems = null;
                return false;
            }
            elems = new List<T>();
            elems.Add(e);

            while (!peekEnd(args))
            {
                // Each further element needs a separator first; a missing separator or element
                // discards the whole list.
                if (!parseSep(args) || (e = parseElem(args)) == null)
                {
                    elems = null;
                    return false;
                }
                elems.Add(e);
            }
            return true;
        }

        /// <summary>
        /// Fügt an die in 'args' vorhandene Liste an Messages eine Fehlermeldung an.
        /// </summary>
        /// <param name="args">Parser-Zustand.</param>
        /// <param name="stMsg">Die Fehlermeldung.</param>
        /// <param name="iLine">Zu Fehlermeldung gehörige Zeile.</param>
        /// <param name="iCol">Zu Fehlermeldung gehörige Spalte.</param>
        /// <param name="iLen">Zu Fehlermeldung gehörige Länge.</param>
        public static void Error(IParserArgs args, string stMsg, int iLine, int iCol, int iLen)
        {
            args.Messages.Add(new Msg(ELogSeverity.LOGSEVERITY_ERROR, stMsg, args.CreateSourcePos(iLine, iCol, iLen)));
        }
        
        #endregion
    }

    public static class ACH
    {
        private static IComposerHelper              s_Helper;
        private static IModuleHelpers3              s_MH;
        private static IGeneratorHelpers            s_GenH;
        private static ICompileInfo3                s_CI;
        private static IDefSpecFactory3             s_SpecFactory;
        private static IDefTypeFactory2             s_TypeFactory;

        /// <summary>
        /// Setting Helpers also fills all other static accessors from it, so it must be set before
        /// MH, GenH, CI, SF or TF are read; the casts throw if the helper does not provide the
        /// newer interfaces.
        /// </summary>
        public static IComposerHelper               Helpers     { get { return s_Helper; } set { s_Helper = value;
                                                                                                s_MH = (IModuleHelpers3)s_Helper.ModuleHelpers;
                                                                                                s_GenH = s_Helper.GeneratorHelpers;
                                                                                                s_CI = (ICompileInfo3)s_Helper.CompileHelpers.GetCompileInfo();
                                                                                                s_SpecFactory = (IDefSpecFactory3)s_Helper.DefSpecFactory;
                                                                                                s_TypeFactory = (IDefTypeFactory2)s_Helper.DefTypeFactory; } }
        public static IModuleHelpers3               MH          { get { return s_MH; } }
        public static IGeneratorHelpers             GenH        { get { return s_GenH; } }
        public static ICompileInfo3                 CI          { get { return s_CI; } }
        public static IDefSpecFactory3              SF          { get { return s_SpecFactory; } }
        public static IDefTypeFactory2              TF          { get { return s_TypeFactory; } }

        /// <summary>
        /// Lazy-evaluated Liste der Submodule von <paramref name="mi"/>.
        /// </summary>
        /// <param name="mi">Modul.</param>
        /// <returns>Submodule.</returns>
        public static IEnumerable<IModuleInstance> GetSubmodules(IModuleInstance mi)
        {
            // Only modules owned by a slot are yielded; referenced ones are skipped. The sequence
            // is lazy, so slots are read when it is enumerated.
            foreach (var slot in mi.Slots)
                foreach (var connection in slot.Modules)
                    if (connection.Ownership == ESlotOwnership.SLOTOWNERSHIP_OWN)
                        yield return connection.Target;
        }

        /// <summary>
        /// Sucht im Layer die kanonische Task mit dem Namen <paramref name="stStandardTaskName"/> und liefert den zugehörigen Task aus den Task-Properties.
        /// </summary>
        /// <param name="mio">Layer.</param>
        /// <param name="stStandardTaskName">HIGH, MEDIUM, LOW.</param>
        /// <returns>Task-Name, ansonsten null, falls nicht vorhanden.</returns>
        public static String GetStandardTaskName(IModuleInstanceObject mio, String stStandardTaskName)
        {
            EStandardTask? taskType = null;
            // Returns null unless the name is HIGH, MEDIUM or LOW in any case and the layer has
            // top-level info and metadata.
            if (mio != null && mio.ToplevelInfo != null && mio.MetaData != null && GetStandardTaskTypeFromString(stStandardTaskName, out taskType))
            {
                // consider standard functionality
                if (mio.ToplevelInfo.GetTaskName(taskType.Value) != "")
                    return mio.ToplevelInfo.GetTaskName(taskType.Value);
                var stdTaskInfo = mio.MetaData.ToplevelInfo.GetStandardTaskinfo(taskType.Value);
                return stdTaskInfo == null ? null : stdTaskInfo.Name;
            }
            return null;
        }

        /// <summary>
        /// Sucht im Layer den kustomisierten Task mit dem Namen <paramref name="stCustomTaskName"/> und liefert den zugehörigen CustomTaskInfo zurück.
        /// </summary>
        /// <param name="mio">Layer.</param>
        /// <param name="stCustomTaskName">Kustomisierter Name.</param>
        /// <param name="cusTaskInfo">CustomTaskInfo bei return != null.</param>
        /// <returns>Task-MethodName.</returns>
        public static String GetCustomTaskName(IModuleInstanceObject mio, String stCustomTaskName, out IModuleCustomTaskInfo cusTaskInfo)
        {
            if (mio != null && mio.MetaData != null && mio.MetaData.ToplevelInfo != null)
            {
                foreach (var taskInfo in mio.MetaData.ToplevelInfo.CustomTasks)
                {
                    // The first custom task whose method name equals the given name ignoring case
                    // is taken; later duplicates are never returned.
                    if (GH.StrEqI(stCustomTaskName, taskInfo.MethodName))
                    {
                        cusTaskInfo = taskInfo;
                        return taskInfo.MethodName;
                    }
                }
            }
            cusTaskInfo = null;
            return null;
        }

        /// <summary>
        /// Liefert für einen Namen des StandardTasks (Groß/Kleinschreibung irrelevant) den zugehörigen EStandardTask.
        /// </summary>
        /// <param name="stStandardTaskName">HIGH, MEDIUM, LOW.</param>
        /// <param name="taskType">Der EStandardTask.</param>
        /// <returns>True, falls Konvertierung erfolgreich.</returns>
        public static bool GetStandardTaskTypeFromString(String stStandardTaskName, out EStandardTask? taskType)
        {
            // The comparison ignores case using the invariant culture, so "high" and "High" both
            // give STANDARD_TASK_HIGH.
            if (GH.StrEqI(stStandardTaskName, "HIGH"))
                taskType = EStandardTask.STANDARD_TASK_HIGH;
            else if (GH.StrEqI(stStandardTaskName, "MEDIUM"))
                taskType = EStandardTask.STANDARD_TASK_MEDIUM;
            else if (GH.StrEqI(stStandardTaskName, "LOW"))
                taskType = EStandardTask.STANDARD_TASK_LOW;
            else
            {
                taskType = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prüft, ob der Task <paramref name="to"/> zu <paramref name="cusTaskInfo"/> passt, wenn dem ja, dann ist dieser Task "derselbe" (bei voller Eindeutigkeit: Task-Name == Methodname = VolleQualifizierterName).
        /// </summary>
        /// <param name="cusTaskInfo">Kustomisierter Task.</param>
        /// <param name="to">Task-Object.</param>
        /// <returns>True, falls Übereinstimmung.</returns>
        public static bool TaskMatches(IModuleCustomTaskInfo cusTaskInfo, ITaskObject to)
        {
            int nPriority;
            // Priority is stored as text on the task object, so a non-numeric value fails here
            // instead of throwing.
            if (!Int32.TryParse(to.Priority, out nPriority))
                return false;
            TimeSpan tsInterval;
            if (!ParseInterval(to.Interval, to.IntervalUnit, out tsInterval))
                return false;
            // A task matches only if it is cyclic and both priority and interval equal the custom
            // task info; a priority or interval that cannot be parsed counts as no match.
            return to.KindOf == KindOfTask.cyclic && cusTaskInfo.Priority == nPriority && cusTaskInfo.Interval == tsInterval;
        }

        public static bool ParseInterval(String stInterval, String stIntervalUnit, out TimeSpan ts)
        {
            UInt64 uiMulIv = 0;
            ts = TimeSpan.Zero;
            if (UInt64.TryParse(stInterval, out uiMulIv))
            {
                if (stIntervalUnit == "ms")
                {
                    // safety check (to avoid overflow)
                    if (uiMulIv > 9223372036854775)
                        return false;
                    // use intervall is in ms - with respect to overflow
                    uiMulIv *= 1000;
                }
                else if (stIntervalUnit != "µs")
                    // there is no third interval unit
                    return false;
                // The value is in microseconds here; one microsecond is 10 ticks of 100 ns, so 5
                // ms gives 5 * 1000 * 10 = 50000 ticks. A µs value above Int64.MaxValue / 10 is
                // not rejected before this multiplication.
                ts = new TimeSpan(((Int64)uiMulIv) * 10);
                return true;
            }
            // Only reached when the interval is not a plain unsigned number; the unit is then
            // ignored and the text must be a single TIME or LTIME literal.
            return ParseTimeOrLTime(stInterval, out ts);
        }

        private static bool ParseTimeOrLTime(String st, out TimeSpan ts)
        {
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
            IToken tFirst, tSecond;
            var type = scanner.GetNext(out tFirst);
            ts = TimeSpan.Zero;
            if (type != TokenType.TokenTypeTime && type != TokenType.TokenTypeLTime)
                return false;
            // A second token other than end of input means the text holds more than one literal,
            // which is not accepted.
            if (scanner.GetNext(out tSecond) != TokenType.TokenTypeEOI)
                return false;
            bool bOverflow;
            ulong ulNanos;
            if (type == TokenType.TokenTypeTime)
            {
                uint uiMillis;
                scanner.GetDuration(tFirst, out uiMillis, out bOverflow);
                // TIME durations come in milliseconds as uint, so the cast to ulong keeps the
                // product by one million from wrapping.
                ulNanos = ((ulong)uiMillis) * 1000 * 1000;
            }
            else // type == TokenType.TokenTypeLTime)
                scanner.GetLDuration(tFirst, out ulNanos, out bOverflow);
            // TimeSpan ticks are 100 ns, so 20 ms from a TIME literal gives 20 * 1000 * 1000 =
            // 20000000 ns and 200000 ticks.
            var ulTicks = ulNanos / 100;
            // Rejects a scanner overflow and any tick count that would turn negative when cast to
            // Int64.
            if (bOverflow || ulTicks > (ulong)Int64.MaxValue)
                return false;
            //Falls Parsing in Ordnung
            ts = new TimeSpan((Int64)ulTicks);
            return true;
        }

    }
    public static class DH
    {
        public static ISec GetSec(String secName, IEnumerable<IEntry> entries)
        {
            Fun1<ISec, bool> pred = s => GH.StrEqI(s.SecSyn.Name, secName);
            // Section names match ignoring case; the first matching section is returned.
            return Fun.Find(pred, Fun.Cast<ISec>(Fun.Filter<IEntry>(e => e is ISec, entries)));
        }

        public static IDef GetDef(String defName, IEnumerable<IEntry> entries)
        {
            Fun1<IDef, bool> pred = s => GH.StrEqI(s.DefSyn.Name, defName);
            return Fun.Find(pred, Fun.Cast<IDef>(Fun.Filter<IEntry>(e => e is IDef, entries)));
        }

        public static IEnumerable<ISec> GetSecs(String secName, IEnumerable<IEntry> entries)
        {
            Fun1<ISec, bool> pred = s => GH.StrEqI(s.SecSyn.Name, secName);
            // Unlike GetSec, every section with the name is returned, in entry order.
            return Fun.Filter(pred, Fun.Cast<ISec>(Fun.Filter<IEntry>(e => e is ISec, entries)));
        }
    }

    public class Msg : IMsg
    {
        private ELogSeverity    m_severity;
        private String          m_stMsg;
        private ISourcePos      m_pos;
        public Msg(ELogSeverity sev, String stMsg, ISourcePos pos)
        {
            m_severity  = sev;
            m_stMsg     = stMsg;
            m_pos       = pos;
        }
        public ELogSeverity Severity    { get { return m_severity; } }
        public String Message           { get { return m_stMsg; } }
        public ISourcePos Position      { get { return m_pos; } }
    }

    public class LPos : ILoggerPosObject
    {
        private Int32   m_nProj;
        private Guid    m_gdObj;
        private Int64   m_Pos;
        private Int16   m_Len;
        public LPos(Int32 nProj, Guid gdObj, Int64 pos, Int16 len)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_Pos   = pos;
            m_Len   = len;
        }
        public Int32 Project    { get { return m_nProj; } }
        public Guid ObjectGuid  { get { return m_gdObj; } }
        public Int64 Position   { get { return m_Pos; } }
        public Int16 Length     { get { return m_Len; } }
    }
    public static class GH
    {
        public static IObjectManager      OM      { get { return APEnvironment.ObjectMgr; } }
        public static T Resolve<T>(Int32 nProj, Guid gdObj)
        {
            var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj);
            // Returns default(T) when the object is missing or of a type not assignable to T,
            // instead of throwing.
            if (mo == null || !typeof(T).IsAssignableFrom(mo.Object.GetType()))
                return default(T);
            return (T) mo.Object;
        }
        public static T ResolveW<T>(Int32 nProj, Guid gdObj)
        {
            // Same as Resolve, but fetches the object for modification; the caller must hand it
            // back through SetObject.
            var mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gdObj);
            if (mo == null || !typeof(T).IsAssignableFrom(mo.Object.GetType()))
                return default(T);
            return (T) mo.Object;
        }
        public static bool StrEqI(string str1, string str2)
        {
            return String.Compare(str1, str2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }
        public static IApplicationObject GetParentApplication(Int32 nProj, Guid gdObj)
        {
            // Walks up the parent chain from the given object itself and resolves the first
            // application found; null when none is an application.
            for (var mos = OM.GetMetaObjectStub(nProj, gdObj); mos != null; mos = OM.GetMetaObjectStub(nProj, mos.ParentObjectGuid))
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return Resolve<IApplicationObject>(nProj, mos.ObjectGuid);
            return null;
        }
        public static readonly Guid GUID_POU_NAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        public static String GetUniquePOUName(Int32 nProj, Guid gdApp, String stBaseName)
        {
            Guid dummy;
            // The unique name is made within the POU namespace of the given application; the
            // returned GUID is not used.
            return OM.GetUniqueName(nProj, gdApp, GUID_POU_NAMESPACE, stBaseName, out dummy);
        }

        public static void AssertIsToModify(bool bIsToModify)
        {
            if (!bIsToModify)
                throw new InvalidOperationException("Object is read-only");
        }

        #region Global Variables

        public static IEnumerable<IVariable> GetGlobalVariablesOfGVLInterface(string stInterface)
        {
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stInterface, false, false, false, false);
            var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
            if (parser != null)
            {
                // The interface text is parsed as a global variable list named GVL; nothing is
                // yielded when the parser lacks IParser3 or the parse gives null.
                var globalVarSignature = parser.ParseGlobalVarlist("GVL");
                if (globalVarSignature != null)
                {
                    foreach (var variable in globalVarSignature.All)
                    {
                        yield return variable;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Wrapper, der ein <paramref name="T"/> aus dem Objectmanager per WriteLock zum Schreiben holt und im Dispose aufräumt.
    /// </summary>
    public class MOWrapper<T> : IDisposable where T : IObject
    {
        private Int32   m_nProj;
        private Guid    m_gdObj;

        private T       m_Obj;

        public MOWrapper (T obj) : this(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid) { }

        public MOWrapper(Int32 nProj, Guid gdObj)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;
            m_Obj   = default(T);
        }
        public T Object
        {
            get
            {
                // The object is fetched for writing only on first access, so a wrapper whose
                // Object is never read takes no write access.
                if (m_Obj == null)
                    m_Obj = GH.ResolveW<T>(m_nProj, m_gdObj);
                return m_Obj;
            }
        }
        public void Dispose()
        {
            if (m_Obj != null)
            {
                // The object is stored back only while it is still open for modification; the true
                // flag is passed through to SetObject.
                if (GH.OM.IsObjectToModify(m_Obj.MetaObject))
                    GH.OM.SetObject(m_Obj.MetaObject, true, null);
            }
        }
    }

    public class GenericAction : IUndoableAction
    {
        private Proc0   m_redo;
        private Proc0   m_undo;
        private String  m_stDescription;
        public GenericAction(Proc0 redo, Proc0 undo, String stDescription)
        {
            m_redo = redo;
            m_undo = undo;
            m_stDescription = stDescription;
        }
        public String Description { get { return m_stDescription; } }
        /// <summary>
        /// Undo and Redo just run the given delegates and always return null.
        /// </summary>
        public Object Undo() { m_undo(); return null; }
        public Object Redo() { m_redo(); return null; }
        /// <summary>
        /// Actions are never merged, so each one stays a separate undo step.
        /// </summary>
        public bool Merge(IUndoableAction a) { return false; }
    }
}
