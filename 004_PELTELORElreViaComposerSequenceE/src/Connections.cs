/*
 * Registers a composer extension with the prefix "mse" and adds an optional "Sequence" section to
 * module declarations. The section holds four mutually exclusive flags (Branch, Parallel, Step,
 * Root), name lists, and variable entries for online active state, breakpoints and watching.
 * During analysis, CheckModStep checks those entries against the module's std.Parameters,
 * std.Slots and std.IO sections and its implementing variables, and records messages in
 * IAnalyzerArgs. ModuleStepDeclCreator reads the same section into a ModuleStepDecl. The static
 * helper stored by SetComposerHelperClass feeds DFF and DTF, so it has to be set before DeclSpec
 * is read.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    #region Section Step Extension

    [TypeGuid("{1F7D6667-A077-4B40-B35D-52A3811CB513}")]
    public class ModuleStepExtension: IComposerExtension6
    {
        #region IComposerExtension
        /// <summary>
        /// Static, so one helper is shared by every instance of the extension; it stays null until
        /// SetComposerHelperClass runs, and DFF, DTF and ComposerH all read it.
        /// </summary>
        private static IComposerHelper m_ComposerHelperClass;

        /// <summary>
        /// Used as ExtensionPrefix and by ModuleStepDeclCreator.Read to build the section name
        /// "mse.Sequence"; ModuleStepDeclCreator.ID repeats the same literal on its own.
        /// </summary>
        public static string SPrefix { get { return "mse"; } }

        public static IComposerHelper ComposerH{ get{ return m_ComposerHelperClass;}}

        public string ExtensionPrefix
        {
            get { return SPrefix; }
        }

        /// <summary>
        /// Each read allocates a new one-element array, so callers never share the returned array.
        /// </summary>
        public IModuleInstanceSubeditorFactory[] SubeditorFactories
        {
            get
            {
                return new IModuleInstanceSubeditorFactory[] {
                    new ModuleStepEditorFactory()
                };
            }
        }

        public IModuleInstanceDataFactory[] InstanceDataFactories
        {
            get
            {
                return new IModuleInstanceDataFactory[] {
                    new MSEInstanceDataFactory()
                };
            }
        }

        /// <summary>
        /// An empty array: this extension contributes no generators.
        /// </summary>
        public IGeneratorFactory[] GeneratorFactories
        {
            get
            {
                return new IGeneratorFactory[]
                    {};
            }
        }

        /// <summary>
        /// Built anew on each read: CheckAll is the declaration-level check, ModStepSpec is the
        /// single section spec and ModuleStepDeclCreator is the single creator. ModStepSpec goes
        /// through DTF and DFF, so reading this before SetComposerHelperClass dereferences a null
        /// helper.
        /// </summary>
        public IDeclSpec DeclSpec
        {
            get
            {
                return (new DeclSpec (
                    new CheckDecl (ModuleStepExtension.CheckAll),
                     Fun.Tuple (ModStepSpec ()),
                     Fun.Tuple (new IExtensionDeclCreator[] { new ModuleStepDeclCreator () })
                 ));
            }
        }

        public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
        {
            get
            {
                // One default InsertDeclSpec wrapped as a one-item sequence.
                return Fun.Tuple (new InsertDeclSpec[] {
                    new InsertDeclSpec ()
                });
            }
        }

        /// <summary>
        /// Intentionally empty; no default instance data is written.
        /// </summary>
        public void SetDefaultModuleInstanceData (ISec defSec, IModuleInstanceObject mio)
        {
        }
        /// <summary>
        /// Overwrites the static field for all instances, so the last call wins.
        /// </summary>
        public void SetComposerHelperClass (IComposerHelper helperClass)
        {
            m_ComposerHelperClass = helperClass;
        }

        #endregion IComposerExtension

        #region Analyze

        /// <summary>
        /// Always true; the declaration-level check never rejects, and all real checking happens
        /// per section in CheckModStep.
        /// </summary>
        static bool CheckAll (IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }

        #endregion Analyze

        #region Analyze default declaration

        /// <summary>
        /// An optional "Sequence" section that allows the "UPDATE" modifier, takes no target
        /// (false) and is checked by CheckModStep. Every entry is optional. This is an instance
        /// method only because DefOptVar is one.
        /// </summary>
        ISecSpec ModStepSpec ()
        {
            return SecOpt ("Sequence",
                Fun.Tuple ("UPDATE"),
                false,
                "core_Application_Composer.chm::/ac_module_fb_sec_sequence.htm",
                CheckModStep,
                Fun.Tuple (new IEntrySpec[] {
                DefOpt ("Branch", DTF.GetDefTypeBoolFlag (), null),
                DefOpt ("Parallel", DTF.GetDefTypeBoolFlag (), null),
                DefOpt ("Step", DTF.GetDefTypeBoolFlag (), null),
                DefOpt ("Root", DTF.GetDefTypeBoolFlag (), null),
                DefOptDeclRefListSec ("VisibleParams"),
                DefOptDeclRefListSec ("VisibleRefs"),
                DefOptDeclRefListSec ("VisibleIOs"),
                DefOptDeclRefListSec ("VisibleJumpRefs"),
                DefOptDeclRefListSec ("AConnectionColor"),
                DefOptDeclRefListSec ("BConnectionColor"),
                DefOptVar ("OnlineActiveVar", (null)),
                DefOptVar ("OnlineBreakpointVar", (null)),
                DefOptVar ("OnlineBreakpointActiveVar", (null)),
                DefOptDeclRefListSec ("OnlineWatchVars"),
           }));
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failing group: the four flags must be
        /// exclusive, at least one must be present, each listed name must exist in the declaration,
        /// and the breakpoint variables must come as a pair. A null result from MDH.GetDef is
        /// treated as "entry absent".
        /// </summary>
        static bool CheckModStep (IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            IDef defDeclBranch = MDH.GetDef(sec, "Branch");
            IDef defDeclParallel = MDH.GetDef(sec, "Parallel");
            IDef defDeclStep = MDH.GetDef(sec, "Step");
            IDef defDeclRoot = MDH.GetDef(sec, "Root");
            IDef defDeclVisibleParams = MDH.GetDef(sec, "VisibleParams");
            IDef defDeclVisibleRefs = MDH.GetDef(sec, "VisibleRefs");
            IDef defDeclVisibleIOs = MDH.GetDef(sec, "VisibleIOs");
            IDef defDeclVisibleJumpRefs = MDH.GetDef(sec, "VisibleJumpRefs");
            IDef defDeclColorA = MDH.GetDef(sec, "AConnectionColor");
            IDef defDeclColorB = MDH.GetDef(sec, "BConnectionColor");
            IDef defDeclBreakpoint = MDH.GetDef(sec, "OnlineBreakpointVar");
            IDef defDeclBreakpointActive = MDH.GetDef(sec, "OnlineBreakpointActiveVar");
            IDef defDeclWatchedVars = MDH.GetDef(sec, "OnlineWatchVars");

            // Counts how many of the four flags are present; for example, Branch plus Step gives
            // 1+0+1+0 = 2, which fails the next test.
            int setCount = (defDeclBranch != null ? 1 : 0) + (defDeclParallel != null ? 1 : 0) + (defDeclStep != null ? 1 : 0) + (defDeclRoot != null ? 1 : 0);
            if (setCount > 1)
            {
                string s = string.Format(MSEStrings.StdExt_DefMustBeDifferent, "Branch", "Parallel", "Step", "Root");
                Error(args, s, sec.SecSyn.Pos);
                return false;
            }

            // Once setCount is no more than 1, this is the same as setCount == 0, so a section
            // that sets none of the flags is rejected.
            if (defDeclBranch == null && defDeclParallel == null && defDeclStep == null && defDeclRoot == null )
            {
                string s = string.Format(MSEStrings.StdExt_DefMustBeSet, "Branch", "Parallel", "Step", "Root");
                Error(args, s, sec.SecSyn.Pos);
                return false;
            }

            // Each list check adds one error per missing name before it returns false, and that
            // false return skips every later check.
            if (defDeclVisibleParams != null && !CheckParameter (defDeclVisibleParams, args, mdclFull, sec))
                return false;
            // VisibleRefs and VisibleJumpRefs need slots marked REFERENCE (isRef true), while the
            // two color lists below need slots marked SUBMODULE.
            if (defDeclVisibleRefs != null && !CheckSlots(defDeclVisibleRefs, args, mdclFull, sec, true))
                return false;
            if (defDeclVisibleIOs != null && !CheckIO(defDeclVisibleIOs, args, mdclFull, sec))
                return false;
            if (defDeclVisibleJumpRefs != null && !CheckSlots(defDeclVisibleJumpRefs, args, mdclFull, sec, true))
                return false;

            if (defDeclColorA != null && !CheckSlots(defDeclColorA, args, mdclFull, sec, false))
                return false;
            if (defDeclColorB != null && !CheckSlots(defDeclColorB, args, mdclFull, sec, false))
                return false;

            // CheckOnlineWatchVars always returns true, so this line never ends the method;
            // unknown names show up only as messages in args.
            if (defDeclWatchedVars != null && !CheckOnlineWatchVars(defDeclWatchedVars, args, mdclFull, sec))
                return false;

            // Because && binds tighter than ||, this is true when exactly one of the two
            // breakpoint entries is present; both or neither pass.
            if (defDeclBreakpoint == null && defDeclBreakpointActive != null || defDeclBreakpoint != null && defDeclBreakpointActive == null)
            {
                Error(args, MSEStrings.StdExt_OnlBrkNeedsOnlBrkAct, sec.SecSyn.Pos);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each Id token, checks that the name is among the Inputs, Outputs, InOuts or Locals
        /// of mdcl.ImplementedBy, ignoring case. Tokens of other types are skipped, and every
        /// unknown name adds an error at the section position.
        /// </summary>
        static bool CheckOnlineWatchVars (IDef defWatchOnlineVars,IAnalyzerArgs args, IMDecl mdcl, ISec sec)
        {
            foreach(IMToken id in defWatchOnlineVars.DefSyn.ValTokens)
            {
                if (id.TokenType == EMTokenType.Id)
                {
                    string var = ((IMTokenId)id).Name;
                    // The lookup is rebuilt for each token. Assigning through the indexer instead
                    // of Add means a name found in two of the lists overwrites the entry instead
                    // of throwing.
                    Dictionary<string, IVar> dict = new Dictionary<string, IVar>(System.StringComparer.InvariantCultureIgnoreCase);
                    foreach(IVar v in  Fun.Join(mdcl.ImplementedBy.Inputs, mdcl. ImplementedBy.Outputs, mdcl.ImplementedBy.InOuts, mdcl.ImplementedBy.Locals))
                        dict[v.Name] = v;

                    if (!dict.ContainsKey(var))
                    {
                        string stMsg = string.Format(MSEStrings.StdExt_VarNotFoundInFB_1, var);
                        Error(args, stMsg, sec.SecSyn.Pos);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Gathers the Id token names, then walks every entry of each "std.IO" section that is
        /// itself a section, recording the first requested name that its Target matches; success
        /// means one match per requested name.
        /// </summary>
        static bool CheckIO (IDef defDescIO, IAnalyzerArgs args /*reports warnings and errors*/, IMDecl mdcl, ISec sec)
        {
            IList<string> definedIOs = new List<string> ();
            IList<string> definedRefs = new List<string> ();

            foreach (IMToken id in defDescIO.DefSyn.ValTokens)
            {
                if (id.TokenType == EMTokenType.Id)
                {
                    IMTokenId tokId = id as IMTokenId;
                    definedRefs.Add(tokId.Name);
                }
            }
            foreach (ISec s in mdcl.Sections)
            {
                if (MSEH.StrCmpIC(s.SecSyn.Name, "std.IO"))
                {
                    foreach(IEntry e in s.Entries)
                    {
                        ISec secSlot = e as ISec;
                        if (secSlot != null)
                        {
                            foreach(string refName in definedRefs)
                            {
                                if(MSEH.StrCmpIC(secSlot.SecSyn.Target, refName))
                                {
                                    // The break records at most one name per IO entry. For a list
                                    // [A, A] with one entry targeting A, the counts are 1 and 2,
                                    // so the method returns false, yet the loop below finds
                                    // nothing missing and adds no message.
                                    definedIOs.Add (refName);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Success is decided by counts alone, not by comparing the names themselves.
            if(definedIOs.Count == definedRefs.Count)
                return true;

            // Reports each requested name that was never matched, all at the Sequence section's
            // position rather than at the token.
            foreach (string refName in definedRefs)
            {
                if(!definedIOs.Contains(refName))
                {
                    string s = string.Format (MSEStrings.StdExt_DefIONotExist, refName);
                    Error (args, s, sec.SecSyn.Pos);
                }
            }

            return false;
        }

        /// <summary>
        /// Works like CheckIO but over "std.Slots", and a slot counts only if one of its entries
        /// has an Id token equal to type. For example, VisibleRefs (Motor) passes only when a
        /// std.Slots subsection targeting Motor carries a REFERENCE token.
        /// </summary>
        static bool CheckSlots (IDef defDescVR, IAnalyzerArgs args /*reports warnings and errors*/, IMDecl mdcl, ISec sec, bool isRef)
        {
            IList<string> definedVRs = new List<string> ();
            IList<string> definedRefs = new List<string> ();
            // Defaults to SUBMODULE for the color lists; isRef switches it to REFERENCE.
            string type = "SUBMODULE";
            if(isRef)
                type = "REFERENCE";

            foreach (IMToken id in defDescVR.DefSyn.ValTokens)
            {
                if (id.TokenType == EMTokenType.Id)
                {
                    IMTokenId tokId = id as IMTokenId;
                    definedRefs.Add(tokId.Name);
                }
            }
            foreach (ISec s in mdcl.Sections)
            {
                if (MSEH.StrCmpIC(s.SecSyn.Name, "std.Slots"))
                {
                    foreach(IEntry e in s.Entries)
                    {
                        ISec secSlot = e as ISec;
                        if (secSlot != null)
                        {
                            foreach(string refName in definedRefs)
                            {
                                if(MSEH.StrCmpIC(secSlot.SecSyn.Target, refName))
                                {
                                    foreach (IDefSyn eSyn in secSlot.SecSyn.Entries)
                                    {
                                        foreach (IMToken id in eSyn.ValTokens)
                                        {
                                            // The name comparison goes through MSEH.StrCmpIC, the
                                            // same helper used for the section and target matches.
                                            if (id.TokenType == EMTokenType.Id && MSEH.StrCmpIC(((IMTokenId)id).Name, type))
                                            {
                                                definedVRs.Add (refName);
                                                // This break leaves only the token loop. The loop
                                                // over entries goes on, so a slot with the type
                                                // token in two entries records the name twice, which
                                                // changes the count comparison.
                                                break;
                                            }
                                        }
                                    }
                                    // Stops after the first requested name that matches this
                                    // slot's Target. If that slot lacks the type token, nothing is
                                    // recorded and the name is reported as missing.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if(definedVRs.Count == definedRefs.Count)
                return true;

            foreach (string refName in definedRefs)
            {
                if(!definedVRs.Contains(refName))
                {
                    string s = string.Format (MSEStrings.StdExt_DefRefNotExist, refName);
                    Error (args, s, sec.SecSyn.Pos);
                }
            }

            return false;
        }

        /// <summary>
        /// Same match-and-count scheme as CheckIO, run against "std.Parameters" sections and
        /// reported with the parameter-specific message.
        /// </summary>
        static bool CheckParameter (IDef defDescVP, IAnalyzerArgs args /*reports warnings and errors*/, IMDecl mdcl, ISec sec)
        {
            IList<string> definedVPs = new List<string> ();
            IList<string> definedRefs = new List<string> ();

            foreach (IMToken id in defDescVP.DefSyn.ValTokens)
            {
                if (id.TokenType == EMTokenType.Id)
                {
                    IMTokenId tokId = id as IMTokenId;
                    definedRefs.Add(tokId.Name);
                }
            }
            foreach (ISec s in mdcl.Sections)
            {
                if (MSEH.StrCmpIC(s.SecSyn.Name, "std.Parameters"))
                {
                    foreach(IEntry e in s.Entries)
                    {
                        ISec secParam = e as ISec;
                        if (secParam != null)
                        {
                            foreach(string refName in definedRefs)
                            {
                                if(MSEH.StrCmpIC(secParam.SecSyn.Target, refName))
                                {
                                    definedVPs.Add (refName);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if(definedVPs.Count == definedRefs.Count)
                return true;

            foreach (string refName in definedRefs)
            {
                if(!definedVPs.Contains(refName))
                {
                    string s = string.Format (MSEStrings.StdExt_DefParamNotExist, refName);
                    Error (args, s, sec.SecSyn.Pos);
                }
            }

            return false;
        }

        #endregion Analyze default declaration

        #region Helper
        /// <summary>
        /// Adds the error at pos, then a RelatedInfo message at posRelated when one is given, so
        /// the related note follows its error in args.Messages.
        /// </summary>
        static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
        {
            args.Messages.Add(new Msg(ELogSeverity.Error, stMsg, pos));
            if (posRelated != null) {
                Related(args, posRelated);
            }
        }
        /// <summary>
        /// Same as Error but with Warning severity.
        /// </summary>
        static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
        {
            args.Messages.Add(new Msg(ELogSeverity.Warning, stMsg, pos));
            if (posRelated != null) {
                Related(args, posRelated);
            }
        }
        static void Related(IAnalyzerArgs args, ISourcePos pos)
        {
            // The related note always carries the fixed MSEStrings.StdExt_RelatedMsg text; only
            // its position varies.
            args.Messages.Add(new Msg(ELogSeverity.RelatedInfo, MSEStrings.StdExt_RelatedMsg, pos));
        }

        static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos)
        {
            // Passes null for the related position, so only one message is added.
            Error(args, stMsg, pos, null);
        }
        static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos)
        {
            Warning(args, stMsg, pos, null);
        }

        #endregion Helper
        #region Factories

        static IDefSpecFactory2 DFF
        {
            // The cast throws InvalidCastException if the helper's factory does not implement
            // IDefSpecFactory2, and a null helper throws before that.
            get { return (IDefSpecFactory2)m_ComposerHelperClass.DefSpecFactory; }

        }
        static IDefTypeFactory DTF
        {
            get { return m_ComposerHelperClass.DefTypeFactory; }
        }

        /// <summary>
        /// Mandatory section.
        /// </summary>
        static ISecSpec SecMand(string stName, IList<string> allowedMods, bool bHasTarget, string stOnlineHelpUrl, SectionChecker check, IEnumerable<IEntrySpec> entries)
        {
            // Passes true as the mandatory flag. The factory takes entries before the checker, the
            // reverse of this method's parameter order.
            return DFF.CreateSecSpec(stName, true, allowedMods, bHasTarget, stOnlineHelpUrl, entries, check);
        }
        /// <summary>
        /// Optional section.
        /// </summary>
        static ISecSpec SecOpt(string stName, IList<string> allowedMods, bool bHasTarget, string stOnlineHelpUrl, SectionChecker check, IEnumerable<IEntrySpec> entries)
        {
            // Identical to SecMand apart from passing false for the mandatory flag.
            return DFF.CreateSecSpec(stName, false, allowedMods, bHasTarget, stOnlineHelpUrl, entries, check);
        }

        /// <summary>
        /// Mandatory def.
        /// </summary>
        static IEntrySpec DefMand(string stName, IDefType dt, string stOnlineHelpUrl)
        {
            // Each def gets its own new, empty modifier list.
            return DFF.CreateDefSpec(stName, true, new List<string>(), dt, stOnlineHelpUrl);
        }
        /// <summary>
        /// Optional def.
        /// </summary>
        static IEntrySpec DefOpt(string stName, IDefType dt, string stOnlineHelpUrl)
        {
            return DFF.CreateDefSpec(stName, false, new List<string>(), dt, stOnlineHelpUrl);
        }
        IEntrySpec DefOptVar(string stName, string stOnlineHelpUrl)
        {
            // The only instance helper here; it creates an optional function-block variable def
            // with an empty modifier tuple through DFF.
            return DFF.CreateDefSpecFBVar(stName, false, Fun.Tuple<string> (), stOnlineHelpUrl);
        }
        static IEntrySpec DefOptDeclRefListSec(string stName)
        {
            // Constructed directly instead of through DFF, so unlike the other helpers it does not
            // depend on the helper class being set.
            return new DefSpecDeclRefList (stName, false, true);
        }
        #endregion Factories

        #region IComposerExtension2
        public PELTELOR.ElreVia.Core.Options.IOptionEditor ComposerOptionsEditor
        {
            get
            {
                // A new options editor is returned on every read.
                return new MSEConstantOptionsEditor();
            }
        }
        public string ProposeModuleInstanceName (IModuleInstanceObject mioParent, IModule module)
        {
            // Returns null, so no instance name is proposed.
            return null;
        }
        #endregion IComposerExtension2

        #region IComposerExtension3
        public string GetEnvironmentExtenderFB ()
        {
            // Returns null; no environment extender function block is named.
            return null;
        }
        public void OnEvironmentExtenderFBDeclared (System.Guid gdApp, int index)
        {
            // Does nothing with the application id or index.
            return;
        }
        public IEnumerable<object> GetScriptObjectExtender (IModuleInstanceObject mio)
        {
            // Returns an empty list rather than null, so callers can enumerate it directly.
            return new List<object>();
        }
        public IEnumerable<object> GetScriptModuleExtender (IModule md)
        {
            return new List<object>();
        }
        #endregion IComposerExtension3

        public IEnumerable<IAdditionalFBInstance> GetAdditionalFBInstances (IGeneratorArgs args, IModuleInstance mi)
        {
            // Returns null, not an empty sequence, unlike the script extender methods above.
            return null;
        }
    }

    #region EXTENDER_DECL

    /// <summary>
    /// Turns the "mse.Sequence" section of a declaration into a ModuleStepDecl, with defaults for
    /// anything absent.
    /// </summary>
    internal class ModuleStepDeclCreator: IExtensionDeclCreator3
    {
        /// <summary>
        /// Same literal as ModuleStepExtension.SPrefix, but defined separately, so changing one
        /// does not change the other.
        /// </summary>
        public static readonly string ID = "mse";

        public string Id
        {
            get { return ID; }
        }

        /// <summary>
        /// All values start as false, empty lists or empty strings. If the section is missing, a
        /// ModuleStepDecl made only of those defaults is returned rather than null. List entries
        /// keep their Id tokens in source order, and non-Id tokens are skipped.
        /// </summary>
        public IExtensionDecl Read (IMDecl mdcl)
        {
            bool branch = false, parallel = false, step = false, root = false;
            IList<string> visibleParams = new List<string>();
            IList<string> visibleRefs = new List<string>();
            IList<string> visibleIOs = new List<string>();
            IList<string> visibleJumpRefs = new List<string>();
            IList<string> colorA = new List<string>();
            IList<string> colorB = new List<string>();
            string onlineActiveVar = string.Empty;
            string onlBrkVar = string.Empty;
            string onlBrkActVar = string.Empty;
            IList<string> onlWatchVars = new List<string>();

            // Built from SPrefix, so the name follows any change to that prefix.
            ISec secES = MDH.GetSec (mdcl, ModuleStepExtension.SPrefix + ".Sequence");
            if (secES != null)
            {
                // A flag is true when its entry exists, whatever value it holds, which matches the
                // null tests in CheckModStep.
                branch = MDH.GetDef (secES, "Branch") != null;
                parallel = MDH.GetDef (secES, "Parallel") != null;
                step = MDH.GetDef (secES, "Step") != null;
                root = MDH.GetDef (secES, "Root") != null;
                IDef def = MDH.GetDef (secES, "VisibleParams");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            visibleParams.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "VisibleRefs");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens)  {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            visibleRefs.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "VisibleIOs");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens)  {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            visibleIOs.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "VisibleJumpRefs");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens)  {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            visibleJumpRefs.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "AConnectionColor");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            colorA.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "BConnectionColor");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            colorB.Add(id.Name);
                        }
                    }
                def = MDH.GetDef (secES, "OnlineActiveVar");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            // For the single-variable entries, each Id token overwrites the
                            // previous one, so the last Id wins; without an Id token the value
                            // stays an empty string.
                            onlineActiveVar = (t as IMTokenId).Name;
                        }
                    }
                def = MDH.GetDef (secES, "OnlineBreakpointVar");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            onlBrkVar = (t as IMTokenId).Name;
                        }
                    }
                def = MDH.GetDef (secES, "OnlineBreakpointActiveVar");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            onlBrkActVar = (t as IMTokenId).Name;
                        }
                    }
                def = MDH.GetDef (secES, "OnlineWatchVars");
                if (def != null)
                    foreach (IMToken t in def.DefSyn.ValTokens) {
                        if (t.TokenType == EMTokenType.Id) {
                            IMTokenId id = t as IMTokenId;
                            onlWatchVars.Add(id.Name);
                        }
                    }
            }
            // Arguments are positional and must keep this order: the four flags, the six name
            // lists, the three single variables, then the watch list.
            return new ModuleStepDecl (branch, parallel, step, root, visibleParams, visibleRefs, visibleIOs, visibleJumpRefs, colorA, colorB, onlineActiveVar, onlBrkVar, onlBrkActVar, onlWatchVars);
        }

        public PELTELOR.ElreVia.Composer.IExtensionDecl Read(int nPrimaryProject, PELTELOR.ElreVia.Composer.ICompileInfo ci, PELTELOR.ElreVia.Composer.IMDecl mdclFull, System.Collections.Generic.IDictionary<string, KeyValuePair<System.Drawing.Icon, string>> iconCache, System.Collections.Generic.IDictionary<string, KeyValuePair<string, string>> textCache)
        {
            // Ignores the project index, compile info and both caches, and reads from mdclFull
            // alone.
            return Read (mdclFull);
        }

        public PELTELOR.ElreVia.Composer.IExtensionDecl Read(int nPrimaryProject, PELTELOR.ElreVia.Composer.ICompileInfo ci, PELTELOR.ElreVia.Composer.IMDecl mdclFull)
        {
            // Likewise ignores the project index and compile info and reads only mdclFull.
            return Read (mdclFull);
        }
    }

    #endregion EXTENDER_DECL

    #endregion  Section Step Extension
}
