#pragma warning disable 0618

namespace CodeBase {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Parameter;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VarDeclObject;
    using CodeBase.DeviceBinding;
    using CodeBase.Expressions;
    using CodeBase.Extensions;
    using CodeBase.Guids;
    using CodeBase.Helper;
    using CodeBase.Messages;

    /// <summary>
    /// Provides support for common functions used in the tool.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "TODO: Fix and remove this when possible.")]
    public static class CommonCode {
        /// <summary>
        /// A readonly reg ex that represents the expected library path.
        /// </summary>
        private static readonly Regex _expectedLibraryPath = new Regex(@"(LibDataTypes, )(([0-9.]+))( \(Manufacturer\))", RegexOptions.IgnoreCase);

        /// <summary>
        /// A readonly reg ex that represents the expected base type.
        /// Example: ARR_U_16b 0..126 = [0, 37172, ...]
        /// path: groups["Start"]: 0, groups["End"]: 126
        /// only "0..126" is valid and is matched by this reg ex
        /// </summary>
        private static readonly Regex _expectedBaseType = new Regex(@"(?<Start>[0-9]+)\s*(\.\.)\s*(?<End>[0-9]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// A readonly reg ex that represents the expected byte address.
        /// Example: "%IB32"
        /// </summary>
        private static readonly Regex _expectedByteAddress = new Regex(@"^.*?(?<Offset>\d+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// A readonly reg ex that represents the expected array variable name.
        /// </summary>
        private static readonly Regex _expectedArrayVariableName = new Regex(@"(?<Variable>[\w.]+)\[([\w,]*)\]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Variable to identify if the import of the FB to execute all VFinit was made throug the build process.
        /// </summary>
        private static bool isSystemImportFBInit = false;

        /// <summary>
        /// Gets the project profile key.
        /// </summary>
        public const string ProjectProfileKeyName = "Project Profile";

        /// <summary>
        /// Gets the project machine profile name.
        /// </summary>
        public const string ProjectMachineProfileName = "MachineProfile";

        /// <summary>
        /// Gets the configuration task name.
        /// </summary>
        public const string ConfigurationTaskName = "Configuration";

        /// <summary>
        /// Gets the modbus task prefix.
        /// </summary>
        public const string ModbusTaskPrefix = "ATModbus";

        /// <summary>
        /// Gets the main task name.
        /// </summary>
        public const string MainTask = "MainTask";

        /// <summary>
        /// Gets the visualization task name.
        /// </summary>
        public const string VisualizationTaskName = "VISU_TASK";

        /// <summary>
        /// Gets the alarm task name.
        /// </summary>
        public const string AlarmManagerTaskName = "AlarmManagerTask";

        /// <summary>
        /// Gets the trend task name.
        /// </summary>
        public const string TrendRecordingTaskName = "TrendRecordingTask";

        /// <summary>
        /// Gets the PID task prefix.
        /// </summary>
        public const string PidTaskPrefix = "ATPid11efa6fa_";

        /// <summary>
        /// Gets the "Validity" element access name. This is a member of the LibDataTypes PLCopenDI_ST_Half structure.
        /// </summary>
        private const string QualityElement = "VALIDITY";

        /// <summary>
        /// One element of "DBP" structure.
        /// </summary>
        private const string DbpElement = "ON";

        /// <summary>
        /// Gets a value indicating whether the import of the FB to execute all VFinit is running through the build process.
        /// </summary>
        public static bool IsSystemImportFBInit {
            get {
                return isSystemImportFBInit;
            }
        }

        /// <summary>
        /// Determines if a variable declared in the Global Variable List (GVL) of a library data type (which is of the specified data type).
        /// </summary>
        /// <param name="signatureName">The name of the signature to search for.</param>
        /// <param name="variableName">The name of the variable inside the signature to search for.</param>
        /// <param name="elementName">The name of the element inside the signatures' structure to search for.</param>
        /// <param name="variableType">The name of an element if exist, or return "string.Empty" if it does not.</param>
        /// <returns>True, if the variable is declared in an array or a gvl, false otherwise.</returns>
        public static bool IsLibDataTypeVariable(string signatureName, string variableName, string elementName, out string variableType) {
            var project = AP.Engine.Projects.PrimaryProject;

            if (null != project) {
                var projectHandle = project.Handle;
                var activeApp = project.ActiveApplication;

                IPreCompileContext precompileContext = AP.LanguageModelMgr.GetPrecompileContext(activeApp);
                string applicationName = GetApplicationName(projectHandle, activeApp);

                foreach (ISignature signature in precompileContext.AllSignatures) {
                    bool isStructure = signature.Name.Equals(signatureName, StringComparison.OrdinalIgnoreCase);
                    // The application signature matches only when the caller passed the
                    // application's own name as the signature name.
                    bool isApplication = signatureName.Equals(applicationName, StringComparison.OrdinalIgnoreCase) && signature.POUType == Operator.Application;
                    // Every GVL is searched regardless of the signature name, so a same-named
                    // variable in any GVL can answer first.
                    bool isGvl = signature.POUType == Operator.GlobalVariableList;

                    if ((isStructure || isApplication || isGvl)) {
                        foreach (IVariable variable in signature.All) {
                            if (variable.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase)) {
                                string type = string.Empty;

                                if (variable.Type is IArrayType arrayType) {
                                    var borders = new List<int>();
                                    foreach (IArrayDimension dimension in arrayType.Dimensions) {
                                        // Literal lower borders are parsed from their text, and named
                                        // borders such as constants are evaluated in the signature's scope.
                                        int arrayValue = ParseArrayBorder(dimension.LowerBorder, signature, activeApp);
                                        borders.Add(arrayValue);
                                    }

                                    // The probe path addresses the first element of every
                                    // dimension. For example, an array over [1..4, 0..2] with
                                    // element "VALIDITY" becomes "name[1, 0].VALIDITY".
                                    string[] withNames = borders.Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
                                    type = string.Format(CultureInfo.InvariantCulture, "{0}[{1}].{2}", variableName, string.Join(", ", withNames), elementName);
                                }
                                else {
                                    type = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", variableName, elementName);
                                }

                                var element = precompileContext.GetIdentifierInfo(signature.ObjectGuid, type).FirstOrDefault();

                                // The first variable whose element resolves ends the whole search.
                                // variableType is then the name of the signature that declares the
                                // element, not the element's own type.
                                if (null != element.Signature) {
                                    variableType = element.Signature.Name;
                                    // True only when that declaring signature comes from a library
                                    // whose path matches _expectedLibraryPath.
                                    return IsLibDataTypeDeclaration(element);
                                }
                            }
                        }
                    }
                }
            }

            // Reached when there is no primary project or no variable or element resolves. The out
            // value is then empty so callers never read an unassigned type.
            variableType = string.Empty;
            return false;
        }

        /// <summary>
        /// Determines if a variable declared in the Global Variable List (GVL) of a library data type is of type PLCopenDI_ST_Half.
        /// </summary>
        /// <param name="variableAccessName">The access name of a variable.</param>
        /// <returns>True, if the variable is declared in the library data type GVL, false otherwise.</returns>
        public static bool IsLibDataTypeQualityVariable(string variableAccessName) {
            // True when the addressed variable's VALIDITY element is declared by a library type
            // named exactly "QUALITY".
            return IsLibDataTypeVariable(variableAccessName, "QUALITY", QualityElement);
        }

        /// <summary>
        /// Determines if a variable is declared in the Global Variable List (GVL) of a library data type (which is of the PLCopenDI_BT_Bit data type).
        /// </summary>
        /// <param name="variableAccessName">The access name of a variable.</param>
        /// <returns>True, if the variable is declared in the library data type GVL, false otherwise.</returns>
        public static bool IsLibDataTypeDbpVariable(string variableAccessName) {
            // True when the addressed variable's ON element is declared by a library type named
            // exactly "DBP".
            return IsLibDataTypeVariable(variableAccessName, "DBP", DbpElement);
        }

        /// <summary>
        /// Gets the array size from a Iec61131 string.
        /// </summary>
        /// <param name="baseType">the Iec61131 string.</param>
        /// <returns>the array size.</returns>
        public static int GetArraySize(string baseType) {
            Match match = _expectedBaseType.Match(baseType);

            if (match.Length > 0) {
                // Only the first "a..b" range in the text is used. "ARRAY [0..126] OF WORD" gives
                // 126 - 0 + 1 = 127 elements.
                int start = int.Parse(match.Groups["Start"].ToString(), CultureInfo.InvariantCulture);
                int end = int.Parse(match.Groups["End"].ToString(), CultureInfo.InvariantCulture);

                return end - start + 1;
            }

            // Zero means no range was found in the text.
            return 0;
        }

        /// <summary>
        /// Gets the byte offset of a Iec61133 adress string.
        /// Example: "%IB32", returns "32"
        /// </summary>
        /// <param name="byteAddress">the Iec61131 adress string.</param>
        /// <returns>the byte offset.</returns>
        public static int GetByteOffset(string byteAddress) {
            Match match = _expectedByteAddress.Match(byteAddress);

            if (match.Length > 0) {
                // The lazy prefix makes this the first run of digits in the text. "%IB32" gives
                // 32, and "%QX0.1" gives 0 because the bit part after the dot is never reached.
                return int.Parse(match.Groups["Offset"].Value, CultureInfo.InvariantCulture);
            }

            // Text with no digits also yields 0, which is the same as a real offset of 0.
            return 0;
        }

        /// <summary>
        /// Gets the variable name without indexes.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>the variable name without indexes</returns>
        public static string GetVariableNameWithoutIndexes(string variable) {
            // "GVL.arr[1,2]" yields "GVL.arr". Only indexes made of letters, digits, underscores
            // and commas match; any other text is returned unchanged.
            Match match = _expectedArrayVariableName.Match(variable);
            if (match.Length > 0) {
                return match.Groups["Variable"].ToString();
            }

            return variable;
        }

        /// <summary>
        /// Parses the timer interval setting.
        /// </summary>
        /// <param name="intervalText">The string value to be parsed.</param>
        /// <returns>The interval value was parsed.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static double ParseInterval(string intervalText) {
            // Parse IEC time format
            string[] values = intervalText.Split('#');
            // Only the "T" prefix is compared case-insensitively. Text without a "T#" prefix, or
            // with a unit other than h, m, s or ms, ends at the final return of 0.
            if (values[0].ToUpper(CultureInfo.InvariantCulture).Equals("T")) {
                // The number is the text before the first lowercase letter, parsed with the
                // invariant culture so '.' is the decimal point. For example, "1.5s" gives 1.5.
                double value = System.Convert.ToDouble(Regex.Split(values[1], "[a-z]")[0], CultureInfo.InvariantCulture);
                // Splitting on the numeric run leaves the unit as the last piece, so "1.5s" gives
                // "s" and "100ms" gives "ms".
                string[] units = Regex.Split(values[1], "[0-9.]+");
                // Results are in microseconds: T#1.5s gives 1500000, T#100ms gives 100000 and
                // T#1.5h gives 5400000000.
                switch (units[units.Length - 1]) {
                    case "h":
                        return value * 3600 * 1000000;
                    case "m":
                        return value * 60 * 1000000;
                    case "s":
                        return value * 1000000;
                    case "ms":
                        return value * 1000;
                }
            }

            return 0;
        }

        /// <summary>
        /// Closes all open views.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void CloseAllViews() {
            var frame = AP.Engine.Frame as IFrame11;
            var viewsToClose = new List<IView>();
            foreach (IView view in frame.GetViews()) {
                var type = view.GetType();
                // Views are matched by the runtime type's short name, compared ordinally. Every
                // type not listed here is closed.
                if (!type.Name.Equals("PropertyView") && !type.Name.Equals("DiagramEditor") && !type.Name.Equals("MessageView") &&
                !type.Name.Equals("LibraryBrowserWrapper") && !type.Name.Equals("NavigatorControl") && !type.Name.Equals("DiagramEditorWrapper")
                && !type.Name.Equals("StartPageView") && !type.Name.Equals("ToolBoxView")) {
                    viewsToClose.Add(view);
                }
                else if (type.Name.Equals("DiagramEditorWrapper")) {
                    var viewInfo = frame.GetViewInfo(view);
                    frame.OpenView(viewInfo.FactoryGuid, viewInfo.InstanceData);
                }
            }

            // Closing happens after enumeration, so the frame's view list is not changed while it
            // is being walked.
            foreach (IView viewToClose in viewsToClose) {
                frame.CloseView(viewToClose);
            }
        }

        /// <summary>
        /// Gets the application name or string.empty if it is not possible to return an application name.
        /// </summary>
        /// <param name="projectHandle">the project.</param>
        /// <param name="applicationGuid">the application Guid.</param>
        /// <returns>the name.</returns>
        public static string GetApplicationName(int projectHandle, Guid applicationGuid) {
            var stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
            if (null != stub) {
                return stub.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the target device of any object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object Guid.</param>
        /// <returns>
        /// The target device.
        /// null, is the device was not found.
        /// </returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom()")]
        public static IObject GetTargetObject(int projectHandle, Guid objectGuid) {
            IMetaObjectStub stub = null;
            // The walk climbs parent links until the root, whose parent Guid is empty. The last
            // stub read is therefore the topmost object.
            while (objectGuid != Guid.Empty) {
                stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                objectGuid = stub.ParentObjectGuid;
            }

            // The stub stays null only when the starting Guid was already empty.
            if (null != stub) {
                return stub.ToMetaObject(false).Object;
            }

            return null;
        }

        /// <summary>
        /// Gets the interval and unit.
        /// </summary>
        /// <param name="originalValue">The original value.</param>
        /// <param name="interval">The interval value.</param>
        /// <param name="unit">The interval unit.</param>
        public static void GetIntervalAndUnit(string originalValue, out string interval, out string unit) {
            // The input is a number in microseconds using the invariant culture; non-numeric text
            // makes float.Parse throw.
            float convertedValue = float.Parse(originalValue, CultureInfo.InvariantCulture);
            // The comparison is strict, so exactly 1000 stays "1000" µs. 20000 becomes "20" ms,
            // while 1500 stays "1500" µs because it is not a whole number of milliseconds.
            if ((convertedValue > 1000) && ((convertedValue % 1000) == 0)) {
                interval = (convertedValue / 1000).ToString(CultureInfo.InvariantCulture);
                unit = "ms";
            }
            else {
                interval = originalValue;
                unit = "µs";
            }
        }

        /// <summary>
        /// Replaces the values of all parameters from the oldParameterSet by the one on newParameterSet.
        /// </summary>
        /// <param name="oldParameterSet">The old parameter set.</param>
        /// <param name="newParameterSet">The new parameter set.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet) {
            List<long> parameterIDs = new List<long>();

            // IDs are collected first and values are written in a second pass, so the old set is
            // not changed while it is being enumerated.
            foreach (IParameter parameter in oldParameterSet) {
                long parameterId = parameter.Id;
                // A parameter is copied only if both sets contain its ID and it is writable (Write
                // or ReadWrite) under either access-right query.
                if (newParameterSet.Contains(parameterId)) {
                    if ((parameter.GetAccessRight(true).Equals(AccessRight.Write)
                            || parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite))
                        || (parameter.GetAccessRight(false).Equals(AccessRight.Write)
                            || parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite))) {
                        parameterIDs.Add(parameterId);
                    }
                }
            }

            foreach (long parameterId in parameterIDs) {
                oldParameterSet.GetParameter(parameterId).Value = newParameterSet.GetParameter(parameterId).Value;
            }
        }

        /// <summary>
        /// Replaces the values of all parameters from the oldParameterSet by the one on newParameterSet.
        /// </summary>
        /// <param name="oldParameterSet">The old parameter set.</param>
        /// <param name="newParameterSet">The new parameter set.</param>
        /// <param name="parametersToIgnore">An array of parameters id to skip.</param>
        public static void ReplaceValuesOfAllParameters(IParameterSet oldParameterSet, IParameterSet newParameterSet, long[] parametersToIgnore) {
            List<long> parameterIDs = new List<long>();

            // IDs are collected first and written in a second pass, so the old set is not changed
            // while it is being enumerated.
            foreach (IParameter parameter in oldParameterSet) {
                long parameterId = parameter.Id;
                if (newParameterSet.Contains(parameterId)) {
                    if ((parameter.GetAccessRight(true).Equals(AccessRight.Write)
                            || parameter.GetAccessRight(true).Equals(AccessRight.ReadWrite))
                        || (parameter.GetAccessRight(false).Equals(AccessRight.Write)
                            || parameter.GetAccessRight(false).Equals(AccessRight.ReadWrite))) {
                        parameterIDs.Add(parameterId);
                    }
                }
            }

            foreach (long parameterId in parameterIDs) {
                // parametersToIgnore must not be null, because LINQ Contains throws on a null
                // source.
                if (!parametersToIgnore.Contains(parameterId)) {
                    IParameter parameterFromOldSet = oldParameterSet.GetParameter(parameterId);
                    IParameter parameterFromNewSet = newParameterSet.GetParameter(parameterId);

                    // Only leaf parameters are copied. If either side has sub-elements, the value
                    // is left as it is.
                    if (!parameterFromOldSet.HasSubElements && !parameterFromNewSet.HasSubElements) {
                        parameterFromOldSet.Value = parameterFromNewSet.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets simple variable size.
        /// </summary>
        /// <param name="variableArray">The variable to the this expect are the ones from path.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Return the total of array elements.</returns>
        [Obsolete("Old API. Use Evsatro.CodeBase.CommonCode.GetSimpleVarSize().")]
        public static int GetSimpleVarSize(IVariable variableArray, ISignature signature, IScope scope, int projectHandle) {
            var aux = variableArray as IVariable3;

            var reference = new ExpressionResumeFactory(projectHandle);
            // The path is "SignatureOrgName.VariableOrgName". The variable must implement
            // IVariable3, or aux is null.
            var expression = reference.GetExpression(string.Join(".", signature.OrgName, aux.OrgName));

            // A resolved expression wins. Otherwise the compiled type's base size is used, falling
            // back to the original type when the variable has not been compiled.
            if (expression == null && aux.CompiledType != null) {
                return aux.CompiledType.BaseType.Size(scope);
            }
            else if (expression == null && aux.CompiledType == null) {
                return aux.OriginalType.BaseType.Size(scope);
            }

            return expression.Size;
        }

        /// <summary>
        /// Gets simple variable size.
        /// </summary>
        /// <param name="applicationStub">The application stub which the device is in.</param>
        /// <param name="variableArray">The variable to the this expect are the ones from path.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="scope">The scope.</param>
        /// <returns>Return the total of array elements.</returns>
        public static int GetSimpleVarSize(IMetaObjectStub applicationStub, IVariable variableArray, ISignature signature, IScope scope) {
            var aux = variableArray as IVariable3;

            var reference = new ExpressionResumeFactory(applicationStub);
            // The path is "SignatureOrgName.VariableOrgName". The variable must implement
            // IVariable3, or aux is null.
            var expression = reference.GetExpression(string.Join(".", signature.OrgName, aux.OrgName));

            // A resolved expression wins. Otherwise the compiled type's base size is used, falling
            // back to the original type when the variable has not been compiled.
            if (expression == null && aux.CompiledType != null) {
                return aux.CompiledType.BaseType.Size(scope);
            }
            else if (expression == null && aux.CompiledType == null) {
                return aux.OriginalType.BaseType.Size(scope);
            }

            return expression.Size;
        }

        /// <summary>
        /// Gets simple var size.
        /// </summary>
        /// <param name="variableArray">The variable to the this expect are the ones from path.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Return the total of array elements.</returns>
        [Obsolete("Old API. Use Evsatro.CodeBase.CommonCode.GetArrayVarSize().")]
        public static int GetArrayVarSize(IVariable3 variableArray, ISignature signature, IScope scope, int projectHandle) {
            var variable = variableArray;
            int upperBorder = 0;

            var reference = new ExpressionResumeFactory(projectHandle);
            var expression = reference.GetExpression(string.Join(".", signature.OrgName, variable.OrgName));

            if (expression == null) {
                // The variable's declared type must be an IArrayType here, or the cast yields
                // null.
                var dimensions = (variable.Type as IArrayType).Dimensions;
                int elementCount = 1;
                for (int i = 0; i < dimensions.Length; i++) {
                    upperBorder = Convert.ToInt32(dimensions[i].UpperBorder.Literal(scope).SignedLong);
                    int lowerBorder = Convert.ToInt32(dimensions[i].LowerBorder.Literal(scope).SignedLong);
                    // Same fallback as the overload that takes an application stub: element size
                    // times the element count of all dimensions.
                    elementCount *= upperBorder - lowerBorder + 1;
                }

                if (dimensions.Length > 0) {
                    return variable.CompiledType.BaseType.Size(scope) * elementCount;
                }

                // Reached only when the array type declares no dimensions.
                return 0;
            }

            return expression.Size;
        }

        /// <summary>
        /// Gets simple var size.
        /// </summary>
        /// <param name="applicationStub">The application stub which the device is in.</param>
        /// <param name="variableArray">The variable to the this expect are the ones from path.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="scope">The scope.</param>
        /// <returns>Return the total of array elements.</returns>
        public static int GetArrayVarSize(IMetaObjectStub applicationStub, IVariable3 variableArray, ISignature signature, IScope scope) {
            var variable = variableArray;
            int upperBorder = 0;

            var reference = new ExpressionResumeFactory(applicationStub);
            var expression = reference.GetExpression(string.Join(".", signature.OrgName, variable.OrgName));

            if (expression == null) {
                // The variable's declared type must be an IArrayType here, or the cast yields
                // null.
                var dimensions = (variable.Type as IArrayType).Dimensions;
                int elementCount = 1;
                for (int i = 0; i < dimensions.Length; i++) {
                    upperBorder = Convert.ToInt32(dimensions[i].UpperBorder.Literal(scope).SignedLong);
                    int lowerBorder = Convert.ToInt32(dimensions[i].LowerBorder.Literal(scope).SignedLong);
                    // If no resolved expression exists, the size is the element size times the
                    // element count of all dimensions. For example, a base size of 2 over 0..9
                    // gives 2 * 10 = 20.
                    elementCount *= upperBorder - lowerBorder + 1;
                }

                if (dimensions.Length > 0) {
                    return variable.CompiledType.BaseType.Size(scope) * elementCount;
                }

                // Reached only when the array type declares no dimensions.
                return 0;
            }

            return expression.Size;
        }

        /// <summary>
        /// Imports and prepares the FB that calls all VF inits instances.
        /// </summary>
        /// <param name="project">The current project.</param>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public static void ImportAndPrepareVFInitFB(IProject project) {
            // The flag is raised for the duration of the import so that IsSystemImportFBInit
            // reports the import as build-driven while the objects below are created.
            isSystemImportFBInit = true;

            // Import a new FB that calls the init FB of all instances of the VF.

            string gvlName = "GvlVFInit";
            PlcOpenXmlService.ImportFBExecuteAllVFinit(project.Handle, project.ActiveApplication, Strings.FB_Execute_All_VFinit);
            IGVLObject gvl = GvlHelper.CreateGvl(project.Handle, project.ActiveApplication, gvlName);
            (gvl.Interface as ITextVarDeclObject).TextDocument.Text = Strings.GVLVFInitText;

            // The build property is set to LinkAlways, so the GVL is linked into the application
            // even if nothing references it.
            IBuildProperty3 buildFlag = ComponentManager.Singleton.CreateInstance<IBuildProperty3>(ObjectGuids.BuildPropertyGuid);
            buildFlag.LinkAlways = true;
            // The object is fetched for modification and then stored back with SetObject. Adding
            // the property to gvl.MetaObject directly would not be written back.
            IMetaObject foo = SystemInstances.ObjectMgr.GetObjectToModify(gvl.MetaObject);
            foo.AddProperty(buildFlag);
            SystemInstances.ObjectMgr.SetObject(foo, true, null);

            isSystemImportFBInit = false;
        }

        /// <summary>
        /// Verify if exists any conflict in the settings made in IOMapping of devices when 
        /// the executable supports only one output variable on it.
        /// This method is called when the Compile option is executed.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="assembly">Assembly with the devices loaded</param>
        [Obsolete("Old API. Use Evsatro.CodeBase.CommonCode.VerifyIoMappingOutputConflictsFrom().")]
        public static void VerifyIoMappingOutputConflicts(int projectHandle, Assembly assembly) {
            DeviceAdapter deviceAdapter = new DeviceAdapter(DeviceBindingScan.GetTypesFromAssembly(assembly).ToArray());

            var executableTypesToVerify = from item1
                                          in deviceAdapter.LoadDevices(projectHandle, false, true).Select(binding => new { binding, device = binding.MetaObject.Object as IDeviceObject })
                                          select new { item1.binding, item1.device, deviceBindType = item1.binding.GetType() }
                                            into item2
                                          select new { item2, ioMappingBind = deviceAdapter.GetIOMappingBindAttribute(item2.deviceBindType) }
                                            into item3
                                          where item3.item2.device != null && item3.ioMappingBind != null
                                          select new
                                          {
                                              connector = deviceAdapter.GetDeviceConnector(item3.item2.binding),
                                              item3.item2.device,
                                              ioMappingBind = item3.ioMappingBind,
                                          };

            foreach (var item in executableTypesToVerify) {
                IConnector connector = item.connector;
                IDeviceObject device = item.device;
                IOMappingBindAttribute ioMappingBindAttribute = item.ioMappingBind;

                foreach (IParameter12 parameter in connector.HostParameterSet) {
                    // The ID window is inclusive on both ends. FirstId 1000 with SearchRange 50
                    // checks IDs 1000 through 1050, which is 51 IDs, and only output channels.
                    if (parameter.Id >= ioMappingBindAttribute.FirstId && parameter.Id <= ioMappingBindAttribute.FirstId + ioMappingBindAttribute.SearchRange && parameter.ChannelType == ChannelType.Output) {
                        // Parameters that are not IDataElement2 arrive as null and are skipped by
                        // the null check in VerifySubelementsConflicts.
                        VerifySubelementsConflicts(projectHandle, device, parameter as IDataElement2);
                    }
                }
            }
        }

        /// <summary>
        /// Verify if exists any conflict in the settings made in IOMapping of devices when
        /// the executable supports only one output variable on it.
        /// This method is called when the Compile option is executed.
        /// The devices are loaded from the correct referenced library project
        /// </summary>
        /// <param name="referenceStub">The referenced stub.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="assembly">Assembly with the devices loaded</param>
        public static void VerifyIoMappingOutputConflictsFrom(IMetaObjectStub referenceStub, int projectHandle, Assembly assembly) {
            DeviceAdapter deviceAdapter = new DeviceAdapter(DeviceBindingScan.GetTypesFromAssembly(assembly).ToArray());

            var executableTypesToVerify = from item1
                                          in deviceAdapter.LoadDevicesFrom(referenceStub, false, true).Select(binding => new { binding, device = binding.MetaObject.Object as IDeviceObject })
                                          select new { item1.binding, item1.device, deviceBindType = item1.binding.GetType() }
                                            into item2
                                          select new { item2, ioMappingBind = deviceAdapter.GetIOMappingBindAttribute(item2.deviceBindType) }
                                            into item3
                                          where item3.item2.device != null && item3.ioMappingBind != null
                                          select new
                                          {
                                              connector = deviceAdapter.GetDeviceConnector(item3.item2.binding),
                                              item3.item2.device,
                                              ioMappingBind = item3.ioMappingBind,
                                          };

            foreach (var item in executableTypesToVerify) {
                IConnector connector = item.connector;
                IDeviceObject device = item.device;
                IOMappingBindAttribute ioMappingBindAttribute = item.ioMappingBind;

                foreach (IParameter12 parameter in connector.HostParameterSet) {
                    // Inclusive window: FirstId 1000 with SearchRange 50 covers IDs 1000 to 1050,
                    // output channels only.
                    if (parameter.Id >= ioMappingBindAttribute.FirstId && parameter.Id <= ioMappingBindAttribute.FirstId + ioMappingBindAttribute.SearchRange && parameter.ChannelType == ChannelType.Output) {
                        VerifySubelementsConflicts(projectHandle, device, parameter as IDataElement2);
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the numeral value based on a variable that represents an array index.
        /// </summary>
        /// <param name="arrayBorder">The array border variable.</param>
        /// <param name="signature">The signature containing the variable.</param>
        /// <param name="activeApplication">The active application guid.</param>
        /// <returns>The numeral value based on the variable.</returns>
        public static int GetLiteralValueFromArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication) {
            IPrecompileScope scope = SystemInstances.LanguageModelMgr.GetPrecompileContext(activeApplication).CreatePrecompileScope(signature.ObjectGuid);
            // The border is evaluated as a constant in the scope of the signature's object. It
            // must implement IExpression2, and values outside the int range make Convert.ToInt32
            // throw.
            var literalValue = Convert.ToInt32((arrayBorder as IExpression2).Literal(scope).SignedLong);

            return literalValue;
        }

        /// <summary>
        /// Gets the int value of array border for <see cref="IDataElement2"/> with any link address.
        /// </summary>
        /// <param name="arrayBorder">The array border variable value.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="activeApplication">The active application guid.</param>
        /// <returns>The int value of the  <see cref="IDataElement2"/> for any link address.</returns>
        public static int ParseArrayBorder(IExpression arrayBorder, ISignature signature, Guid activeApplication) {
            int arrayBorderValue = 0;

            // Literal borders are parsed from their text. Named borders, such as constants, are
            // evaluated through the precompile scope.
            if (arrayBorder.IsLiteral) {
                arrayBorderValue = int.Parse(arrayBorder.ToString(), CultureInfo.InvariantCulture);
            }
            else {
                arrayBorderValue = CommonCode.GetLiteralValueFromArrayBorder(arrayBorder, signature, activeApplication);
            }

            return arrayBorderValue;
        }

        /// <summary>
        /// Gets the <see cref="UserManagementUI"/> assembly.
        /// </summary>
        /// <param name="searchAssemblyName">Specifies the <see cref="UserManagementUI"/> to search for.</param>
        /// <returns>The assembly of <see cref="UserManagementUI"/>, null otherwise.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:ElementParametersMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        public static Assembly GetUserManagementUIAssembly(string searchAssemblyName) {
            foreach (Assembly domainAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
                // Dynamic assemblies are skipped because their Location throws. Only the file name
                // is compared, case-insensitively, and the first match is returned.
                if (!domainAssembly.IsDynamic && Path.GetFileName(domainAssembly.Location).Equals(searchAssemblyName, StringComparison.OrdinalIgnoreCase)) {
                    return domainAssembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Disable the X (close) button.
        /// </summary>
        /// <param name="form">The parent form where the off button is.</param>
        public static void DisableCloseButton(Form form) {
            const uint closeMenuItemId = 61536U;
            const uint disabledState = 1U;

            // With revert false, GetSystemMenu returns the window's own menu copy, so the change
            // affects only this form. Reading form.Handle creates the window handle if it does not
            // exist yet.
            IntPtr systemMenu = GetFormMenuByHandle(form.Handle, false);
            SetMenuItemState(systemMenu, closeMenuItemId, disabledState);
        }

        /// <summary>
        /// Enable the X (close) button.
        /// </summary>
        /// <param name="form">The parent form where the off button is.</param>
        public static void EnableCloseButton(Form form) {
            const uint closeMenuItemId = 61536U;
            const uint enabledState = 0U;

            // With revert false, the same menu copy that DisableCloseButton changed is modified
            // back.
            IntPtr systemMenu = GetFormMenuByHandle(form.Handle, false);
            SetMenuItemState(systemMenu, closeMenuItemId, enabledState);
        }

        /// <summary>
        /// Gets the system menu of a window.
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        /// <param name="revert">Whether the menu is reset to its default state.</param>
        /// <returns>The handle of the system menu.</returns>
        [DllImport("user32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetFormMenuByHandle(IntPtr windowHandle, bool revert);

        /// <summary>
        /// Enables or disables a menu item.
        /// </summary>
        /// <param name="menuHandle">The menu handle.</param>
        /// <param name="itemId">The menu item id.</param>
        /// <param name="itemState">The new menu item state.</param>
        /// <returns>The previous state of the menu item.</returns>
        [DllImport("user32", EntryPoint = "EnableMenuItem")]
        private static extern bool SetMenuItemState(IntPtr menuHandle, uint itemId, uint itemState);

        /// <summary>
        /// Determines if a variable declared in the Global Variable List (GVL) of a library data type (which is of the specified data type).
        /// </summary>
        /// <param name="variableAccessName">The access name of a variable.</param>
        /// <param name="typeName">The data type name of the variable</param>
        /// <param name="elementName">GVL element of the type.</param>
        /// <returns>True, if the variable is declared in an array or a gvl, false otherwise.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static bool IsLibDataTypeVariable(string variableAccessName, string typeName, string elementName) {
            if (variableAccessName != null) {
                // "App.MyGvl.qVal[3]" gives signature "MyGvl" and variable "qVal". Segments before
                // the last two are ignored.
                var elements = variableAccessName.Split('.');
                // Fewer than two dot-separated segments cannot name a signature and a variable, so
                // the result is false.
                if (elements.Length >= 2) {
                    var variableName = GetVariableNameWithoutIndexes(elements[elements.Length - 1]);
                    var signatureName = elements[elements.Length - 2];

                    string type = string.Empty;
                    // The declaring type must equal typeName exactly (ordinal, case-sensitive),
                    // for example "QUALITY" or "DBP".
                    return IsLibDataTypeVariable(signatureName, variableName, elementName, out type) && typeName.Equals(type);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the signature path points to a library element.
        /// </summary>
        /// <param name="identifierInfo">The identifier info to the element.</param>
        /// <returns>True if expected, false otherwise.</returns>
        private static bool IsLibDataTypeDeclaration(IIdentifierInfo identifierInfo) {
            string searchPath = identifierInfo.Signature.LibraryPath;
            // The pattern is unanchored, so the library name and "(Manufacturer)" can sit anywhere
            // in the path, matched case-insensitively.
            return _expectedLibraryPath.IsMatch(searchPath);
        }

        /// <summary>
        /// Verifies the gui IO mapping conflicts and set error messages to compilation log.
        /// If the IO mapping of first level element has base type and the element has an IO mapping, an error
        /// message is showed.
        /// Like this: 
        /// QUALITY AT %QX0.1
        /// QUALITY.VALIDITY AT %QX0.8 ---> Conflict
        /// If the IO mapping of first level element has no base type and the element has an IO mapping, no
        /// error message is showed.
        /// Like this:     
        /// iEncoderValue AT %IB16. This is a structure variable.
        ///      iRawValue At %IB16: No conflict.
        ///      fCountsPerRev At %IB20: No conflict
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="deviceObject">The executable device object.</param>
        /// <param name="dataElement">The data element including sub elements and error messages.</param>
        private static void VerifySubelementsConflicts(int projectHandle, IDeviceObject deviceObject, IDataElement2 dataElement) {
            if (dataElement != null) {
                // Elements without a base type, such as structures, may map both themselves and
                // their members, so the check only recurses into their children.
                if (!dataElement.HasBaseType || string.IsNullOrEmpty(dataElement.BaseType)) {
                    foreach (IDataElement2 subElement in dataElement.SubElements) {
                        VerifySubelementsConflicts(projectHandle, deviceObject, subElement);
                    }
                }
                else {
                    // A typed element that has its own mapping conflicts with any typed
                    // sub-element that is also mapped.
                    if (dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings.Count > 0) {
                        foreach (IDataElement2 subElement in dataElement.SubElements) {
                            if (subElement.IoMapping != null && subElement.IoMapping.VariableMappings.Count > 0 && subElement.HasBaseType &&
                                !string.IsNullOrEmpty(subElement.BaseType)) {
                                string message = string.Format(CultureInfo.InvariantCulture, Strings.CommonCode_VerifyIoMappingOutputConflicts, dataElement.IoMapping.IecAddress, dataElement.IoMapping.VariableMappings[0].Variable, subElement.IoMapping.VariableMappings[0].Variable);
                                // Added with error severity, so a conflict shows up as a build
                                // error in the compilation log for this device.
                                CompilationMessageStore.AddMessage(new Messages.Message(projectHandle, deviceObject.MetaObject.ObjectGuid, message, Severity.Error, false, dataElement.LanguageModelPositionId, 0, 0));
                                // At most one error is reported per element. The message cites
                                // only the first variable mapping on each side.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
#pragma warning restore 0618
