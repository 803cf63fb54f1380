/*
 * Exposes the project's module tree and module repository to python scripts. It lists module
 * instances and known modules, finds modules that fit a slot, and adds toplevel, submodule and
 * reference instances. It also switches generators on or off, loads wildcard settings, creates
 * module declaration objects, and runs the generate, scan, login and update commands. Composer
 * objects are wrapped for the script side through SDH and ScriptModule, and the class keeps no
 * fields besides its singleton, so all state lives in APEnvironment services. The module listing
 * methods first call ScanIfNecessary, which reads the module declarations only when the project
 * looks unscanned. Command methods clear the module tree message category, run a standard command
 * through ExecuteCmd, then report success only if that category holds no error messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Composer = PELTELOR.ElreVia.Composer;
using Objects = PELTELOR.ElreVia.Core.Objects;
using Utilities = PELTELOR.ElreVia.Utilities;
using Messages = PELTELOR.ElreVia.Core.Messages;
using Commands = PELTELOR.ElreVia.Core.Commands;
using ScriptEngine = PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    /// <summary>
    /// Work on Module repository using the embedded python script engine.
    /// </summary>
    public class ScriptModuleRepository : ScriptEngine.BasicFunctionality.IScriptModuleRepository4
    {
        /// <summary>
        /// Shared instance handed out internally; since the class holds no other fields, every
        /// caller works on the same APEnvironment state.
        /// </summary>
        internal static readonly ScriptModuleRepository SINGLETON = new ScriptModuleRepository();


        /// <summary>
        /// Access the ‘toplevel’ module instances (i.e. the ones that got added to the tree root with »Add module«).
        /// </summary>
        public IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject>> get_toplevel_instances()
        {
            // Instances whose ToplevelInfo is null are left out, so only those carrying toplevel
            // information are returned.
            return
                SDH.GetAllModuleInstanceScriptObjects(
                    mi => { return (mi.ToplevelInfo != null); }
                );
        }


        /// <summary>
        /// All module instances in the project.
        /// </summary>
        public IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject>> get_all_instances()
        {
            // The predicate accepts every instance, so nothing is filtered.
            return
                SDH.GetAllModuleInstanceScriptObjects(
                    mi => { return true; }
                );
        }


        /// <summary>
        /// Access the ‘toplevel’ modules.
        /// These are the ones that can be added to the tree root with »Add module« in the »Module repository« section of the device dialog.
        /// </summary>
        public IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule>> get_toplevel_modules()
        {
            // Scanning first keeps ToplevelModules from coming back empty merely because the
            // repository was never read.
            ScanIfNecessary();
            IList<Composer.IModule> lstModules = APEnvironment.ComposerHelper.ModuleHelpers.GetModuleRepository().ToplevelModules;
            // Each composer module is wrapped as a script module, and the mapped sequence is
            // turned into a python list.
            return SDH.CreatePythonListOfTpye(Utilities.Fun.Map(md => { return ScriptModule.CreateScriptModule(md); }, lstModules));
        }


        /// <summary>
        /// Checks if project contains instances in module tree (scan only if no instances were found and no modules are known)
        /// </summary>
        public void ScanIfNecessary()
        {
            // Collects the primary project's module instance objects that carry toplevel
            // information; the cast assumes each such object also implements IModuleInstance.
            IList<Composer.IModuleInstanceObject> lstInstances =
                SDH.GetAllObjectsOfType<Composer.IModuleInstanceObject>(
                    APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    delegate(Composer.IModuleInstanceObject mio)
                    {
                        Composer.IModuleInstance mi = (Composer.IModuleInstance)mio;
                        return (null != mi.ToplevelInfo);
                    }
                ).ToList();

            // A scan runs only when both checks are empty. For example, a fresh project with no
            // toplevel instances and an empty AllModules list triggers scan_all_modules, while a
            // single existing instance or a single known module skips it.
            if (Utilities.Fun.IsEmpty(lstInstances) && Utilities.Fun.IsEmpty(APEnvironment.ComposerHelper.ModuleHelpers.GetModuleRepository().AllModules))
                // toplevel module list probably not scanned -> but we need a scan:
                scan_all_modules();
        }


        /// <summary>
        /// Access all KNOWN available modules.
        /// </summary>
        public IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule>> get_all_modules()
        {
            ScanIfNecessary();   // ensures that the module repository is valid
            IList<Composer.IModule> lstModules = APEnvironment.ComposerHelper.ModuleHelpers.GetModuleRepository().AllModules;
            // Same wrapping as get_toplevel_modules, applied to every known module.
            return SDH.CreatePythonListOfTpye(Utilities.Fun.Map(md => { return ScriptModule.CreateScriptModule(md); }, lstModules));
        }


        /// <summary>
        /// Look up a module by its (qualified) name.
        /// </summary>
        public ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule> find_module(string stQualifiedName)
        {
            // No ScanIfNecessary call here, so a lookup made before any scan consults the
            // repository as it currently stands.
            return ScriptModule.CreateScriptModule(APEnvironment.ComposerHelper.ModuleHelpers.GetModuleRepository().Find(stQualifiedName));
        }


        /// <summary>
        /// Adds a toplevel instance.
        /// </summary>
        /// <param name="stInstanceName"></param>
        /// <param name="scriptMd"></param>
        /// <returns></returns>
        public ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject> add_toplevel_instance(string stInstanceName, ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule> scriptMd)
        {
            // Adding needs both the extended helper interface and an open primary project; if
            // either is missing, the method falls through to the MemberAccessException at the end.
            Composer.IModuleHelpers2 mh2 = APEnvironment.ComposerHelper.ModuleHelpers as Composer.IModuleHelpers2;
            if (null != mh2 && null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                // Only modules with toplevel information may be placed at the tree root; any other
                // module raises an exception naming the module.
                if (null == scriptMd.BaseObject.toplevel_info)
                    throw new Exception(String.Format(ScriptStrings.Exception_WrongToplevelType, scriptMd.BaseObject.name));
                // The script wrapper is cast back to ScriptModule to reach the composer module,
                // and an empty Guid from the helper is reported to the script as null.
                Guid gInst = mh2.AddToplevelModule(stInstanceName, (scriptMd.BaseObject as ScriptModule).Module);
                return (Guid.Empty == gInst) ? null : SDH.CreateScriptObject(gInst);
            }
            throw new MemberAccessException();
        }


        /// <summary>
        /// Helper function which reads declared type and determines the data type of the slot.
        /// </summary>
        /// <param name="slotDecl"></param>
        /// <returns></returns>
        public static Composer.IIECType GetSlotType(Composer.IModuleSlotDecl slotDecl)
        {
            // The declared Type wins. The PointerType of IModuleSlotDecl3 is used only when Type
            // is null, and a null slotDecl yields null because the type test fails on null.
            Composer.IIECType type = (null != slotDecl && null != slotDecl.Type) ? slotDecl.Type : null;
            if (null == type && slotDecl is Composer.IModuleSlotDecl3 && null != ((Composer.IModuleSlotDecl3)slotDecl).PointerType)
                type = ((Composer.IModuleSlotDecl3)(object)slotDecl).PointerType;
            return type;
        }


        /// <summary>
        /// Gets a declaration that can than be tested with Composer.ICompileInfo.ImplementsInterface or Composer.ICompileInfo4.ImplementsFB
        /// </summary>
        /// <param name="ci"></param>
        /// <param name="t"></param>
        /// <param name="bPointerType"></param>
        /// <returns></returns>
        public static Composer.IDecl DeclFromType(Composer.ICompileInfo ci, Composer.IIECType t, out bool bPointerType)
        {
            // A null type, or a type that is neither user defined nor a pointer to a user defined
            // type, ends with a null declaration and bPointerType false.
            if (null != t)
            {
                int project = -1;
                // A user defined type is looked up by name in the project recorded in its
                // position, with an empty Guid as the second argument.
                if (t is Composer.IIECUserDefType)  // support FUNCTION_BLOCK declared types
                {
                    bPointerType = false;
                    project = (t as Composer.IIECUserDefType).Pos.ProjectHandle;
                    return ci.FindDeclaration(project, Guid.Empty, t.Name);
                }
                else if (t is Composer.IIECPointerType && (t as Composer.IIECPointerType).Base is Composer.IIECUserDefType)  // support POINTER TO interface
                {
                    bPointerType = true;
                    project = ((t as Composer.IIECPointerType).Base as Composer.IIECUserDefType).Pos.ProjectHandle;
                    return ci.FindDeclaration(project, Guid.Empty, (t as Composer.IIECPointerType).Base.Name);
                }
            }

            // The out parameter must be assigned on every path, including the not-found one.
            bPointerType = false;
            return null;  // declaration not found
        }


        /// <summary>
        /// A module fits into a slot if its module declaration fits the declared interface type of the slot.
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule>> get_compatible_modules(ScriptEngine.BasicFunctionality.IScriptModuleSlot slot)
        {
            // Starts from an empty python list, built from a null source.
            IList<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule>> lstCompatible =
                SDH.CreatePythonListOfTpye<ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule>>(null);

            // The script slot is cast to ScriptModuleSlot to reach its composer declaration.
            Composer.IModuleSlotDecl msd = (slot as ScriptModuleSlot).ComposerSlotDecl;
            bool isPointerType;
            // For example, a slot typed POINTER TO a user defined type X resolves to X's
            // declaration with isPointerType true, while a slot typed X itself resolves to the
            // same declaration with isPointerType false.
            Composer.IDecl declSlot = DeclFromType(APEnvironment.ComposerHelper.CompileHelpers.GetCompileInfo(), GetSlotType(msd), out isPointerType);
            // If the slot type cannot be resolved to a declaration, the method throws
            // NullReferenceException rather than returning an empty list.
            if (null != declSlot)
            {
                // Walks AllModules without calling ScanIfNecessary, so an unread repository yields
                // an empty list.
                foreach (Composer.IModule md in APEnvironment.ComposerHelper.ModuleHelpers.GetModuleRepository().AllModules)
                {
                    // Pointer slots are tested with ICompileInfo4.ImplementsFB and other slots
                    // with ImplementsInterface, each against the module's FB declaration.
                    if (isPointerType
                            ? (APEnvironment.ComposerHelper.CompileHelpers.GetCompileInfo() as Composer.ICompileInfo4).ImplementsFB(md.FBDeclaration, declSlot)
                            : (APEnvironment.ComposerHelper.CompileHelpers.GetCompileInfo() as Composer.ICompileInfo).ImplementsInterface(md.FBDeclaration, declSlot)
                       )
                        lstCompatible.Add(ScriptModule.CreateScriptModule(md));
                }
            }
            else
                throw new NullReferenceException();

            return lstCompatible;
        }


        /// <summary>
        /// Adds a submodule instance, i.e. instance in a module slot.
        /// </summary>
        public ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject> add_submodule_instance(string stInstanceName, ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptModule> scriptMd, ScriptEngine.BasicFunctionality.IScriptModuleSlotInstance scriptSlot, int index)
        {
            #region preconditions
            // Preconditions are checked in order: slot kind, open project, owning instance object,
            // slot instance, slot object. Each failure throws before anything is added.
            if (!scriptSlot.is_submodule_slot)
                throw new Exception(String.Format(ScriptStrings.Exception_SlotHasWrongType, ScriptStrings.Slot_Type_Submodule, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id));
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
                throw new Exception(ScriptStrings.Exception_NoProject);

            // The instance that owns the slot becomes the parent of the new submodule; its stub is
            // fetched for the add call.
            Composer.IModuleInstanceObject supermio = ((ScriptModuleSlotInstance)scriptSlot).ModuleInstanceObject;
            if (null == supermio)
                throw new Exception(String.Format(ScriptStrings.Exception_SlotHasNoMio, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id));
            Core.Objects.IMetaObjectStub superstub = SDH.GetStub(supermio.MetaObject.ProjectHandle, ((Composer.IModuleInstance)supermio).InstanceGuid);

            // The slot is matched by id with an invariant-culture, case-insensitive comparison,
            // taking the first match. A match that is not an ISlotInstance2 also ends up null and
            // is rejected below.
            Composer.ISlotInstance2 slot =
                Utilities.Fun.Find<Composer.ISlotInstance>(si => { return String.Compare(si.SlotId, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id, StringComparison.InvariantCultureIgnoreCase) == 0; },
                                                           ((Composer.IModuleInstance)supermio).Slots) as Composer.ISlotInstance2;
            if (null == slot)
                throw new NullReferenceException();
            // The slot object is read by the slot instance's Guid from the owner's project,
            // because AddSubModuleAtIndex takes the slot object, not the slot instance.
            Composer.IModuleSlotObject slotdecl = SDH.GetObjToRead<Composer.IModuleSlotObject>(supermio.MetaObject.ProjectHandle, slot.InstanceGuid);
            if (null == slotdecl)
                throw new NullReferenceException();
            #endregion
            // The index is passed through unchanged, and an empty Guid from the helper becomes a
            // null result.
            Guid g = APEnvironment.ComposerHelper.ModuleHelpers.AddSubModuleAtIndex(stInstanceName, (scriptMd.BaseObject as ScriptModule).Module, index, slotdecl, superstub);
            return (Guid.Empty == g) ? null : SDH.CreateScriptObject(g);
        }


        /// <summary>
        /// Adds a reference instance with target reference object.
        /// </summary>
        public ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject> add_reference_instance(ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject> scriptObj, ScriptEngine.BasicFunctionality.IScriptModuleSlotInstance scriptSlot, int index)
        {
            #region preconditions
            // Same precondition chain as add_submodule_instance, but it requires a reference slot
            // and also resolves the target instance.
            if (!scriptSlot.is_reference_slot)
                throw new Exception(String.Format(ScriptStrings.Exception_SlotHasWrongType, ScriptStrings.Slot_Type_Reference, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id));
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
                throw new Exception(ScriptStrings.Exception_NoProject);

            Composer.IModuleInstanceObject supermio = ((ScriptModuleSlotInstance)scriptSlot).ModuleInstanceObject;
            if (null == supermio)
                throw new Exception(String.Format(ScriptStrings.Exception_SlotHasNoMio, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id));
            Core.Objects.IMetaObjectStub superstub = SDH.GetStub(supermio.MetaObject.ProjectHandle, ((Composer.IModuleInstance)supermio).InstanceGuid);

            // The script object must resolve to a module instance object; anything else makes
            // target null and raises an exception.
            Composer.IModuleInstanceObject target = SDH.GetObjToRead<Composer.IModuleInstanceObject>(scriptObj.BaseObject);
            if (null == target)
                throw new NullReferenceException();

            Composer.ISlotInstance2 slot =
                Utilities.Fun.Find<Composer.ISlotInstance>(si => { return String.Compare(si.SlotId, (scriptSlot as ScriptEngine.BasicFunctionality.IScriptModuleSlot).id, StringComparison.InvariantCultureIgnoreCase) == 0; },
                                                           ((Composer.IModuleInstance)supermio).Slots) as Composer.ISlotInstance2;
            if (null == slot)
                throw new NullReferenceException();
            Composer.IModuleSlotObject slotdecl = SDH.GetObjToRead<Composer.IModuleSlotObject>(supermio.MetaObject.ProjectHandle, slot.InstanceGuid);
            if (null == slotdecl)
                throw new NullReferenceException();
            #endregion
            // An existing instance is linked into the slot at the given index; no new module
            // instance is created.
            Guid g = APEnvironment.ComposerHelper.ModuleHelpers.AddReferenceToModule(target, index, slotdecl, superstub);
            return (Guid.Empty == g) ? null : SDH.CreateScriptObject(g);
        }


        /// <summary>
        /// Sets the generator enabled or disabled. The generator will(not) create code.
        /// </summary>
        /// <param name="stGenGuid"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool set_generator(string stGenGuid, bool bEnable)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
                throw new Exception(ScriptStrings.Exception_NoProject);
            // Generator settings belong to the primary project and must exist before any generator
            // can be toggled.
            Composer.IGeneratorConfiguration configData = SDH.GeneratorData(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            if (null == configData)
                throw new Exception(ScriptStrings.Exception_NoGeneratorConfiguration);

            // Matching compares the text with Guid.ToString() exactly and with case. That text is
            // the lowercase hyphenated form, so a Guid passed in uppercase or with braces never
            // matches.
            foreach (Composer.IGeneratorInstance genI in configData.Generators)
                if (genI.GeneratorGuid.ToString().Equals(stGenGuid))
                {
                    // Only the first matching generator is changed before returning true; false
                    // means no generator had that Guid.
                    genI.Enabled = bEnable;
                    return true;
                }

            return false;
        }


        /// <summary>
        /// Loads wildcard settings from file. If no file is given, the current or last selected file is used.
        /// </summary>
        /// <param name="stFileName">name of file to load; if null, the current file or else the last selected wildcard options file</param>
        /// <returns></returns>
        public bool load_wildcard_setting(string stFileName)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
                throw new Exception(ScriptStrings.Exception_NoProject);
            Composer.IGeneratorConfiguration configData = SDH.GeneratorData(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            if (null == configData)
                throw new Exception(ScriptStrings.Exception_NoGeneratorConfiguration);
            Composer.IWildcardConfiguration wc = configData.WildcardConfiguration;

            // With a null argument, CurrentFile is used when it is non-empty, otherwise
            // LastSelectedWildcardOptionsFile. A given name, even an empty one, is used as it is.
            // For example, null with an empty CurrentFile and a last selected file "a.xml" loads
            // "a.xml", while "" returns false.
            string stFile = (null == stFileName) ? ((!String.IsNullOrEmpty(wc.CurrentFile)) ? wc.CurrentFile : wc.LastSelectedWildcardOptionsFile) : stFileName;
            if (!String.IsNullOrEmpty(stFile))
            {
                // CurrentFile must be set first because LoadWildcardOptions takes no argument and
                // loads from the configuration's current file.
                wc.CurrentFile = stFile;
                wc.LoadWildcardOptions();
                return true;
            }

            return false;
        }


        /// <summary>
        /// Creates a Module decl object.
        /// </summary>
        /// <param name="stDeclObjectName"></param>
        /// <param name="stDeclObjectText"></param>
        public ScriptEngine.BasicFunctionality.IExtendedObject<ScriptEngine.BasicFunctionality.IScriptObject> create_module_declaration_object(string stDeclObjectName, string stDeclObjectText)
        {
            // The factory result must be a module declaration object; if it is not, or no project
            // is open, the method throws at the end.
            Composer.IModuleDeclObject md = APEnvironment.ModuleDeclObjectObjectFactory.Create() as Composer.IModuleDeclObject;
            if (null != APEnvironment.Engine.Projects.PrimaryProject && null != md)
            {
                md.DeclText.Text = stDeclObjectText;
                // The declaration is added at the project root with an empty parent Guid and a
                // freshly generated object Guid, and an empty result Guid is reported as null.
                Guid g = APEnvironment.ObjectMgr.AddObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, Guid.NewGuid(), md, stDeclObjectName, -1);
                return (Guid.Empty == g) ? null : SDH.CreateScriptObject(g);
            }
            throw new Exception(ScriptStrings.Exception_CouldNotCreateDecl);
        }


        /// <summary>
        /// Generate code for the whole device.
        /// </summary>
        public bool generate()
        {
            // Clearing first means errors left over from earlier commands do not turn this result
            // into false.
            ClearComposerMessages();
            ExecuteCmd(SDH.GUID_GENERATE_CMD);
            return !ComposerMessagesContainError();
        }


        /// <summary>
        /// Reads all module declarations.
        /// </summary>
        public bool scan_all_modules()
        {
            // Also used by ScanIfNecessary, which ignores the returned flag.
            ClearComposerMessages();
            ExecuteCmd(SDH.GUID_READ_MODULE_DECLS);
            return !ComposerMessagesContainError();
        }


        /// <summary>
        /// Generate, then login and ask for download.
        /// </summary>
        /// <returns>False if part of operation failed.</returns>
        public bool generate_and_login()
        {
            // Success is judged only by module tree error messages, so the login and download
            // steps count as failed only if they add such errors.
            ClearComposerMessages();
            ExecuteCmd(SDH.GUID_GENERATE_UPLOAD_CMD);
            return !ComposerMessagesContainError();
        }


        /// <summary>
        /// Updates module instances after version update of module type (used in scripts).
        /// </summary>
        public void update_all_module_instances()
        {
            // Unlike the other command methods, this neither clears messages nor reports a result.
            ExecuteCmd(SDH.GUID_UPDATE_ALL_INSTANCES);
        }


        /// <summary>
        /// The command manager's ICommandManager2 path is preferred. Otherwise the command runs in
        /// batch mode with no arguments, and only when it is an IStandardCommand whose
        /// CreateBatchArguments is non-null. If neither applies, nothing is executed.
        /// </summary>
        private void ExecuteCmd(Guid cmdGuid)
        {
            Core.ICommandManager cmdMgr = APEnvironment.Engine.CommandManager;
            Core.ICommandManager2 cmdMgr2 = cmdMgr as Core.ICommandManager2;
            if (null != cmdMgr2)
                cmdMgr2.ExecuteStandardCommand(cmdGuid, false);
            else
            {
                // fallback: try batch execution
                Core.Commands.IStandardCommand cmd = cmdMgr.GetCommand(cmdGuid) as Core.Commands.IStandardCommand;
                if (null != cmd && null != cmd.CreateBatchArguments())
                    cmd.ExecuteBatch(new string[0]);
            }
        }


        private void ClearComposerMessages()
        {
            // Messages are cleared only if the module tree category is registered, with categories
            // compared through the comparer below.
            if (APEnvironment.MessageStorage.Categories.Contains(APEnvironment.MessageCatModuleTree, new EqualityComparerMessageCategories()))
                APEnvironment.MessageStorage.ClearMessages(APEnvironment.MessageCatModuleTree);
        }
        private bool ComposerMessagesContainError()
        {
            // Only error severity counts; a null or empty array means success.
            Messages.IMessage[] msgs = APEnvironment.MessageStorage.GetMessages(APEnvironment.MessageCatModuleTree, Messages.Severity.Error);
            return (null != msgs && 0 < msgs.Length);
        }
    }


    /// <summary>
    /// Treats two message categories as equal when SDH.StrEqIC accepts their Text values, which is
    /// the check ClearComposerMessages uses to find the module tree category.
    /// </summary>
    internal class EqualityComparerMessageCategories : IEqualityComparer<Messages.IMessageCategory>
    {
        public bool Equals(Messages.IMessageCategory x, Messages.IMessageCategory y)
        {
            return SDH.StrEqIC(x.Text, y.Text);
        }

        /// <summary>
        /// The hash comes from the category object itself, not from its Text.
        /// </summary>
        public int GetHashCode(Messages.IMessageCategory obj)
        {
            return obj.GetHashCode();
        }
    }
}
