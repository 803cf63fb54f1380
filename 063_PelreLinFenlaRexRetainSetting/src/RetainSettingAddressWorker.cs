/*
 * Runs after each compile of the active application and gives persistent retain variables free
 * memory addresses, but only when the persistent GVL service reports it cannot support the new
 * mode. It reads the application's retain address range, walks the compiled signatures and gives
 * each variable declared both persistent and retain, with no address, a gap inside the start/end
 * range. It then rewrites that declaration and saves the object. The compile pass rebuilds two
 * shared caches, persistent variable names and assigned memory blocks, which the message filter
 * later reads to hide certain warnings. If addresses changed, the code-generation handler
 * generates code again when the application is out of date, unless the last online operation cause
 * was Exit.
 */
namespace PelreLin.FenlaRex.RetainSetting
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.VarDeclObject.Declarations;

    using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
    using PelreLin.FenlaRex.Core.IntellisenseExtension.Imp;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.CommonUtilities;
    using PelreLin.FenlaRex.RetainSetting.Resources;

    /// Retain Setting Address worker.
    [SystemInterface("PelreLin.FenlaRex.RetainSetting.RetainSettingAddressWorker")]
    [TypeGuid("{F45E849D-FEA2-4AFC-99D1-49A83B8C2A2B}")]
    public partial class RetainSettingAddressWorker : ISystemInstanceRequiresInitialization
    {
        #region Constant, Field, Property

        /// Helper to get retain setting information
        private readonly RetainSettingHelper _retainSettingHelper = new RetainSettingHelper();
  
        /// Basic function interface.
        private readonly Utilities _utilities=new Utilities();

        /// Helper to get retain setting information
        protected virtual RetainSettingHelper RetainSettingHelper
        {
            // Virtual accessors let a derived class substitute its own helper; the code here reads
            // the helper through this property rather than the field.
            get { return _retainSettingHelper; }
        }

        /// Basic function interface.
        protected virtual Utilities Utilities
        {
            get { return _utilities; }
        }

        /// <summary>
        /// Names in the form POU.variable for persistent declarations seen in the last compile
        /// pass; rebuilt in AssignMemoryAddresses and null until the first pass, which makes the
        /// message filter leave every message shown.
        /// </summary>
        protected IList<string> _persistentVars;

        /// <summary>
        /// Blocks already taken: seeded from the helper with existing assignments and extended by
        /// each new assignment, so later variables in the same pass don't overlap; also searched by
        /// name and object when filtering warnings.
        /// </summary>
        protected IList<RetainSettingHelper.VarAssignedMemory> _assginedMemories;

        /// Configuration information initialize start address.
        protected uint ConfigStartAddress { get; set; }

        /// Configuration information allow end address.
        protected uint AllowEndAddress { get; set; }

        /// Configuration information align.
        protected uint AlignAddress { get; set; }

        /// May device object
        private IDeviceObject ControllerDeviceObj { get; set; }

        private IPreCompileContext _precompileContext;

        /// Is the address changed after the address reassign.
        public bool AddressChanged { get; private set; }

        /// <summary>
        /// Last online operation cause, stored by OnOperationDetected and checked after code
        /// generation to skip regeneration on Exit.
        /// </summary>
        private OnlineEventCause Cause { get; set; }
        
        private IPersistentGVLService _persistentService;
        private IPersistentGVLService PersistentService
        {
            get
            {
                // Created on first access and reused afterwards; the compile, message and online
                // handlers each ask it first whether the new mode is supported and do nothing if
                // so.
                if (_persistentService == null)
                {
                    _persistentService = APEnvironment.CreatePersistentGVLService();
                }

                return _persistentService;
            }
        }

        #endregion

        #region Method

        /// Initialize after all system instances available.
        public void OnAllSystemInstancesAvailable()
        {
            // Compiler and online events are only subscribed once a primary project switch event
            // arrives.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Removing before adding keeps a single subscription per handler however many times
            // the primary project switches.
            Utilities.LanguageModelMgr.AfterCompile -= OnAfterCompile;
            Utilities.LanguageModelMgr.AfterCompile += OnAfterCompile;

            Utilities.LanguageModelMgr.AfterGenerateCode -= OnAfterGenerateCode;
            Utilities.LanguageModelMgr.AfterGenerateCode += OnAfterGenerateCode;

            Utilities.LanguageModelMgr.FilterMessageOutput -= OnFilterMessageOutput;
            Utilities.LanguageModelMgr.FilterMessageOutput += OnFilterMessageOutput;

            APEnvironment.OnlineScout.OperationDetected -= OnOperationDetected;
            APEnvironment.OnlineScout.OperationDetected += OnOperationDetected;
        }

        /// ignore  msgs
        protected void OnFilterMessageOutput(object sender, FilterMessageOutputEventArgs e)
        {
            // The legacy-mode check and the retain-settings lookup come before any inspection of
            // the message itself.
            if (PersistentService.CanSupportNewMode())
            {
                return;
            }

            RetainSettingInfo item;
            if (!RetainSettingHelper.TryGetRetainSettingInfo(Utilities.ActiveApplication, out item)) return;

            if (e == null) return;

            var msg = e.Message as IMessage4;
            // CheckMessage may already set e.Ignore for warning 422 and still return false, so
            // that suppression stays in effect despite the early return.
            if (!CheckMessage(msg, e)) return;

            if (_persistentVars == null) return;

            foreach (var name in _persistentVars)
            {
                // Substring match ignoring case: a warning whose text contains, say,
                // PLC_PRG.counter anywhere is hidden, and the first hit ends the loop.
                if (msg.Text.IndexOf(name, 0, StringComparison.CurrentCultureIgnoreCase) == -1) continue;
                e.Ignore = true;
                return;
            }
        }

        private bool CheckMessage(IMessage4 msg,FilterMessageOutputEventArgs e)
        {
            // Only warnings are considered; other severities, or a message that isn't IMessage4,
            // are left alone.
            if (msg == null || msg.Severity != Severity.Warning)
            {
                return false;
            }

            // Warning 422 goes to struct filtering only for controllers that IsAX3Controller
            // accepts and IsAX332Controller rejects; the outcome doesn't change the return value.
            if (msg.Number == 422 && Utilities.AxDeviceConfigHelper.IsAX3Controller(ControllerDeviceObj) && !Utilities.AxDeviceConfigHelper.IsAX332Controller(ControllerDeviceObj))
            {
                ProcessUserdefVar(msg,e);
            }

            // True only for warning 244 with prefix C whose text mentions VAR_PERSISTENT; only
            // those are matched against the persistent name cache.
            return msg.Number == 244 && msg.Prefix.Equals("C", StringComparison.InvariantCultureIgnoreCase) && msg.Text.Contains("VAR_PERSISTENT");
        }

        //filter auto create variable  VERSION
        private void ProcessUserdefVar(IMessage msg, FilterMessageOutputEventArgs e)
        {
            //get  variable name
            var varName = msg.Text.Split(new char[]{'\''})[1];

            // The name is the text between the first pair of single quotes, e.g. a 'x' b gives x.
            // A match needs the same name ignoring case and the same object GUID; the first match
            // decides: a struct type hides the warning, anything else ends the search.
            foreach (var varMem in _assginedMemories)
            {
                if (!varMem.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                if (!msg.ObjectGuid.Equals(varMem.ObjectGuid))
                {
                    continue;
                }

                if (varMem.CompiledType.DeRefType.Class != TypeClass.Struct)
                {
                    break;
                }

                e.Ignore = true;
                return;
            }
        }

        private void OnOperationDetected(object sender, OnlineEventArgs2 e)
        {
            if (PersistentService.CanSupportNewMode())
            {
                return;
            }
            Cause = e.Cause;
        }

        /// Event AfterGenerateCode.
        /// <param name="sender">Event send object.</param>
        /// <param name="e">Compile event of telegram.</param>
        private void OnAfterGenerateCode(object sender, CompileEventArgs e)
        {
            if (PersistentService.CanSupportNewMode())
            {
                return;
            }

            // Only relevant after a compile pass that wrote new addresses into declarations; code
            // is generated again if the compile service reports the application out of date.
            if (AddressChanged)
            {
                var application = Utilities.ActiveApplication;
                if (!APEnvironment.LMServiceProvider.CompileService.IsUpToDate(application))
                {
                    // On Exit regeneration is skipped; in every other case skipCheck is false when
                    // passed to GenerateCode.
                    var skipCheck = Cause == OnlineEventCause.Exit;
                    if (skipCheck)
                    {
                        return;
                    }

                    APEnvironment.LanguageModelMgr.GenerateCode(application, skipCheck, false);
                }
            }
        }

        /// Event AfterCompile.
        /// <param name="sender">Event send object.</param>
        /// <param name="e">Compile event of telegram.</param>
        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            // 如果处于NewMode模式，则不进行处理.
            if (PersistentService.CanSupportNewMode())
            {
                return;
            }
            // Reset on every legacy-mode compile, including one for another application, so an
            // earlier true can't trigger regeneration later.
            AddressChanged = false;
            if (!Utilities.ActiveApplication.Equals(e.ApplicationGuid))
            {
                return;
            }

            // Cleared before the lookups so an early return leaves no controller from an earlier
            // pass for the warning filter.
            ControllerDeviceObj = null;
            RetainSettingInfo item;

            if (!RetainSettingHelper.TryGetRetainSettingInfo(e.ApplicationGuid, out item)) return;

            // Without both a start and an end address there is no range to allocate from, so
            // nothing is assigned.
            if (!item.StartAddress.HasValue || !item.EndAddress.HasValue) return;

            ControllerDeviceObj = APEnvironment.PSHelper.GetRootController(e.ApplicationGuid, Utilities.ProjectHandle);
            if (ControllerDeviceObj == null) return;
            var compileContext = Utilities.LanguageModelMgr.GetCompileContext(e.ApplicationGuid);
            _precompileContext = Utilities.LanguageModelMgr.GetPrecompileContext(e.ApplicationGuid);
            if (compileContext == null) return;

            // These properties are read by the allocation methods, so they must be set before
            // AssignMemoryAddresses runs.
            ConfigStartAddress = item.StartAddress.Value;
            AllowEndAddress = item.EndAddress.Value;
            AlignAddress = item.MAddressAlign.Value;
            AddressChanged = AssignMemoryAddresses(compileContext);
        }

        /// Assignment memory address.
        /// <param name="context">Compile context.</param>
        protected bool AssignMemoryAddresses(ICompileContextCommon context)
        {
            if (context == null)
            {
                return false;
            }

            // modified is shared across the whole signature loop and only ever ORed to true, so
            // once one signature changes, each later signature is also saved with the modified
            // flag and also triggers the focus change.
            var modified = false;
            var handle = Utilities.ProjectHandle;
            //初始化persistent var缓存
            _persistentVars = new List<string>();
            IValidationResult validationResult = new ValidationResult();

            _assginedMemories = RetainSettingHelper.GetAssginedPerstMemAddrInfo(context,false);

            foreach (var sig in context.AllSignatures)
            {
                IMetaObject metaObject = null;
                try
                {
                    IVarDeclObject2 varDeclObj;
                    // metaObject is passed by ref so the finally block can save an object already
                    // opened for modification even when the lookup then returns false.
                    if (!TryGetVarDeclObject(handle, sig, ref metaObject, out varDeclObj)) continue;
                   var parser = Utilities.VarDeclareHelper.CreateVarDeclareObjectParser(varDeclObj,  Utilities.LanguageModelMgr as ILanguageModelManager);
                    var allVars = Utilities.LanguageModelMgr.GetAllVariables(sig as ISignature2);
                    var decs = Utilities.VarDeclareHelper.Parse(parser);
                    foreach (var declaration in decs)
                    {
                        modified |= HandleVar(sig, declaration, allVars, parser, validationResult);
                    }
                    if (modified)
                    {
                        Utilities.DeviceEditorHelper.ChangePendingNodeFocus();
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one signature is logged and the loop continues with the next
                    // signature.
                    Utilities.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        Utilities.ObjectMgr.SetObject(metaObject, modified);
                    }
                }
            }

            // Validation messages from all signatures are collected in one result and published
            // together after the loop.
            AddMessage(validationResult);

            return modified;
        }

        private bool TryGetVarDeclObject(int projectHandle, ISignature sign, ref IMetaObject metaObject, out IVarDeclObject2 varDeclObj)

        {
            varDeclObj = null;
            // Skips signatures whose object is not in the project, or that have neither persistent
            // nor retain content; a persistent GVL object is rejected only after being opened for
            // modification.
            if (!Utilities.ObjectMgr.ExistsObject(projectHandle, sign.ObjectGuid))
                return false;
            if (!RetainSettingHelper.ContainsPersistent(sign) && !RetainSettingHelper.HasRetains(sign))
                return false;
            metaObject = Utilities.ObjectMgr.GetObjectToModify(projectHandle, sign.ObjectGuid);
            if (metaObject.Object is IPersistentGVLObject)
                return false;
            varDeclObj = Utilities.VarDeclareHelper.GetVarDeclObject(metaObject.Object);
            return varDeclObj != null;
        }


        protected virtual bool HandleVar(ISignature sign, IDiaVarDeclaration variable, IVariable2[] allVars, IVarDeclareObjectParser parser, IValidationResult result)
        {
            if (sign == null || variable == null) return false;

            // Every persistent declaration, alone or combined with retain, is recorded for the
            // message filter before the retain filter below.
            if (RetainSettingHelper.IsPersistentVar(variable.Flags) || IsPersAndRetVar(variable.Flags))
            {
                _persistentVars.Add(sign.Name+ "."+variable.Name);

            }
            if(!IsPersAndRetVar(variable.Flags))
            {
                return false;
            }

            // A declaration that already has an address, or whose name matches no compiled
            // variable, is left unchanged; varObj is only used after this lookup succeeds.
            if (!string.IsNullOrWhiteSpace(variable.Address) || !ContainVarName(allVars, variable.Name, out var varObj)) return false;
            // Struct-typed variables get an error at their source position when the controller
            // doesn't support DUT types.
            if (!RetainSettingHelper.IsDUTSupported(ControllerDeviceObj) && varObj.CompiledType.DeRefType.Class == TypeClass.Struct)
            {
                Utilities.ValidationHelper.AddMessage(result, Severity.Error, Resource.AX3_DUT_ERROR, sign.ObjectGuid, varObj.SourcePosition.Position, varObj.SourcePosition.PositionOffset, varObj.SourcePosition.Length);
                return false;
            }

            var lengthOfVar = RetainSettingHelper.GetVarAddressLen(varObj.CompiledType, sign as ISignature2);

            // A zero length would reserve no space, so the variable gets a warning instead of an
            // address.
            if (lengthOfVar == 0)
            {
                var warning = string.Format(CultureInfo.CurrentCulture, Resource.VAR_ZERO_LENGTH, varObj.OrgName, varObj.CompiledType);
                Utilities.ValidationHelper.AddMessage(result, Severity.Warning, warning, sign.ObjectGuid, varObj.SourcePosition.Position, varObj.SourcePosition.PositionOffset, varObj.SourcePosition.Length);
                return false;
            }

            return AssignMemAddressToVariable(sign, variable, varObj, lengthOfVar, parser, result);
        }

        /// <summary>
        /// Returns true for a PROGRAM signature without assigning anything, so it still counts as a
        /// modification.
        /// </summary>
        private bool AssignMemAddressToVariable(ISignature sign, IDiaVarDeclaration variable, IVariable varObj, int lengthOfVar, IVarDeclareObjectParser parser, IValidationResult result)
        {
            // PRG grammar is special, will cause compile error.
            if (sign.POUType == Operator.Program) return true;

            // The search always starts at the configured start address and runs up to
            // AllowEndAddress, looking for lengthOfVar bytes that fit the granularity and the
            // blocks already cached.
            var startAddress = ConfigStartAddress;
            // Declaration names are split on commas and trimmed, e.g. "a, b" gives a and b, for
            // the declaration replacement.
            var names = Array.ConvertAll(variable.Name.Split(','), str => str.Trim());
            var align = GetGranularity(varObj);

            var memStart = RetainSettingHelper.ComputeAvailableMemAddr(_assginedMemories, AllowEndAddress, align, startAddress, (uint)lengthOfVar);

            
            // No gap left in the range gives an error naming the POU, the variable and the range
            // bounds.
            if (!memStart.HasValue)
            {
                var assignErrorMessage = string.Format(CultureInfo.CurrentCulture, Resource.RETAIN_SETTING_EXCEED_ALLOCATE_ABLE_SPACE, sign.OrgName, varObj.OrgName, startAddress, AllowEndAddress);
                Utilities.ValidationHelper.AddMessage(result, Severity.Error, assignErrorMessage, sign.ObjectGuid, varObj.SourcePosition.Position, varObj.SourcePosition.PositionOffset, varObj.SourcePosition.Length);
                return false;
            }
            
            startAddress = memStart.Value;

            // The new block joins the cache after the declaration is rewritten, so the next
            // variable in this pass is placed outside it.
            var memoryAssigned = CreateVarAssignedMemory(sign, varObj, lengthOfVar, startAddress);
            variable.SetAddress(memoryAssigned.Address);

            Utilities.VarDeclareHelper.ReplaceDeclaration(parser, names, variable);
            _assginedMemories.Add(memoryAssigned);
            Utilities.LogWrapper.Debug(this.ToTypeFullName(), $"{varObj.CompiledType},{lengthOfVar}");

            return true;
        }

        private bool IsPersAndRetVar(VarDeclarationFlags flags)
        {
            // Both bits must be set; a declaration with only Persistent or only Retain gives
            // false.
            return (flags & (VarDeclarationFlags.Persistent | VarDeclarationFlags.Retain)) == (VarDeclarationFlags.Persistent | VarDeclarationFlags.Retain);
        }

        private bool ContainVarName(IVariable2[] allVars, string varName, out IVariable2 varObj)
        {
            // First match by name ignoring case; null when none matches.
            varObj = Array.Find(allVars, v => v.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase));
            return varObj != null;
        }
        
        private void AddMessage(IValidationResult result)
        {
            foreach (var message in result.Messages)
            {
                Utilities.MsgStorage.AddMessage(Utilities.MsgCategory, message);
            }
        }

        
        /// <summary>
        /// Keeps name, POU, object and source position with the start and length so overlap checks
        /// and the warning filter can identify the block.
        /// </summary>
        private static RetainSettingHelper.VarAssignedMemory CreateVarAssignedMemory(ISignature sign, IVariable varObj, int lengthOfVar, uint startAddress)
        {
            var memory = new RetainSettingHelper.VarAssignedMemory(varObj)
                             {
                                 Name = varObj.OrgName,
                                 PouName = sign.OrgName,
                                 ObjectGuid = sign.ObjectGuid,
                                 SourcePosition = varObj.SourcePosition,
                                 StartPos = startAddress,
                                 Length = lengthOfVar
                             };
            return memory;
        }
        #endregion
    }
}
