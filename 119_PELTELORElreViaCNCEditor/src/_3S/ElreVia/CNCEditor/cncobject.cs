using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Hosts one CNC program source and acts as its project object. The source owns the program
    /// content, while this class adds the project-side rules (parent check, naming, refactoring
    /// context, build property flags) and the code generation for the compiler. Most members
    /// dereference SourceObject without a null check, so a source must be present before they are
    /// used.
    /// </summary>
    [StorageVersion("3.3.2.0")]
    [TypeGuid("{30632BEB-BEBE-47a5-ACB5-99BEC76BB971}")]
    public class CNCObject : GenericObject2, ICNCObjectI, ICNCObject, IObject, IFindReplace2, ILanguageModelProviderBuildPropertiesControl, IRefactoringCommandContext
    {
        /// <summary>
        /// Returns the single factory created in the static constructor, so every caller shares the
        /// same ICNCProgramSourceFactory instance.
        /// </summary>
        public static ICNCProgramSourceFactory ProgramSourceFactory { get { return s_cpsm; } }

        /// <summary>
        /// Leaves m_SourceObject null, so members that use SourceObject need a source assigned
        /// later, for example by deserialization of the SourceObject field.
        /// </summary>
        public CNCObject()
        {
        }

        /// <summary>
        /// Creates the source from the given type and binds it to this instance. A null type gives
        /// ArgumentNullException, and a type whose Create returns null gives ArgumentException with
        /// the type name in the message.
        /// </summary>
        public CNCObject(ICNCProgramSourceType t)
        {
            if (t == null)
                throw new ArgumentNullException("CNCObject");

            m_SourceObject = t.Create();
            if (m_SourceObject == null)
            {
                string st = string.Format(Strings.CNCObject_InvalidSourceType, t.Name);
                throw new ArgumentException(st);
            }
            m_SourceObject.MasterObject = this; // this build: the stand-in host keeps the added object itself (no stored copy whose AfterClone/AfterDeserialize would set it)
        }

        public ICNCProgramSource SourceObject { get { return m_SourceObject; } }

        /// <summary>
        /// Ändert den Programmtyp, wenn z. B. ein Maschinencode-Programm auf Schrittketten-Darstellung geändert wird.
        /// Interne Geometriedaten werden von dem alten auf den neuen Typ übernommen.
        /// Wenn das Programm eine falsche Syntax hat, kann die umwandlung nicht gemacht werden, und es wird entspchende Ausnahme geworfen.
        /// </summary>
        public void ChangeSourceType(ICNCProgramSourceType t)
        {
            // Only a change of type name triggers a conversion; passing the current type, or
            // another type object with the same Name, leaves the source untouched. The current
            // source's queue is rebuilt first, and the first ERROR message aborts the change, so a
            // program with errors keeps its old type.
            if (t.Name != SourceObject.SourceType.Name)
            {
                IEnumerable<ICNCMessage> msgs = SourceObject.RebuildQueue();
                ICNCMessage err1 = GetFirstError(msgs);
                if (err1 != null)
                {
                    string st = string.Format(Strings.CNCObject_ChangeSTErr_1, err1.Text);
                    throw new Exception(st);
                }

                // The geometry queue of the old source is the only data carried over. The new
                // source gets its MasterObject before BuildFromQueue runs.
                List<IGeoInfo> olq = SourceObject.Queue;

                ICNCProgramSource cpsNew = t.Create();
                if (cpsNew == null)
                {
                    string st = string.Format(Strings.CNCObject_InvalidSourceType, t.Name);
                    throw new ArgumentException(st);
                }

                cpsNew.MasterObject = this;
                cpsNew.BuildFromQueue(olq);

                // The swap happens last, so an exception from Create or BuildFromQueue leaves
                // m_SourceObject holding the old source.
                m_SourceObject = cpsNew;
            }
        }

        /// <summary>
        /// Returns the first message with ERROR severity in enumeration order, or null when there
        /// is none. Warnings and other severities are ignored, so a queue with only warnings still
        /// allows the type change.
        /// </summary>
        private static ICNCMessage GetFirstError(IEnumerable<ICNCMessage> msgs)
        {
            foreach (ICNCMessage msg in msgs)
                if (msg.Severity == CNCMessageSeverity.ERROR)
                    return msg;

            return null;
        }

        public ICNCSettings Settings { 
            get {
                // The settings stub is looked up from the project handle and this object's parent
                // guid, then opened for reading. When no stub is found, the property returns null.
                IMetaObjectStub mos = Common.FindCNCSettings(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
                if (mos != null) {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    return (ICNCSettings)mo.Object;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// ASCII support is decided by the source type, not by the individual program.
        /// </summary>
        public bool HasASCIIRepresentation()
        {
            return SourceObject.SourceType.SupportsASCIIRepresentation;
        }

        public string ASCIIRepresentation {
            get { return SourceObject.ASCIIRepresentation; } 
            set { SourceObject.ASCIIRepresentation = value; } 
        }

        /// <summary>
        /// The source's MasterObject is reset to this instance after a clone and after
        /// deserialization, the two ways an instance gets a source without passing through the
        /// constructors. A null source is skipped.
        /// </summary>
        public override void AfterClone()
        {
            if (m_SourceObject != null)
                m_SourceObject.MasterObject = this;
        }

        public override void AfterDeserialize()
        {
            if (m_SourceObject != null)
                m_SourceObject.MasterObject = this;
        }

        /// <summary>
        /// Returns 1 when any child objects are given, -1 when Common.AcceptsParentObject refuses
        /// the parent, and 0 when both checks pass. The child check comes first, so a refused
        /// parent together with children still gives 1. This matches AcceptsChildObject, which
        /// accepts no child type.
        /// </summary>
        public int CheckRelationships(IObject parent, IObject[] childObjects)
        {
            if (childObjects.Length > 0)
                return 1;

            if (!AcceptsParentObject(parent))
                return -1;

            return 0;
        }

        public bool CanRename
        {
            get {
                return SourceObject.CanRename;
            }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        private IMetaObject _metaObject=null;

        /// <summary>
        /// Fixed namespace guid shared by every CNCObject; both Namespace and NamespaceGuid return
        /// it.
        /// </summary>
        static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Gets the GUID of the object's unique name space.
        /// </summary>
        public static Guid NamespaceGuid { get { return GUID_POUNAMESPACE; } }

        /// <summary>
        /// Gets the GUID of the object's unique name space.
        /// </summary>
        public Guid Namespace { get { return NamespaceGuid; } }

        /// <summary>
        /// Checks whether the specified name is an allowed name for the object.
        /// The specified name must be the plain object name (without a path) and it
        /// must be a valid IEC 61131-3 identifier.
        /// </summary>
        public bool CheckName(string stName)
        {
            // A name must pass both the identifier check and the ASCII check, so a valid
            // identifier containing non-ASCII letters is refused.
            return Common.CheckIdentifier(stName) && Common.IsASCII(stName);
        }

        /// <summary>
        /// Reports no embedded objects by returning null rather than an empty array.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return SourceObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public string GetPositionText(long nPosition)
        {
            return SourceObject.GetPositionText(nPosition);
        }

        public void HandleRenamed()
        {
            SourceObject.HandleRenamed();

        }

        /// <summary>
        /// Gets and sets the IMetaObject which represents this object in the project database.
        /// </summary>
        public IMetaObject MetaObject { get { return _metaObject; } set { _metaObject = value; } }

        public IUniqueIdGenerator UniqueIdGenerator { get { return SourceObject.UniqueIdGenerator; } }

        /// <summary>
        /// Builds the language-model XML. It has root attributes for the application and object
        /// ids, a library-id for library projects, and a global-interface element named by
        /// GetGVLName that holds the declaration code. For some compiler versions it also adds a
        /// pou element whose body registers the object at runtime. Throws InvalidOperationException
        /// when no meta object is set.
        /// </summary>
        public string GetLanguageModel()
        {
            IMetaObject mo = _metaObject;
            if (mo == null) {
                string stError = Strings.CNCObject_Err_NoMeta;
                throw new InvalidOperationException(stError);
            }

            // GetParentApp throws when the parent is not an application and returns Guid.Empty
            // when there is no parent; the empty case is checked further down.
            Guid appGuid = GetParentApp();
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(_metaObject);

            StringWriter writer2 = new StringWriter();
            XmlTextWriter lmWriter = new XmlTextWriter(writer2);
            lmWriter.WriteStartElement("language-model");
            lmWriter.WriteAttributeString("application-id", appGuid.ToString());
            lmWriter.WriteAttributeString("object-id", XmlConvert.ToString(mo.ObjectGuid));

            // Bei Bibliotheksobjekten muß die Bibliotheksversionsnummer eingetragen werden.
            // Siehe auch CreateCompileInfo in Common.cs.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(mo.ProjectHandle);
            System.Diagnostics.Trace.Assert(project != null);

            if (project.Library)
                lmWriter.WriteAttributeString("library-id", project.Id);

            lmWriter.WriteStartElement("global-interface");
            lmWriter.WriteAttributeString("id", XmlConvert.ToString(mo.ObjectGuid));
            lmWriter.WriteAttributeString("name", GetGVLName(mo.Name));

            // The declaration text is generated with the CNC version chosen by
            // Common.CNCVersionToUse. The InBeforeCompile flag of the before-compile hook is
            // passed as bCheckVarType, which decides during serialization whether invalid variable
            // words are dropped with an error or written anyway.
            Version verCNC = Common.CNCVersionToUse(this);
            string stGlobalInterface = GetDeclarationCode(prop, appGuid, verCNC, CNCBeforeCompileHook.InBeforeCompile);
            if (appGuid == Guid.Empty && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                string stMsg = Common.CreateMsgPragma(-1, CNCMessageSeverity.ERROR, Strings.Error_CNCObjInPOUPoolCVTooSmall);
                stGlobalInterface = stGlobalInterface + "\n    " + stMsg + "\n";
            }
            if (appGuid == Guid.Empty && prop.CompileMode == CNCCompileMode.FILE)
            {
                string stMsg = Common.CreateMsgPragma(-1, CNCMessageSeverity.ERROR, Strings.Error_CNCObjInPOUPoolWithCMFile);
                stGlobalInterface = stGlobalInterface + "\n    " + stMsg + "\n";
            }

            // The interface element is omitted when the declaration text is empty.
            if (stGlobalInterface.Length > 0)
                lmWriter.WriteElementString("interface", stGlobalInterface);

            lmWriter.WriteEndElement(); // global-interface

            if ((prop.CompileMode != CNCCompileMode.FILE) &&                            // alle außer CompileModule FILE
                APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0) &&
                !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0)) {

                string body = GetImplementationSnippet();

                // Der folgende Block muß bei Änderungen unbedingt synchron zu meta.cs:ComputeDirectDependenceInternal() bleibena passt. 
                byte[] bytePouIDLM = mo.ObjectGuid.ToByteArray();
                // The POU id is derived from the object guid by incrementing byte 10 of its array
                // form, so it is fixed for a given object. In C#'s default unchecked context, a
                // byte value of 255 wraps to 0.
                bytePouIDLM[10]++;

                lmWriter.WriteStartElement("pou");
                lmWriter.WriteAttributeString("id", XmlConvert.ToString(new Guid(bytePouIDLM)));
                lmWriter.WriteAttributeString("name", mo.Name);
                // Solange kein Kompatibilitätsproblem auftritt, müssen die Programme im virtuellen Programm
                // nicht im letzten Streak aufgerufen werden. Dadurch hat man die Möglichkeit die Dummy-Programme durch eigene
                // Programme zu erweitern, die dann unmittelbar bei einem Reset zwischen der Initialisierung und dem Start
                // der virtuellen Achse zum Einsatz kommen können.
                string stInterface = string.Format(
@"
    {{attribute 'hide'}}
    {{attribute 'linkalways'}}
    {{attribute 'call_after_global_init_slot':='51000'}}
    {{implicit on}}
    PROGRAM {0}_POU
    VAR
    END_VAR
    ", mo.Name);

                lmWriter.WriteElementString("interface", stInterface);
                lmWriter.WriteElementString("body", body);
                lmWriter.WriteEndElement(); // pou

            }

            lmWriter.WriteEndElement(); // language-model
            lmWriter.Close();

            if (stGlobalInterface.Length > 0)
                return writer2.ToString();
            else
                return "";
        }

        /// <summary>
        /// Returns the parent guid unchanged. When a parent exists, its stub must describe an
        /// IApplicationObject, otherwise InvalidOperationException is raised. An object without a
        /// parent yields Guid.Empty without any lookup.
        /// </summary>
        private Guid GetParentApp()
        {
            IMetaObject mo = _metaObject;
            if (mo.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub mo2 = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
                if (!typeof(IApplicationObject).IsAssignableFrom(mo2.ObjectType))
                {
                    string stError = Strings.CNCObject_Err_NoApp;
                    throw new InvalidOperationException(stError);
                }
            }
            return mo.ParentObjectGuid;
        }
        private string GetDummyLMForFileMode(ICNCProperty prop, Guid gdApp)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
            {
                string stFileName = "_", stMD5 = "0";
                CNCDownloadInfo info = DLH.CreateDownloadInfo(this, new Dictionary<string, CNCDownloadInfo>(), 
                                                                     new Dictionary<string, bool>()); // In der Bib gibt es IEC-Programme nur in der Schrittkettendarstellung
                if (info != null)
                {
                    stFileName = info.FileEntry.FileName;
                    stMD5 = System.Convert.ToBase64String(info.FileEntry.MD5Sum);
                }

                StringBuilder sb = new StringBuilder();

                sb.Append("{implicit on}\n");
                sb.Append("{attribute 'hide'}\n");
                sb.Append("{attribute 'linkalways'}\n");
                sb.Append("VAR_GLOBAL\n");

                // if you change MD5 prefix,
                // you have to change it in CNCRegistry::CompareLMs()
                string FileNameMD5 = String.Format("{0};{1}", stMD5, stFileName);
                // The declared STRING length is the exact length of the combined text, so the
                // literal always fits the declaration.
                sb.AppendFormat("__MD5_{0} : STRING({1}) := '{2}' ;\n", _metaObject.Name, 
                                FileNameMD5.Length, 
                                FileNameMD5);
                sb.Append("END_VAR\n");

                return sb.ToString();
            }
            else
                return "";
        }

        public string GetDeclarationCode()
        {
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(_metaObject);
            return GetDeclarationCode(prop, GetParentApp(), Common.CNCVersionToUse(this), CNCBeforeCompileHook.InBeforeCompile);
        }

        /// <summary>
        /// Dispatches on compile mode. FILE gives the MD5 stub; SMC_CNC_REF converts the source to
        /// G-code and serializes it; every other mode simulates the geometry into an output queue
        /// using the configured queue size and start position. The assert requires the source type
        /// to support the selected mode.
        /// </summary>
        private string GetDeclarationCode(ICNCProperty prop, Guid gdApp, Version verCNC, bool bCheckVarType)
        {
            System.Diagnostics.Trace.Assert(CNCProgramSourceFactory.SupportsCompileMode(SourceObject.SourceType, prop.CompileMode));

            if (prop.CompileMode == CNCCompileMode.FILE) 
                return GetDummyLMForFileMode(prop, gdApp);
            else if (prop.CompileMode == CNCCompileMode.SMC_CNC_REF) {
                string stProgText;
                IEnumerable<ICNCMessage> msgsParse = SourceObject.ConvertToGCode(out stProgText);
                List<ICNCMessage> msgsSer = new List<ICNCMessage>(); // hier hinterher die Positionsmessages anhängen, welche auch schon in msgsParse enthalten sind.
                return GetCNCREFDeclarationCode(_metaObject.Name, stProgText, this, true, bCheckVarType, msgsParse, msgsSer, verCNC);
            }
            else
                return GetQueueDeclarationCode(_metaObject.Name, prop.QueueSize, new PosInfo(prop.StartPosition), verCNC);
        }

        public static string GetCNCREFDeclarationCode(string stName, string stProgText, ICNCObjectI cnc, bool bPositionPragmas, bool bCheckVarType, 
                                                      IEnumerable<ICNCMessage> msgsIn, List<ICNCMessage> msgsOut, Version verCNC)
        {
            System.Diagnostics.Trace.Assert(cnc != null);
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(cnc.MetaObject);
            System.Diagnostics.Trace.Assert(prop != null);

            string stNameD = stName + "_D";
            // Alle von der Simulation generierten Messages auch im Fenster ausgeben und den Fehlerfrei-Status an gdApp melden:
            List<string> lstrMessages = new List<string>();

            // Nach der Preprocessierung:
            GProgram prog = ParseProg(stProgText, cnc.Settings.PathPreprocessors, Common.CompilerVersionToUse, prop.CompileMode);
            List<GSentence> lstSentences = prog.Sentences;
            // velocity etc. an den Beginn setzen:
            List<GElem> lstDefaultVel = new List<GElem>();
            // A leading N0 sentence sets the default velocity (F), acceleration (E) and negated
            // deceleration (E) from the property; for DefaultDeceleration 500 the third word is
            // E-500. The three FF values are only added when they are nonzero.
            lstDefaultVel.Add(new GWord('N', 0));
            lstDefaultVel.Add(new GWord('F', prop.DefaultVelocity));
            lstDefaultVel.Add(new GWord('E', prop.DefaultAcceleration));
            lstDefaultVel.Add(new GWord('E', -prop.DefaultDeceleration));
            if (prop.DefaultVelocityFF != 0)
                lstDefaultVel.Add(new GWord('ë', prop.DefaultVelocityFF));
            if (prop.DefaultAccelerationFF != 0)
                lstDefaultVel.Add(new GWord('Ñ', prop.DefaultAccelerationFF));
            if (prop.DefaultDecelerationFF != 0)
                lstDefaultVel.Add(new GWord('Ñ', -prop.DefaultDecelerationFF));
            lstDefaultVel.Add(new GCodeNL());
            lstSentences.Insert(0, new GSentence(GSentence.Category.OTHER
                , 0
                , false, lstDefaultVel));
            // With Use3DMode, an N0 G17 sentence is inserted at index 0 after the default sentence
            // was inserted, so the final order is the G17 sentence, then the default sentence,
            // then the parsed program.
            if (prop.Use3DMode) // Rundungen per G17 über alle Achsen interpolieren
            {
                // #### Vorsicht: Wenn Programmanfang geändert wird, passen die Quelllinkangaben und damit auch die Bodypragmas
                // #### an andern Stellen nicht mehr!
                List<GElem> lstDim3 = new List<GElem>();
                lstDim3.Add(new GWord('N', 0));
                lstDim3.Add(new GWord('G', 17));
                lstDim3.Add(new GCodeNL());
                lstSentences.Insert(0, new GSentence(GSentence.Category.G
                    , 17
                    , false, lstDim3));
            }
            // append messages
            msgsOut.AddRange(msgsIn);
            msgsOut.AddRange(Convert(prog.Messages));
            Common.AppendMsgPragmas(Fun.Join(msgsIn, Convert(prog.Messages)), lstrMessages);

            StringBuilder sb = new StringBuilder();

            // Attributes and declaration header:
            // #### kritischer Teil von Serialisierung des VAR_GLOBAL-Blocks ####
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                sb.Append("{attribute 'linkalways'}\n");       // linkalways if global variable
            sb.Append("VAR_GLOBAL\n");
            string stIndent = "    ";

            // Die Serialisierung der Strings ist nur bei V3.5.6 und höher möglich (SP9):
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)) {
                sb.Append(stIndent);
                sb.Append("{attribute 'init_on_onlchange'}\n");

                if (prog.UsedStrings.Count > 0) {
                    sb.Append(stName);
                    sb.Append("_asStrings : ARRAY[1..");
                    sb.Append(prog.UsedStrings.Count.ToString());
                    sb.Append("] OF STRING := [\r\n\t'");

                    // The flag is false only before the first string, so the separator is written
                    // before every entry except the first.
                    bool _bIsFirst = false;
                    foreach (string s in prog.UsedStrings) {
                        if (_bIsFirst)
                            sb.Append("', \r\n\t'");
                        sb.Append(s);
                        _bIsFirst = true;
                    }

                    sb.Append("'];\n");
                }
            }

            StringBuilder sb2 = new StringBuilder();

            // nBodyLines counts serialized G words, not sentences. It drives the opening " := ["
            // before the first word, the commas between later words, the nElements value and the
            // upper bound of the word array.
            int nBodyLines = 0;
            // 1) decl end
            foreach (GSentence gs in prog.Sentences) {
                IEnumerable<GElem> lst = gs.Elems;

                // fügt einen ganz am anfang der Zeile eine G-Wort mit der Nummer der Quell-Zeile ein
                if (verCNC >= new Version(3, 5, 2, 0) && gs.SourceLine != 0)
                    lst = Fun.Join(Fun.Tuple<GElem>(new GWord('\u0080', gs.SourceLine)), gs.Elems);

                foreach (GElem gelem in lst) {
                    GWord w = gelem as GWord;
                    if (w != null) {
                        if (nBodyLines == 0)
                            sb2.Append(" := [");
                        else
                            sb2.Append(",");
                        sb2.Append('\n');
                        List<ICNCMessage> msgs = new List<ICNCMessage>();
                        SerializeGCW(cnc, sb2, w, msgs, "        " /* doppelter Einzug als i2 + i3*/, gs.Type == GSentence.Category.M, bPositionPragmas, bCheckVarType, stName);
                        msgsOut.AddRange(msgs);
                        // Fehlermeldungen von der Serialisierug in Pragemas umwandeln:
                        foreach (ICNCMessage msg in msgs) {
                            bool verfied = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0);
                            lstrMessages.Add(Common.CreateMsgPragma(msg.PositionLM, msg.Severity, msg.Text, verfied));
                        }
                        nBodyLines++;
                    }
                }
            }
            // The closing bracket is only written when at least one word was emitted; otherwise
            // the array declaration ends with just the semicolon.
            if (nBodyLines > 0)
                sb2.Append(']');
            sb2.Append(";\n");

            // body header:
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) {
                sb.Append(stIndent);
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }

            sb.Append(stIndent);
            sb.Append(stName);
            sb.Append(" : SMC_CNC_REF := (nElements := ");
            sb.Append(nBodyLines);
            sb.Append(", strProgramName := '");
            sb.Append(stName);
            sb.Append("', piStartPosition := ");
            new PosInfo(prop.StartPosition).GetInitializationCode(sb);
            sb.Append(", pgc := ADR(");
            sb.Append(stNameD);
            sb.Append(')');
            if (verCNC >= new Version(3, 4, 4, 0))
                sb.Append(", xPartofLM := TRUE");
            sb.Append(");\n");

            // body:
            stIndent = "    ";
            sb.Append(stIndent);
            sb.Append("{attribute 'blobinit'}\n");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) {
                sb.Append(stIndent);
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }
            sb.Append(stIndent);
            sb.Append(stNameD);
            sb.Append(" : ARRAY[0..");
            sb.Append(nBodyLines - 1);
            sb.Append("] OF SMC_GCODE_WORD");
            sb.Append(sb2.ToString());

            // decl begin
            foreach (string stMessage in lstrMessages) {
                sb.Append(stIndent);
                sb.Append(stMessage);
            }
            sb.Append("END_VAR\n");

            return sb.ToString();
        }
        /// <summary>
        /// Parst ein Programm und erstellt eine Liste der G-Wörter.
        /// </summary>
        private static GProgram ParseProg(string stProgText, IEnumerable<IFBConfigData> pathPreprocessors, Version verCompiler, CNCCompileMode cncCompileMode)
        {
            return GHelpers.Parse(stProgText, GHelpers.GetPreprocState(pathPreprocessors), verCompiler, cncCompileMode);
        }
        /// <summary>
        /// Serialisiert ein G-Wort in eine Zeile IEC-Source. Dabei prüft diese Routine auch die Adresse.
        /// </summary>
        /// <param name="bInMFun">true, wenn serialisierung innerhalb einer M-Funktion ist</param>
        /// <param name="bPositionPragmas">User-Ids für die Zuordnung Fehler -> Quelle werden eingefügt</param>
        private static void SerializeGCW(ICNCObjectI cnc, StringBuilder sb, GWord gcw, List<ICNCMessage> msgs, string stIndent, bool bInMFun, bool bPositionPragmas, bool bCheckVarType, string stName)
        {
            Din66025Pos posDin = new Din66025Pos(gcw._iSourceLine, (short)gcw._iColumnNumber);
            if (bPositionPragmas) {
                sb.Append(stIndent);
                sb.AppendFormat("{{p {0} }}\n", posDin.ToPosIDLM(gcw._iLength));
            }
            sb.Append(stIndent);
            sb.Append("(byLetter := ");
            sb.Append((ushort)gcw.Address);
            // Numeric words fill both value fields. An INT 7 gives fValue 7 and diValue 7, while a
            // REAL 2.6 gives fValue 2.6 and diValue 3 after Math.Round; that call rounds midpoints
            // to even, so 2.5 gives 2.
            if (gcw.Type == GVType.INT ||
                gcw.Type == GVType.REAL) {
                double dblValue = gcw.Type == GVType.REAL ?
                                                gcw.DoubleValue : gcw.IntValue;
                int    iValue   = gcw.Type == GVType.INT ?
                                                 gcw.IntValue : (int)Math.Round(gcw.DoubleValue);
                sb.Append(", ");
                GeoHelpers.SerializeI(sb, dblValue, "fValue");
                sb.Append(", ");
                GeoHelpers.SerializeI(sb, iValue, "diValue");
            }
            else if (gcw.Type == GVType.VAREXP) {
                bool bInvalidVarType = false;
                string msg;
                IType type = cnc.SourceObject.GetIECVarType(gcw.VarExp, out msg /* from RebuildQueue */);
                if (type == null)
                    bInvalidVarType = true;
                else if (bInMFun &&
                         gcw.Address == 'O') // type of first element must be SMC_M_PARAMETERS
                {
                    // Freigabe von Pointern auf eien SMC_M_PARAMETERS-Array (gilt für die "SMC_V3_LIB > 2.5" und "SMC_V3_LIB, found in older project"), also "SMC_M_PARAMETERS" und "SMC_CNC2_LIB.SMC_M_PARAMETERS"
                    bool bValid = false;
                    if (type.Class == TypeClass.USERDEF)
                        if (type is IUserdefType2) {
                            IUserdefType2 ut2 = (IUserdefType2)type;
                            string st = ut2.NameExpression.ToString().ToUpperInvariant();
                            bValid = st == "SMC_M_PARAMETERS" ||
                                     st.EndsWith(".SMC_M_PARAMETERS");
                        }

                    if (!bValid) {
                        msg = String.Format(Strings.InvalidMParamsVar_Format, gcw.VarExp, type);
                        bInvalidVarType = true;
                    }
                }
                else if (type.Class == TypeClass.USERDEF) {
                    msg = String.Format(Strings.InvalidExpressionTypeException_Format, gcw.VarExp, type);
                    bInvalidVarType = true;
                }

                // The default of 1 is written when the type is invalid and checking is turned
                // off, or for an accepted M-parameter structure variable.
                short byVarType = 1; // bytes
                // For accepted non-user-defined types, the SMC type code comes from GetSMCVarType;
                // a class without a code (-1) also marks the word invalid.
                if (!bInvalidVarType && type.Class != TypeClass.USERDEF) {
                    byVarType = GetSMCVarType(type);
                    if (byVarType == -1) {
                        msg = String.Format(Strings.InvalidExpressionTypeException_Format, gcw.VarExp, type);
                        bInvalidVarType = true;
                    }
                }

                // Address and type are written when the word is valid or when type checking is
                // off. Otherwise only byLetter remains in the initializer, and an ERROR GMessage
                // with the word's line, column and length is added.
                if (!bInvalidVarType || !bCheckVarType) {
                    sb.Append(", pAdr := ADR(");
                    sb.Append(gcw.VarExp);
                    sb.Append(')');

                    // Ab V3.5.5.0 ist es möglich den Variablentype dynamisch (r :=TYPEOF(x); size:=(r and 0x1f) * lkupByteSize[r >> 5])
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                        sb.AppendFormat(", byVarType := ANY_TO_BYTE(__TYPEOF({0}) + 32)", gcw.VarExp);
                    else
                        sb.AppendFormat(", byVarType := {0}", byVarType);
                }
                else
                    msgs.Add(new GMessage(msg, "", gcw._iSourceLine, gcw._iColumnNumber, gcw._iLength, CNCMessageSeverity.ERROR));
            }
            else if (gcw.Type == GVType.STRING &&
                     APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)) {
                sb.Append(", pAdr := ADR(");
                sb.Append(stName);
                sb.Append("_asStrings[");
                sb.Append(gcw.StringPos);
                sb.Append("]), byVarType := ANY_TO_BYTE(SMC_TYPE_STRING)");
            }
            else
                Trace.Fail("Invalid gcode type");
            sb.Append(')');
        }

        /// <summary>
        /// Casts each parser message to ICNCMessage; GMessage values are also added directly to
        /// ICNCMessage lists in SerializeGCW.
        /// </summary>
        public static IEnumerable<ICNCMessage> Convert(IEnumerable<GMessage> es)
        {
            return Fun.Cast<ICNCMessage>(es);
        }

        /// <summary>
        /// Maps elementary type classes to the SMC type codes named in the trailing comments. Any
        /// class not listed returns -1, which SerializeGCW treats as an invalid variable type.
        /// </summary>
        static short GetSMCVarType(IType t)
        {
            switch (t.Class) {
                case TypeClass.BOOL: return 1;  // SMC_TYPE_BOOL
                case TypeClass.SINT: return 2;  // SMC_TYPE_SINT
                case TypeClass.USINT: return 3;  // SMC_TYPE_USINT
                case TypeClass.BYTE: return 4;  // SMC_TYPE_BYTE
                case TypeClass.INT: return 5;  // SMC_TYPE_INT
                case TypeClass.UINT: return 6;  // SMC_TYPE_UINT
                case TypeClass.WORD: return 8;  // SMC_TYPE_WORD
                case TypeClass.STRING: return 11;  // SMC_TYPE_STRING
                case TypeClass.TIME: return 14;  // SMC_TYPE_TIME
                case TypeClass.DINT: return 15;  // SMC_TYPE_DINT
                case TypeClass.UDINT: return 16;  // SMC_TYPE_UDINT
                case TypeClass.DWORD: return 17;  // SMC_TYPE_DWORD
                case TypeClass.REAL: return 22;  // SMC_TYPE_REAL
                default: return -1;
            }
        }

        /// <summary>
        /// Produces the runtime registration call for the pou body. SMC_CNC_REF objects register
        /// with g_CNCProgManager and all other modes with g_CNCQueueManager, each wrapped in a
        /// compile-time check that the matching manager POU is defined.
        /// </summary>
        private string GetImplementationSnippet()
        {
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(_metaObject);
            System.Diagnostics.Trace.Assert(CNCProgramSourceFactory.SupportsCompileMode(SourceObject.SourceType, prop.CompileMode));
            StringBuilder sb = new StringBuilder();

            if (prop.CompileMode == CNCCompileMode.SMC_CNC_REF)
                sb.AppendFormat(@"
{{IF defined(pou:SMC_CNC_PROGRAMOBJECTMANAGER)}}
g_CNCProgManager.Register(ADR({0}));
{{END_IF}}
", _metaObject.Name);
            else sb.AppendFormat(@"
{{IF defined(pou:SMC_CNC_OUTQUEUEOBJECTMANAGER)}}
g_CNCQueueManager.Register(ADR({0}));
{{END_IF}}
", _metaObject.Name);

            return sb.ToString();
        }

        string GetQueueDeclarationCode(string stName, int iQueueSize, PosInfo piStartPosition, Version verCNC)
        {
            int nGeoInfos = 0;
            int nArraySize = 0;
            List<IGeoInfo> lstResult = null;
            List<string> lstrMessages = new List<string>();

            // Variablen ermitteln
            if (SourceObject.UsedIECVariables.Count > 0)
            {
                lstrMessages.Add(Common.CreateMsgPragma(0, CNCMessageSeverity.ERROR, Strings.CNCED_VarsAndOutQueueError));
            }
            else
            {
                IEnumerable<ICNCMessage> msgs = SourceObject.RebuildQueue();
                Common.AppendMsgPragmas(msgs, lstrMessages);

                // Geometriesimulation durchführen
                try
                {
                    ICNCSettings sett = Settings;
                    IEnumerable<IGeoInfo> erg = FBSim.Run(sett.Access, 
                                                          sett.PathPreprocessors, 
                                                          iQueueSize, 
                                                          piStartPosition, 
                                                          SourceObject.Queue);
                    lstResult = new List<IGeoInfo>(erg);
                    nGeoInfos = lstResult.Count;
                    // Three extra elements beyond the simulation results are reserved. For 5
                    // results, nCapacity is 8, nWritePos is 5, and the buffer is ARRAY[0..7] OF
                    // SMC_GEOINFO.
                    nArraySize = nGeoInfos + 3;   // zusätzliche Elemente
                }
                catch (FBException ex)
                {
                    long lPosition = ex.SourceLine == -1 ? (long)-1 : new Din66025Pos(ex.SourceLine, 0).ToPosIDLM(0);
                    string stErr = string.Format("{0} : {1}", Strings.CNCED_TitleErrorPreproc, ex.Message);
                    lstrMessages.Add(Common.CreateMsgPragma(lPosition, CNCMessageSeverity.ERROR, stErr));
                }
            }

            // Code generieren
            StringBuilder sb = new StringBuilder(nGeoInfos * 1000 + 100);
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                sb.Append("{attribute 'linkalways'}\n");       // linkalways if global variable
            sb.Append("VAR_GLOBAL\n");

            string stIndent = "    ";
            string qName = stName + "_Q";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) {
                sb.Append(stIndent);
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }
            sb.Append(stIndent);
            sb.Append(stName);
            sb.Append(" : SMC_OUTQUEUE := (nReadPos:=0, bFull:=FALSE, bEndOfList:=TRUE, byGenerator:=255, strProgramName:='");
            sb.Append(stName);
            sb.Append("', pbyBuffer := ADR(");
            sb.Append(qName);
            sb.Append("), nCapacity := ");
            sb.Append(nArraySize);
            sb.Append(", nWritePos := ");
            sb.Append(nGeoInfos);
            if (verCNC >= new Version(3, 4, 4, 0))
                sb.Append(", xPartofLM := TRUE");
            sb.Append(");\n");

            // body:
            sb.Append(stIndent);
            sb.Append("{attribute 'blobinit'}\n");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) {
                sb.Append(stIndent);
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }
            sb.Append(stIndent);
            sb.Append(qName);
            sb.Append(" : ARRAY[0..");
            sb.Append(nArraySize - 1);
            sb.Append("] OF SMC_GEOINFO");
            stIndent = "        ";
            int i;
            // Each result writes its own initializer. The list opens before the first element and
            // closes after the last, and with no results no initializer list is written at all.
            for (i = 0; i != nGeoInfos; i++ )
            {
                if (i == 0) sb.Append(" := [\n");

                lstResult[i].GetInitializationCode(sb, stIndent, verCNC);

                if (i + 1 != nGeoInfos) sb.Append(",\n");
                else sb.Append("]");
            }
            sb.Append(";\n");

            // decl end
            stIndent = "    ";
            foreach (string stMessage in lstrMessages)
            {
                sb.Append(stIndent);
                sb.Append(stMessage);
            }
            sb.Append("END_VAR\n");

            return sb.ToString();
        }


        /// <summary>
        /// Search and replace are delegated to the source object, which interprets the positions
        /// and lengths.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return SourceObject.GetSearchableTextBlocks();
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return SourceObject.GetSearchableTextBlocks(nPosition, nLength);
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            SourceObject.Replace(nPosition, nLength, stReplacement);
        }


        #region ILanguageModelProviderBuildPropertiesControl-Member
        /// <summary>
        /// Fixed answers for the build properties dialog: the dialog is shown and
        /// exclude-from-build can be changed, while external, system call, link always and compiler
        /// defines stay disabled.
        /// </summary>
        public bool ShowPropertiesDialog
        {
            get { return true; }
        }

        // exclude from building
        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }

        // external
        public bool ExternalEnabled
        {
            get { return false; }
        }

        // enable system call
        public bool EnableSystemCallEnabled
        {
            get { return false; }
        }

        // link always
        public bool LinkAlwaysEnabled
        {
            get { return false; }
        }

        // compiler defines
        public bool CompilerDefinesEnabled
        {
            get { return false; }
        }
        #endregion ILanguageModelProviderBuildPropertiesControl-Member

        #region IRefactoringCommandContext-Member
        /// <summary>
        /// Offers a signature refactoring context, using the object guid and name, only when a meta
        /// object exists and its compile mode is SMC_CNC_REF or SMC_OUT_QUEUE. Otherwise the out
        /// values are Guid.Empty and an empty string, with context None.
        /// </summary>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            if (MetaObject != null && CreatesSignature(MetaObject))
            {
                signatureGuid = MetaObject.ObjectGuid;
                stDescription = MetaObject.Name;
                return RefactoringContextType.Signature;
            }
            signatureGuid = Guid.Empty;
            stDescription = "";
            return RefactoringContextType.None;
        }

        #endregion IRefactoringCommandContext-Member

        #region ICNCObject Member
        private static bool CreatesSignature(IMetaObject mo)
        {
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(mo);
            return prop.CompileMode == CNCCompileMode.SMC_CNC_REF ||
                       prop.CompileMode == CNCCompileMode.SMC_OUT_QUEUE;
        }

        /// <summary>
        /// Gets the name of the GVL implicitly created for this object.
        /// In most cases it is the name of the requested metaobject,
        /// but if compiler version is checked "equal or greater than 3.5.5.0",
        /// the "GVL_for_" string is prepended.
        /// </summary>
        /// <returns>The name of the GVL implicitly created for this object.</returns>
        internal static string GetGVLName(string stMetaObjectName) {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                return "GVL_for_" + stMetaObjectName;
            else
                return stMetaObjectName;
        }
        #endregion ICNCObject

        #region data

        /// <summary>
        /// The program source held by this object, serialized under the name SourceObject. It is
        /// set by the type constructor and by ChangeSourceType, and AfterClone and AfterDeserialize
        /// restore its MasterObject.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.3.2.0")]
        [DefaultSerialization("SourceObject")]
        ICNCProgramSource m_SourceObject = null;

        static CNCProgramSourceFactory s_cpsm = null;
        static CNCBeforeCompileHook s_bcHook = null;
        static CNCDownloadHook s_dlHook = null;

        /// <summary>
        /// Creates the shared factory and the before-compile and download hook objects once, before
        /// the type is first used by any instance or static member.
        /// </summary>
        static CNCObject()
        {
            s_cpsm = new CNCProgramSourceFactory();
            s_bcHook = new CNCBeforeCompileHook();
            s_dlHook = new CNCDownloadHook();
        }
        #endregion data

    }
}
