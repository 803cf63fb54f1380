/*
 * Builds the IO configuration language model of this device for one application and writes it into
 * the XML writer. It first writes any raw contributions from listeners, then gathers module
 * initialisers for the root device, for logical GVL providers and for additional modules. It then
 * collects the IO mappings, redoing them once when address assignment changes, and makes sure the
 * IO libraries are present. Finally, inside a language-model element, it emits global variable
 * lists, symbolic-access function blocks and the error POU. A builder that supports
 * ILanguageModelBuilder3 selects an object-model path; otherwise string-based GVL text is used,
 * and many steps are gated on the compiler version. State is shared through static dictionaries on
 * DeviceObjectHelper and cached language-model guid fields on this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
	public partial class DeviceObject : DeviceObjectBase, IDeviceObject16
    {
    #region language model creation
        /// <summary>
        /// Returns without writing anything when logic or app is null. The container gets a builder
        /// only when both lmBuilder and lmnew are non-null, and otherwise the later lmBuilder3
        /// check falls to the string-based path. codeTables is passed to every global variable list
        /// write except in the path for the oldest compilers.
        /// </summary>
        private void AddIoLanguageModel(XmlWriter xmlWriter, ILanguageModelBuilder3 lmBuilder, ILanguageModel lmnew, IPlcLogicObject logic
                                        , IApplicationObject app, List<List<string>> codeTables, bool bCreateAdditionalParams, bool bMotorolaBitfield, 
                                        bool bSkipAdditionalParamsForZeroParams, bool bLoadFinished, IDriverInfo4 driverInfo)
		{
			// Counts the structure initialisers queued for moduleList. AddModuleIoLanguageModel
			// raises it by ref and the additional-module loop raises it once per entry, so it must
			// be final before the moduleList array type is built.
			int moduleCounter = 0;
		
            // Passed by ref to both CollectMappings calls and never reset, so a second mapping
            // pass continues numbering where the first one stopped.
            int derivedConstantIndex = 0;
            bool bIoFbIsInserted;
            Guid guidDevice = this.MetaObject.ObjectGuid;
            IMetaObject metaObj = this.MetaObject;

			if(logic == null || app  == null)
				return;

        string logicMessageID = "";
			Guid guidLogic = ((IObject) logic).MetaObject.ObjectGuid;
			Guid guidApplication=((IObject) app).MetaObject.ObjectGuid;
		// Identifier cache shared with CollectMappings; it is cleared before the second mapping
		// pass so that pass does not reuse names from the first.
		Hashtable lmIdentifierCache = new Hashtable();
        // Clears the helper's diagnosis instance before any module is added, so nothing from an
        // earlier build carries over.
        LanguageModelHelper.ClearDiagnosisInstance();

            // Listeners receive the project handle and the device, logic and application guids,
            // and may return language-model text in LmContributions.
            DeviceLanguageModelEventArgsImpl args = new DeviceLanguageModelEventArgsImpl(_nProjectHandle, guidDevice, guidLogic, guidApplication);

            // call args.LmContribution = lm string
            APEnvironment.DeviceController.RaiseDeviceProvidingLanguageModel(args);
            if (args.LmContributions != null)
            {
                foreach (string lmContribution in args.LmContributions)
                {
                    // Written raw, without escaping, before the language-model element is opened
                    // below. These contributions therefore end up beside that element, not inside
                    // it.
                    xmlWriter.WriteRaw(lmContribution);
                }
            }
            // These messages are only used at the end of the string-based path, where a non-empty
            // value forces the error POU to be written.
            logicMessageID = args.GetCompileMessages();

            bIoFbIsInserted = false;
            ITargetSettings  targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(DeviceIdentificationNoSimulation);
            // The false assigned above is always overwritten by the target setting read from the
            // non-simulation device identification; the value later goes to AddLibraries.
            bIoFbIsInserted = LocalTargetSettings.HideIoFbInstances.GetBoolValue(targetSettings);
            
            // create the lm of all IO parameters
            LanguageModelContainer container = new LanguageModelContainer();
            if (lmnew != null && lmBuilder != null)
            {
                container.lmBuilder = lmBuilder;
                container.lmNew = lmnew;
                container.struinitModules = new List<IStructureInitialization>();
            }
            LDictionary<IRequiredLib, IIoProvider> requiredLibsForChildLogicalDevices = new LDictionary<IRequiredLib, IIoProvider>();
            // The root device is added with the literal "0" in the argument where logical
            // providers below receive an ADR(moduleList[n]) expression.
            LanguageModelHelper.AddModuleIoLanguageModel(this, null, "0", container, app.MetaObject, ref moduleCounter, bCreateAdditionalParams, false, requiredLibsForChildLogicalDevices, bSkipAdditionalParamsForZeroParams);
            // Each entry pairs a logical provider with a flag. When the flag is true, the
            // providers mapped to it are added in its place; when false, the provider itself is
            // added.
            foreach (KeyValuePair<IIoProvider, bool> childLogicalDeviceOrProxy in LogicalGVLProviders)
            {
                string logicalAppName;
                string GvlInstaceForAdditionalParams = "0";
                // A Guid.Empty result means no logical application was found, and the provider
                // keeps "0" as its parent expression.
                Guid parentModule = LogicalIOHelper.GetLogicalAppForDevice(childLogicalDeviceOrProxy.Key.GetMetaObject().ProjectHandle, childLogicalDeviceOrProxy.Key.GetMetaObject().ObjectGuid, out logicalAppName);
                if (parentModule != Guid.Empty)
                {
                    IMetaObjectStub intermediateParent = APEnvironment.ObjectMgr.GetMetaObjectStub(app.MetaObject.ProjectHandle, parentModule);

                    // Walks up from the found module until it reaches a device or an explicit
                    // connector, or the root. The type is only tested after each step up, so the
                    // starting stub itself is never accepted.
                    while (intermediateParent.ParentObjectGuid != Guid.Empty)
                    {
                        intermediateParent = APEnvironment.ObjectMgr.GetMetaObjectStub(app.MetaObject.ProjectHandle, intermediateParent.ParentObjectGuid);
                        if (typeof(IDeviceObject).IsAssignableFrom(intermediateParent.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(intermediateParent.ObjectType))
                            break;
                    }
                    
                    int proxyIndexParent = LogicalIOHelper.GetProxyModuleIndex(this, intermediateParent.ObjectGuid);

                    // For example, a proxy index of 2 gives "ADR(moduleList[2])", which points the
                    // child modules at that entry of the array built later.
                    GvlInstaceForAdditionalParams = string.Format("ADR(moduleList[{0}])", proxyIndexParent);
                }
                if (childLogicalDeviceOrProxy.Value)
                {
                    foreach (IIoProvider child in DeviceObjectHelper.GetMappedIoProvider(childLogicalDeviceOrProxy.Key, true)) 
                        LanguageModelHelper.AddModuleIoLanguageModel(child, GvlInstaceForAdditionalParams, container, app.MetaObject, ref moduleCounter, bCreateAdditionalParams, requiredLibsForChildLogicalDevices, bSkipAdditionalParamsForZeroParams);
                }
                else 
                    LanguageModelHelper.AddModuleIoLanguageModel(childLogicalDeviceOrProxy.Key, GvlInstaceForAdditionalParams, container, app.MetaObject, ref moduleCounter, bCreateAdditionalParams, requiredLibsForChildLogicalDevices, bSkipAdditionalParamsForZeroParams);
            }

            // Additional modules are registered in a static set shared by all devices. Each one is
            // handled only if the object still exists, reads as IAdditionalModules, and the
            // builder and initialiser list were set up above.
            if (DeviceObjectHelper.AdditionalModules.Count > 0)
            {
                foreach (Guid additionalModule in DeviceObjectHelper.AdditionalModules)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, additionalModule))
                    {
                        IAdditionalModules addModules = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, additionalModule).Object as IAdditionalModules;
                        if (addModules != null && container.lmBuilder != null && container.struinitModules != null)
                        {
                            // Same upward walk as above, here starting from the additional module
                            // itself, to find the device or connector that owns it.
                            IMetaObjectStub intermediateParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, additionalModule);
                            while (intermediateParent.ParentObjectGuid != Guid.Empty)
                            {
                                intermediateParent = APEnvironment.ObjectMgr.GetMetaObjectStub(app.MetaObject.ProjectHandle, intermediateParent.ParentObjectGuid);
                                if (typeof(IDeviceObject).IsAssignableFrom(intermediateParent.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(intermediateParent.ObjectType))
                                    break;
                            }

                            IMetaObjectStub host = DeviceObjectHelper.GetHostStub(_nProjectHandle, intermediateParent.ObjectGuid);
                            // Only the device that hosts the owner, or any device when no host is
                            // found, emits these entries. This keeps a module from being added by
                            // several devices.
                            if (host == null || host.ObjectGuid == guidDevice)
                            {
                                int proxyIndex = LogicalIOHelper.GetProxyModuleIndex(this, intermediateParent.ObjectGuid);

                                string instanceInModuleList = string.Format("ADR(moduleList[{0}])", proxyIndex);

                                // Every additional module entry gets the same flag value of 1.
                                uint moduleFlags = 1;
                                // Each data entry becomes one IoConfigConnector structure
                                // initialiser with type, flags, parameter count, parameter list
                                // address and father address, appended after the entries added by
                                // AddModuleIoLanguageModel.
                                foreach (IAdditionalModuleData moduleData in addModules.AdditionalModules)
                                {
                                    List<IAssignmentExpression> assignments = new List<IAssignmentExpression>();
                                    IVariableExpression varType = container.lmBuilder.CreateVariableExpression(null, "wType");
                                    IVariableExpression varFlags = container.lmBuilder.CreateVariableExpression(null, "dwFlags");
                                    IVariableExpression varNumOfParameters = container.lmBuilder.CreateVariableExpression(null, "dwNumOfParameters");
                                    IVariableExpression varParameterList = container.lmBuilder.CreateVariableExpression(null, "pParameterList");
                                    IVariableExpression varFather = container.lmBuilder.CreateVariableExpression(null, "pFather");
                                    ILiteralExpression litType = container.lmBuilder.CreateLiteralExpression(null, (ulong)moduleData.ModuleType, TypeClass.Word);
                                    ILiteralExpression litFlags = container.lmBuilder.CreateLiteralExpression(null, (ulong)moduleFlags, TypeClass.DWord);
                                    ILiteralExpression litNumOfParameters = container.lmBuilder.CreateLiteralExpression(null, (ulong)moduleData.ParameterList.Count, TypeClass.DWord);
                                    // Built as text and parsed; for example, GVLInstance "G" with
                                    // GVLParameterInstance "P" gives "ADR(G.P)".
                                    IExpression exprParameterList = container.lmBuilder.ParseExpression("ADR(" + moduleData.GVLInstance + "." + moduleData.GVLParameterInstance + ")");
                                    IExpression exprFather = container.lmBuilder.ParseExpression(instanceInModuleList);
                                    assignments.Add(container.lmBuilder.CreateAssignmentExpression(null, varType, litType));
                                    assignments.Add(container.lmBuilder.CreateAssignmentExpression(null, varFlags, litFlags));
                                    assignments.Add(container.lmBuilder.CreateAssignmentExpression(null, varNumOfParameters, litNumOfParameters));
                                    assignments.Add(container.lmBuilder.CreateAssignmentExpression(null, varParameterList, exprParameterList));
                                    assignments.Add(container.lmBuilder.CreateAssignmentExpression(null, varFather, exprFather));
                                    container.struinitModules.Add(container.lmBuilder.CreateStructureInitialisation(null, assignments));
                                    // Keeps the array bound in step with the initialisers, since
                                    // each loop pass appends exactly one.
                                    moduleCounter++;
                                }
                            }
                        }
                    }
                }
            }

            bool bManualAddressSettingOccurred = false;
            var connectorMapList = new ConnectorMapList();
            var allLogicalDevices = new LList<IIoProvider>();
            // First mapping pass. It also fills allLogicalDevices and reports whether any manual
            // address setting was seen.
            CollectMappings(this, connectorMapList, ref derivedConstantIndex, _driverInfo.PlcAlwaysMapping, _driverInfo.PlcAlwaysMappingMode, lmIdentifierCache, bMotorolaBitfield, allLogicalDevices, ref bManualAddressSettingOccurred);
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
            {
                bool prevAssignAddresses;
                // The per-device flag from the previous build defaults to false when this device
                // has no entry yet.
                if (!DeviceObjectHelper.HasManualAddresses.TryGetValue(_metaObject.ObjectGuid, out prevAssignAddresses))
                    prevAssignAddresses = false;

                if ((bManualAddressSettingOccurred || prevAssignAddresses) && Strategy is IAddressAssignmentStrategy3)
                {
                    // The strategy decides whether addresses are assigned now, and its answer is
                    // stored for the next build. For example, if no earlier flag exists and manual
                    // setting now occurs, a true result stores true and remaps. On a later build
                    // with the stored true and no manual setting, a false result stores false but
                    // still remaps, because the previous flag was true.
                    bool assignAddressesNow = (Strategy as IAddressAssignmentStrategy3).UpdateAddresses(allLogicalDevices, bManualAddressSettingOccurred, prevAssignAddresses);

                    DeviceObjectHelper.HasManualAddresses[_metaObject.ObjectGuid] = assignAddressesNow;
                    if (assignAddressesNow || prevAssignAddresses)
                    {
                        //Addresses have been reassigned. Addreses have to be remapped
                        connectorMapList = new ConnectorMapList();
                        lmIdentifierCache.Clear();
                        // The second pass starts from a fresh map list and an empty cache, and
                        // passes null for the device list since it no longer needs collecting.
                        CollectMappings(this, connectorMapList, ref derivedConstantIndex, _driverInfo.PlcAlwaysMapping, _driverInfo.PlcAlwaysMappingMode, lmIdentifierCache, bMotorolaBitfield, null, ref bManualAddressSettingOccurred);
                    }
                }
            }

            bool hasConfigLibsAdded;
            // Adds the libraries required by the device and by the child logical devices gathered
            // above, and reports whether any configuration library was added.
            LanguageModelHelper.AddLibraries(_metaObject.ObjectGuid, requiredLibsForChildLogicalDevices, app.MetaObject, container, false, out hasConfigLibsAdded, _driverInfo, this, bIoFbIsInserted, bLoadFinished);
            if (!hasConfigLibsAdded)
            {
                string prefixErrorString, versionErrorString;
                // When no configuration library was added, IoStandard is inserted as a fallback.
                // If that fails, an error message built from the returned prefix and version texts
                // is attached to this device.
                if (!LanguageModelHelper.TryInsertLib(app.MetaObject, "IoStandard", "3.0.0.0", "System", out prefixErrorString, out versionErrorString))
                {
                    container.AddCompilerMessage("error", "", 0, guidDevice, string.Format(Strings.ErrorNoLib, prefixErrorString, versionErrorString));
                }
            }

            // Opens the element closed at the end of the method. Everything written between here
            // and there carries the application, PLC logic and device guids as attributes.
            xmlWriter.WriteStartElement("language-model");
            xmlWriter.WriteAttributeString("application-id", app.MetaObject.ObjectGuid.ToString());
            xmlWriter.WriteAttributeString("plclogic-id", logic.MetaObject.ObjectGuid.ToString());
            xmlWriter.WriteAttributeString("object-id", guidDevice.ToString());

            // The doubled braces are escaped by string.Format, so an application guid G yields
            // "{nobp}{messageguid 'G'}" followed by a newline.
            string messagesGvlStrNoStruct = string.Format("{{nobp}}{{messageguid '{0}'}}\n", app.MetaObject.ObjectGuid.ToString());

            List<string> gvlArrayNew = null;

            ISequenceStatement moduleListSequence = null;
            ISequenceStatement projectModuleListSequence = null;
            string globalInitiSlotAttributeOfMappingsAsString = null;
            string definitionCode = null;
            List<string> mappingsAsC = null;
            ISequenceStatement prepareMappingsStatement = null;

			// A builder of this interface selects the object-model path; a null result selects the
			// string-based branch of the following if/else.
			ILanguageModelBuilder3 lmBuilder3 = container.lmBuilder as ILanguageModelBuilder3;
            if (lmBuilder3 != null)
            {
                moduleListSequence = lmBuilder3.CreateSequenceStatement(null);
                prepareMappingsStatement = lmBuilder3.CreateSequenceStatement(null);
                projectModuleListSequence = lmBuilder3.CreateSequenceStatement(null);
                IStatement statement = lmBuilder3.CreatePragmaStatement2(null, "attribute 'blobinit'");
                moduleListSequence.AddStatement(statement);

                IStatement statement2 = lmBuilder3.CreatePragmaStatement2(null, "attribute 'hide'");
                moduleListSequence.AddStatement(statement2);

                // The bound is inclusive, so a moduleCounter of 5 gives "ARRAY[0..5] OF
                // IoConfigConnector" with six elements.
                string str = string.Format("ARRAY[0..{0}] OF IoConfigConnector", moduleCounter);
                ICompiledType arrayTypeModuleList = lmBuilder3.ParseType(str);

                //Create initialization code for moduleList
                List<IExpression> allInits = new List<IExpression>();

                // Every queued structure initialiser, from the root, the logical providers and the
                // additional modules, goes into the array initialiser in the order it was added.
                foreach (IStructureInitialization initModule in container.struinitModules)
                {
                    allInits.Add(initModule);
                }

                IArrayInitialization init = lmBuilder3.CreateArrayInitialisation(null, allInits);
                IVariableDeclarationStatement declStatement = lmBuilder3.CreateVariableDeclarationStatement(null, "moduleList", arrayTypeModuleList, init);
                moduleListSequence.AddStatement(declStatement);

                //Variables in global namespace
                LDictionary<Guid, string> globalNamespaceMapping = new LDictionary<Guid, string>();
                // Seeds the mapping with this application's guid and its upper-case name.
                // GetMappedVariableDeclarations receives the dictionary and the loop below walks
                // every entry in it afterwards.
                globalNamespaceMapping[app.MetaObject.ObjectGuid] = app.MetaObject.Name.ToUpperInvariant();

                // Replaces any sequence left in the shared dictionary for this application with a
                // new empty one before the mapping declarations are generated.
                DeviceObjectHelper.IoConfigPou[app.MetaObject.ObjectGuid] = (ISequenceStatement)lmBuilder3.CreateSequenceStatement(null);

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
                {
                    CollectRequiredTasks(this, app.MetaObject.ObjectGuid, lmBuilder3);
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    connectorMapList.GetMappedVariableDeclarations(prepareMappingsStatement, lmBuilder3, globalNamespaceMapping, app, projectModuleListSequence, driverInfo);
					}
                else
                {
                    connectorMapList.GetMappedVariableDeclarations(moduleListSequence, lmBuilder3, globalNamespaceMapping, app, projectModuleListSequence, driverInfo);
                }

                // Emits one IoConfig POU for each application in the mapping that has a sequence
                // in the shared dictionary.
                foreach (KeyValuePair<Guid, string> keyValuePair in globalNamespaceMapping)
                {
                    ISequenceStatement moduleListSeq;
                    if (DeviceObjectHelper.IoConfigPou.TryGetValue(keyValuePair.Key, out moduleListSeq))
                    {
                        Guid errorpouGuid = Guid.Empty;
                        if (app.MetaObject.ObjectGuid == keyValuePair.Key)
                        {
                            // The own application uses the error POU guid held by this object;
                            // other applications look up their error POU by signature name in
                            // their precompile context.
                            errorpouGuid = _guidLmIoConfigErrorPou;
                        }
                        else
                        {
                            IPreCompileContext2 applicationContext = (IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(keyValuePair.Key);
                            if (applicationContext != null)
                            {
                                var sig = applicationContext.FindSignature("IoConfig__ErrorPou");
                                if (sig.Length > 0)
                                    errorpouGuid = sig[0].ObjectGuid;
                            }
                        }

                        // A non-empty sequence is put as a language model. An empty one instead
                        // removes that application's error POU, when one is known.
                        if (moduleListSeq.Statements.Length > 0)
                        {
                            APEnvironment.LanguageModelMgr.PutLanguageModel(new IoConfigPou(keyValuePair.Key, logic.MetaObject.ObjectGuid, guidDevice, errorpouGuid, moduleListSeq), true);
                        }
                        else if (errorpouGuid != Guid.Empty)
                        {
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_nProjectHandle, errorpouGuid);
                        }

                    }
                }
            }
            else
            {
                // String-based path: moduleList is written as GVL text with the same attributes
                // and bound as above, followed by the initialiser strings collected in the
                // container.
                gvlArrayNew = new List<string>();
                gvlArrayNew.Add("{attribute 'blobinit'}"
                    + "{attribute 'hide'}\r\n"
                    +   "moduleList" + " : " + "ARRAY" + " " + "[0.." + moduleCounter + "]"
                    + " " + "OF" + " " + "IoConfigConnector"
                    + " " + ":=" + " " + "[");
                gvlArrayNew.AddRange(container.sbModuleList.StringList);
                gvlArrayNew.Add("];\n");

                // Also returns the init-slot attribute text and the definition code that the
                // string-based path uses further down.
                mappingsAsC = connectorMapList.GetMappedVariableDeclarations(app, out globalInitiSlotAttributeOfMappingsAsString, out definitionCode, false);
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
            {
                Guid guidLmIoConfigForceVariableManagement = Guid.Empty;
                IPreCompileContext2 applicationContext = (IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(app.MetaObject.ObjectGuid);
                if (applicationContext != null)
                {
                    // Any exception from the signature lookup is swallowed, which leaves the guid
                    // empty.
                    try
                    {
                        var sig = applicationContext.FindSignature(GVL_IOCONFIG_GLOBALS_FORCES);
                        if (sig.Length > 0)
                            guidLmIoConfigForceVariableManagement = sig[0].ObjectGuid;
                    }
                    catch
                    { }
                }

                // Force variables are created only when the driver info supports IDriverInfo7 and
                // asks for them.
                if (this.DriverInfo is IDriverInfo7 && (this.DriverInfo as IDriverInfo7).CreateForceVariables)
                {
                    // On the object-model path the appended attribute string is still null at this
                    // point, and concatenating null gives just the 40100 slot attribute.
                    string initSlotAttribute = "{attribute 'global_init_slot' := '40100'}" + globalInitiSlotAttributeOfMappingsAsString;

                    int cntForcedVariables = 0;
                    List<string> forceVariables = connectorMapList.GetForceVariableDeclarations(ref cntForcedVariables);

                    // Without a precompile context, the guid is derived from the application
                    // object guid. The derived guid is deterministic, so repeated compiles hit the
                    // same object.
                    if (guidLmIoConfigForceVariableManagement == Guid.Empty)
                    {
                        guidLmIoConfigForceVariableManagement = LanguageModelHelper.CreateDeterministicGuid(applicationContext != null ? applicationContext.ApplicationGuid : app.MetaObject.ObjectGuid, GVL_IOCONFIG_GLOBALS_FORCES);
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(
                        "\r\n" +
                        "IoConfig_Forces_Reset" + " : " + "BOOL" + ";" +
                        "\r\n");

                    // IoConfig_Forces_Reset is appended after the force variable declarations.
                    forceVariables.Add(sb.ToString());
                    LanguageModelHelper.AddGlobalVarListWithRetains(forceVariables, string.Empty, guidLmIoConfigForceVariableManagement, GVL_IOCONFIG_GLOBALS_FORCES, xmlWriter, guidDevice, false, initSlotAttribute, codeTables);
                }
                else if (guidLmIoConfigForceVariableManagement != Guid.Empty)
                {
                    // When the driver does not ask for force variables, a force GVL found in the
                    // precompile context is removed.
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_nProjectHandle, guidLmIoConfigForceVariableManagement);
                }
            }


            if (lmBuilder3 != null)
            {
                // Each symbolic-access entry becomes a generated function block POU whose guid is
                // derived from this device's guid and the POU name.
                if (container._liSymbolicAccessFBs.Count > 0)
                {
                    foreach (SymbolicAccessFB fb in container._liSymbolicAccessFBs)
                    {
                        // For an application "App" and block "Fb", symbolic paths start with
                        // "App.IoConfig_Globals.Fb.".
                        string gvlName = app.MetaObject.Name + ".IoConfig_Globals." + fb.stFbName + ".";
                        ILMPOU fbPou = lmBuilder3.CreatePou(fb.stPOUName, LanguageModelHelper.CreateDeterministicGuid(MetaObject.ObjectGuid, fb.stPOUName));
                        ISequenceStatement2 interfcss = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                        fbPou.Interface = interfcss;
                        List<IExpression> exprLst = new List<IExpression>();

                        IPOUDeclarationStatement poudecl = lmBuilder3.CreatePOUDeclarationStatement(null, Operator.FunctionBlock, fb.stPOUName);

                        if(!String.IsNullOrEmpty(fb.stFBInstance))
                        {
                            // Any null along this chain leaves sig null. An entry whose base
                            // instance resolves to a library task signature is skipped, and no POU
                            // is created for it.
                            var scope = ((((IPreCompileContext)(IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(app.MetaObject.ObjectGuid)))?.CreatePrecompileScope(Guid.Empty));
                            var sig = scope?.FindSignatureGlobal(fb.stFBInstance.ToUpperInvariant());
                            if (sig != null && sig.GetFlag(SignatureFlag.LibraryTask))
                            {
                                continue;
                            }

                            IExpression listItem = container.lmBuilder.ParseExpression(fb.stFBInstance);
                            exprLst.Add(listItem);
                            // The parsed base instance becomes the single entry of the EXTENDS
                            // list.
                            poudecl.ExtendsList = exprLst;
                        }
                        

                        // This literal has the same value as the (1 << 30) used for the signature
                        // flag further down.
                        interfcss.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "attribute 'signature_flag' := '1073741824'"));
                        interfcss.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "implicit"));
                        interfcss.AddStatement(poudecl);

                        ISequenceStatement2 declparams = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                        // Input channels are declared in this OutOrInOut list; all other channels
                        // go into the plain VAR list.
                        IVariableDeclarationListStatement varlistparams = lmBuilder3.CreateVariableDeclarationListStatement(null, VarFlag.OutOrInOut, declparams);

                        ISequenceStatement2 declvars = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                        IVariableDeclarationListStatement varlistvars = lmBuilder3.CreateVariableDeclarationListStatement(null, VarFlag.Var, declvars);

                        foreach (KeyValuePair<string, LList<IParameter>> param in fb.dictChannels)
                        {
                            int parameterindex = 0;
                            for (int idx = 0; idx < param.Value.Count; idx++)
                            {
                                string name = param.Key;
                                // A channel with several parameters gets numbered suffixes, so
                                // channel "X" with three parameters gives X_0, X_1 and X_2; a
                                // single parameter keeps the name "X".
                                if (param.Value.Count > 1)
                                {
                                    name += "_" + parameterindex;
                                    ++parameterindex;
                                }

                                (param.Value[idx] as Parameter).SymbolicAccess = gvlName + name;
                                string datatype;
                                Parameter param_impl = param.Value[idx] as Parameter;

                                // Type choice: a symbolic element without an IEC type uses its
                                // symbolic type name; a structure (sub-elements and no base type)
                                // uses the global type name; anything else uses the element's own
                                // type name.
                                if (param_impl.DataElementBase is ISymbolicDataElement && !param_impl.DataElementBase.HasIecType)
                                {
                                    datatype = ParameterHelper.GetSymbolicTypeName(param_impl.DataElementBase);
                                }
                                else if (param_impl.HasSubElements && !param_impl.HasBaseType ) //is structure
                                {
                                    string outTypeName;
                                    datatype = ParameterHelper.GetGlobalTypeName(param.Value[idx] as Parameter, out outTypeName);
                                }
                                else
                                {
                                    datatype = (param.Value[idx] as Parameter).DataElementBase.GetTypeName("");
                                }

                                ICompiledType type = lmBuilder3.ParseType(datatype);

                                if (param.Value[idx].ChannelType == ChannelType.ChannelIn)
                                {
                                    declparams.AddStatement(lmBuilder3.CreateSimpleVariableDeclarationStatement(null, name, type));
                                }
                                else
                                {
                                    declvars.AddStatement(lmBuilder3.CreateSimpleVariableDeclarationStatement(null, name, type));
                                }
                            }
                        }

                        interfcss.AddStatement(varlistparams);
                        interfcss.AddStatement(varlistvars);

                        // Only blocks that extend a base instance get a body, which calls SUPER^()
                        // so the base block's code still runs.
                        if (!String.IsNullOrEmpty(fb.stFBInstance))
                        {
                            ISequenceStatement2 body = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                            fbPou.Body = body;
                            fbPou.Body.AddStatement(lmBuilder.ParseSTSnippet("SUPER^();"));
                        }

                        container.lmNew.AddPou(fbPou);
                    }

                }

                //Create global variableList containing globals specified with moduleConfig
                if (moduleListSequence.Statements.Length > 0)
                {
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                    {
                        ISequenceStatement2 varattrSeq = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                        varattrSeq.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "attribute 'global_init_slot' := '39900'"));
                        varattrSeq.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "attribute '" + CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '" + (1 << 30) + "'")); //dont check attribute recursively

                        // The guid is cached in a field. It comes from an existing signature, or
                        // else is derived from the device guid, and stays empty when there is no
                        // precompile context.
                        if (_guidLmIoConfigVarConfig == Guid.Empty)
                        {
                            IPreCompileContext2 applicationContext = (IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(app.MetaObject.ObjectGuid);
                            if (applicationContext != null)
                            {
                                var sig = applicationContext.FindSignature(GVL_IOCONFIG_GLOBALS_MODULELIST);
                                if (sig.Length > 0)
                                    _guidLmIoConfigVarConfig = sig[0].ObjectGuid;
                                else
                                {
                                    _guidLmIoConfigVarConfig = LanguageModelHelper.CreateDeterministicGuid(MetaObject.ObjectGuid, GVL_IOCONFIG_GLOBALS_MODULELIST);
                                }
                            }
                        }

                        ILMGlobVarlist moduleListGlobvarlist = lmBuilder3.CreateGlobVarlist(GVL_IOCONFIG_GLOBALS_MODULELIST, _guidLmIoConfigVarConfig);
                        IVariableDeclarationListStatement moduleListVarconfigs = null;
                        moduleListVarconfigs = lmBuilder3.CreateVariableDeclarationListStatement(null, VarFlag.GlobalVarList, moduleListSequence);

                        ISequenceStatement2 moduleListInterface = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                        moduleListInterface.AddStatement(varattrSeq);
                        moduleListInterface.AddStatement(moduleListVarconfigs);
                        moduleListGlobvarlist.Interface = moduleListInterface;

                        // The GVL is attached to this device's guid, not to the guid it was
                        // created with.
                        moduleListGlobvarlist.ObjectGuid = guidDevice;
                        moduleListGlobvarlist.InhibitOnlineChange = true;

                        container.lmNew.AddGlobalVariableList(moduleListGlobvarlist);
                    }

                    ISequenceStatement2 copyProjectModuleListSeq = lmBuilder3.DuplicateExprement(projectModuleListSequence) as ISequenceStatement2;

                    if (copyProjectModuleListSeq.Statements.Length > 0)
                    {
                        copyProjectModuleListSeq.InsertStatement(0, lmBuilder3.CreatePragmaStatement2(null, "attribute '" + CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '" + (1 << 30) + "'")); 
                        copyProjectModuleListSeq.InsertStatement(0, lmBuilder3.CreatePragmaStatement2(null, "attribute 'global_init_slot' := '40000'"));
                    }
                    else
                    {
                        copyProjectModuleListSeq.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "attribute 'global_init_slot' := '40000'"));
                        copyProjectModuleListSeq.AddStatement(lmBuilder3.CreatePragmaStatement2(null, "attribute '" + CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG + "' := '" + (1 << 30) + "'"));  //dont check attribute recursively
                    }

                    // Resolved and cached in the same way as the moduleList guid above.
                    if (_guidLmIoConfigGlobalsMapping == Guid.Empty)
                    {
                        IPreCompileContext2 applicationContext = (IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(app.MetaObject.ObjectGuid);
                        if(applicationContext != null)
                        {
                            var sig = applicationContext.FindSignature(GVL_IOCONFIG_GLOBALS_MAPPING);
                            if(sig.Length > 0)
                                _guidLmIoConfigGlobalsMapping = sig[0].ObjectGuid;
                            else
                            {
                                _guidLmIoConfigGlobalsMapping = LanguageModelHelper.CreateDeterministicGuid(MetaObject.ObjectGuid, GVL_IOCONFIG_GLOBALS_MAPPING);
                            }
                        }
                    }
                    ILMGlobVarlist globvarlist = lmBuilder3.CreateGlobVarlist(GVL_IOCONFIG_GLOBALS_MAPPING,  _guidLmIoConfigGlobalsMapping);
                    IVariableDeclarationListStatement varconfigs = null;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                    {
                        varconfigs = lmBuilder3.CreateVariableDeclarationListStatement(null, VarFlag.GlobalVarList, prepareMappingsStatement);
                    }
                    else
                    {
                        varconfigs = lmBuilder3.CreateVariableDeclarationListStatement(null, VarFlag.GlobalVarList, moduleListSequence);
                    }

                    ISequenceStatement2 interfcss = (ISequenceStatement2)lmBuilder3.CreateSequenceStatement(null);
                    interfcss.AddStatement(copyProjectModuleListSeq);
                    interfcss.AddStatement(varconfigs);
                    globvarlist.Interface = interfcss;

                    globvarlist.ObjectGuid = guidDevice;

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                    {
                        globvarlist.InhibitOnlineChange = false;
                    }
                    else
                    {
                        globvarlist.InhibitOnlineChange = true;
                    }

                    container.lmNew.AddGlobalVariableList(globvarlist);
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    globalInitiSlotAttributeOfMappingsAsString = "{attribute 'global_init_slot' := '60000'}";
                }
                else
                {
                    // Older compilers receive the project module list as text appended after the
                    // 60000 slot attribute, since their mappings GVL does not include it.
                    globalInitiSlotAttributeOfMappingsAsString = "{attribute 'global_init_slot' := '60000'}" + projectModuleListSequence.ToString();
                }

                List<string> globvar = new List<string>();
                globvar.AddRange(container.sbValues.StringList);
                globvar.Add(container.sbMessages.ToString());
                globvar.Add(messagesGvlStrNoStruct);

                globvar.Add("{attribute 'hide'}\r\n bGlobalInitDone : BOOL := FALSE; \n");
                globvar.Add("{attribute 'hide'}\r\n bIoConfigLateInitDone : BOOL := FALSE;\n");

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 10))
                {
                    // The bool renders as "True" or "False", and the stop reset setting is written
                    // as its byte value.
                    globvar.Add(string.Format("{{attribute 'hide'}}\r\n bUpdateIoInStop : BOOL := {0};\n", _driverInfo._bUpdateIOsInStop.ToString()));
                    globvar.Add(string.Format("{{attribute 'hide'}}\r\n bResetBehaviour : BYTE := {0};\n", (byte)_driverInfo._StopResetBehaviourSetting));
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    globvar.Add("\r\n pIoConfigTaskMap: POINTER TO IoConfigTaskMap;\n");
                    globvar.Add("\r\n nIoConfigTaskMapCount: DINT;\n");
                }

                // Retain declarations from the container go in alongside the globals, and this
                // list is written with the 60000 slot attribute.
                LanguageModelHelper.AddGlobalVarListWithRetains(globvar, container.sbRetains.ToString(), _guidLmIoConfigGlobals, GVL_IOCONFIG_GLOBALS, xmlWriter, guidDevice, false, globalInitiSlotAttributeOfMappingsAsString, codeTables);
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4))
            {
                // put at init_slot 60000
                if ((mappingsAsC != null && mappingsAsC.Count > 0) || (gvlArrayNew != null && gvlArrayNew.Count > 0))
                {
                    // Mappings GVL for the string path: slot 40000, followed by the attribute text
                    // that GetMappedVariableDeclarations returned.
                    string initSlotAttribute = "{attribute 'global_init_slot' := '40000'}"
                        + globalInitiSlotAttributeOfMappingsAsString;

                    if (_guidLmIoConfigGlobalsMapping == Guid.Empty)
                    {
                        IPreCompileContext2 applicationContext = (IPreCompileContext2)APEnvironment.LanguageModelMgr.GetPrecompileContext(app.MetaObject.ObjectGuid);
                        if (applicationContext != null)
                        {
                            var sig = applicationContext.FindSignature(GVL_IOCONFIG_GLOBALS_MAPPING);
                            if (sig.Length > 0)
                                _guidLmIoConfigGlobalsMapping = sig[0].ObjectGuid;
                            else
                            {
                                _guidLmIoConfigGlobalsMapping = LanguageModelHelper.CreateDeterministicGuid(MetaObject.ObjectGuid, GVL_IOCONFIG_GLOBALS_MAPPING);
                            }
                        }
                    }

                    List<string> allMappingsList = new List<string>();
                    // moduleList text comes first, then the mapping declarations.
                    allMappingsList.AddRange(gvlArrayNew);
                    allMappingsList.AddRange(mappingsAsC);
                    LanguageModelHelper.AddGlobalVarListWithRetains(allMappingsList, string.Empty, _guidLmIoConfigGlobalsMapping, GVL_IOCONFIG_GLOBALS_MAPPING, xmlWriter, guidDevice, false, initSlotAttribute, codeTables);
                }

                // The globals list gets the 60000 slot prepended to the same returned attribute
                // text.
                globalInitiSlotAttributeOfMappingsAsString = "{attribute 'global_init_slot' := '60000'}" + globalInitiSlotAttributeOfMappingsAsString;

                List<string> globvar = new List<string>();
                globvar.AddRange(container.sbValues.StringList);
                globvar.Add(container.sbMessages.ToString());
                globvar.Add(messagesGvlStrNoStruct);

                globvar.Add("{attribute 'hide'}\r\n bGlobalInitDone : BOOL := FALSE; \n");
                globvar.Add("{attribute 'hide'}\r\n bIoConfigLateInitDone : BOOL := FALSE;\n");

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 10))
                {
                    globvar.Add(string.Format("{{attribute 'hide'}}\r\n bUpdateIoInStop : BOOL := {0};\n", _driverInfo._bUpdateIOsInStop.ToString()));
                    globvar.Add(string.Format("{{attribute 'hide'}}\r\n bResetBehaviour : BYTE := {0};\n", (byte)_driverInfo._StopResetBehaviourSetting));
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    globvar.Add("\r\n pIoConfigTaskMap: POINTER TO IoConfigTaskMap;\n");
                    globvar.Add("\r\n nIoConfigTaskMapCount: DINT;\n");
                }

                LanguageModelHelper.AddGlobalVarListWithRetains(globvar, container.sbRetains.ToString(), _guidLmIoConfigGlobals, GVL_IOCONFIG_GLOBALS, xmlWriter, guidDevice, false, globalInitiSlotAttributeOfMappingsAsString, codeTables);
            }
            else
            {
                // Oldest compilers put moduleList, mappings, values and messages into the single
                // IoConfig_Globals list, without any code tables.
                List<string> gvlArray = new List<string>();
                gvlArray.AddRange(gvlArrayNew);
                gvlArray.AddRange(mappingsAsC);
                gvlArray.AddRange(container.sbValues.StringList);
                gvlArray.Add(container.sbMessages.ToString());
                gvlArray.Add(messagesGvlStrNoStruct);

                gvlArray.Add("{attribute 'hide'}\r\n bGlobalInitDone : BOOL := FALSE; \n");
                gvlArray.Add("{attribute 'hide'}\r\n bIoConfigLateInitDone : BOOL := FALSE;\n");

                LanguageModelHelper.AddGlobalVarListWithRetains(gvlArray, container.sbRetains.ToString(), _guidLmIoConfigGlobals, GVL_IOCONFIG_GLOBALS, xmlWriter, guidDevice, false, globalInitiSlotAttributeOfMappingsAsString, null);
            }

            if (lmBuilder3 == null)
            {
                if (!string.IsNullOrEmpty(definitionCode) || !string.IsNullOrEmpty(logicMessageID) || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
                {
                    PouDefinitions.WriteIoConfigErrorPou(xmlWriter, _guidLmIoConfigErrorPou, definitionCode + logicMessageID);
                }
                else
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_nProjectHandle, _guidLmIoConfigErrorPou);
                }
            }

            // Closes the language-model element opened before the global variable lists were
            // written.
            xmlWriter.WriteEndElement();
		}
	}
#endregion
}
