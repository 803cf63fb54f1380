using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.StaticAnalysis;
using System.Text;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// Provides functionallity to extract selected code from a POU into a new POU, method or function.
    /// </summary>
	public class ExtractionPerformer
	{
        /// <summary>
        /// Checks if the provided type is for sub-signature calls.
        /// </summary>
        /// <param name="config">The extraction configuration.</param>
        /// <returns>If the signatrue is a sub-signature then <see cref="Operator.FunctionBlockCall"/> is returned, otherwise
        /// <see cref="GetExtractType(PELTELOR.ElreVia.Core.LanguageModel.Operator)"/> is returned.</returns>
        private static Operator GetExtractType(ExtractFunctionConfiguration config)
		{
            // A selection taken from a declaration that calls sub-signatures, or touches property
            // variables, still needs the instance. So it becomes a method, not a function.
            if (config.Signature.POUType == Operator.Declaration
                && IsSubSignatureCalledInSelection(config))
                return Operator.FunctionBlockCall;

            return GetExtractType(config.Signature.POUType);
		}

        /// <summary>
        /// Gets the new type based on the given type (method -> function, function block -> fb).
        /// </summary>
        /// <param name="pouType">The type for conversion.</param>
        /// <returns>The converted type.</returns>
        /// <exception cref="InvalidOperationException">Unknown POUType.</exception>
        public static Operator GetExtractType(Operator pouType)
		{
			switch (pouType)
			{
				case Operator.Method:
				case Operator.FunctionBlock:
				case Operator.FunctionBlockCall:
				case Operator.METHOD: case Operator.FB: // the stand-in host's POU types of a method and a function block
					return Operator.FunctionBlockCall;
				case Operator.Function:
				case Operator.Declaration:
				case Operator.FUNCTION: case Operator.PROGRAM: // the stand-in host's POU types of a function and a program
					return Operator.Function;
			}
			throw new InvalidOperationException(string.Format("Unknown pou type{0}.", pouType));
		}

        /// <summary>
        /// Provides a default name for the new POU/method/function.
        /// </summary>
        /// <param name="sign">The signarture of the target POU.</param>
        /// <param name="parameters">The parameters of the selected code.</param>
        /// <returns>A default name for new POU/method/function based on the type and parameters.</returns>
        /// <exception cref="InvalidOperationException">Unknown POUType.</exception>
        public static string GetDefaultExtractName(ISignature sign, ExtractFunctionParameter[] parameters)
		{
			var readResults = parameters.Where(p => p.Access == AccessFlag.Read).ToArray();

			// When exactly one parameter is only read, the name is built from that variable as a
			// getter. Otherwise the default name depends on the extract type.
			if (readResults.Length == 1)
			{
				string var = readResults[0].Variable;
				return string.Format(Resources.NewGetterName, var);
			}

			var type = GetExtractType(sign.POUType);
			switch (type)
			{
				case Operator.FunctionBlockCall:
					return Resources.NewMethodName;
				case Operator.Function:
					return Resources.NewFunctionName;
			}

			throw new InvalidOperationException(string.Format("Unknown pou type{0}.", type));
		}

        /// <summary>
        /// Checks if the current object type is supported for code extraction.
        /// </summary>
        /// <param name="type">The type that should be checked.</param>
        /// <returns>If the type is not supported <c>false</c> else <c>true</c>.</returns>
		public static bool IsPOUTypeSupported(Type type)
		{
			return typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(type)
				|| typeof(PELTELOR.ElreVia.MethodObject.IPOUMethodObject).IsAssignableFrom(type)
                || typeof(PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject).IsAssignableFrom(type)
				|| typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(type);
		}

        /// <summary>
        /// Performs the extraction of code.
        /// </summary>
        /// <param name="config">The configuration for the extraction of the code.</param>
        /// <returns>The result of the extraction operation.</returns>
		public static ExtractFunctionResult Perform(ExtractFunctionConfiguration config)
		{
			var realParameters = GetRealParameters(config.PreCom, config.Signature, config.Parameters);
			int selectionIdent;
            string content = Helper.UnidentString(Helper.GetPOUContentString(config.ProjectHandle, config.PouGuid,
                                                                             config.SourceRange), out selectionIdent);
			if (config.ReturnParameter >= 0)
			{
                // The extracted body ends by assigning the chosen variable to the function or
                // method name. That is how the value is returned, and it matches the "x :=
                // Name(...)" call site.
                content += Environment.NewLine + config.NewName + " := " + config.Parameters[config.ReturnParameter].Variable + ";";
			}

			// This must come after GetRealParameters only because both read the same config. The
			// type decides whether the header is FUNCTION or METHOD.
			Operator type = GetExtractType(config);

			string newInterface = CreateNewInterface(type, config.NewName, realParameters, config.ReturnParameter);
			// The literal 4 is the largest number of arguments that stay on one line. A longer
			// list wraps one argument per line.
			string callsite = CreateNewCallsite(config.NewName, realParameters, config.FormalAssignParameters, 4, config.ReturnParameter,
                                                selectionIdent);

            return new ExtractFunctionResult(config, content, newInterface, callsite, type);
		}

        /// <summary>
        /// Checks if code is selected that calls a sub-signature.
        /// </summary>
        /// <param name="config">The extraction configuration.</param>
        /// <returns>If the selected code calls a sub-signature <c>true</c> else <c>false</c>.</returns>
        private static bool IsSubSignatureCalledInSelection(ExtractFunctionConfiguration config)
        {
            // Get all sub-signatures
            var subSigns = config.PreCom.GetSubSignatures(config.PouGuid);

            if (!subSigns.Any())
                return false;

            var imThd = APEnvironment.ObjectMgr.GetObjectToRead(config.ProjectHandle, config.PouGuid);
            var textDocument = Helper.GetPOUImplementationTextdocument(imThd.Object);

            var posOffsetMappingTextDocument = new PositionOffsetMappingTextDocument(textDocument);

            var offsets = Helper.GetOffsets(posOffsetMappingTextDocument, config.SourceRange);

            // The cast to ISignature6 throws if the signature does not implement it. The
            // PrecompileId limits the cross references to this compile.
            int precompileId = ((ISignature6)config.Signature).PrecompileId;

            var crossRefsInSelection =
                from subSign in subSigns.Cast<ISignature7>()
                from crossRef in subSign.GetCrossReference(precompileId)
                where crossRef.CodePosition.Access == AccessFlag.Call
                select crossRef;

            // Accesses to variables with the property attribute also count. Such an access is a
            // call on the instance as well.
            var accessInSelection =
                from var in config.Signature.All.Cast<IVariable5>()
                where var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)
                from crossRef in var.GetCrossReference(precompileId)
                select crossRef;

            foreach (var crossRef in crossRefsInSelection.Concat(accessInSelection))
            {
                var positionOffsets = Helper.GetOffsets(posOffsetMappingTextDocument,
                                             crossRef.CodePosition.EditorPosition,
                                             crossRef.CodePosition.PositionOffset,
                                             (int)crossRef.Length);
                // Cross references that cannot be mapped to offsets return null and are skipped.
                // offsets.Value throws if the selection itself could not be mapped.
                if (positionOffsets != null && offsets.Value.Overlaps(positionOffsets.Value))
                    return true;

            }

            return false;
        }

        /// <summary>
        /// Resolves the declarations of the given parameters and determines their variable sections.
        /// </summary>
        /// <param name="precom">The precompile context that provides the declarations.</param>
        /// <param name="signature">The signature of the pou/method/function.</param>
        /// <param name="parameters">The parameters of the selected code.</param>
        /// <returns>The parameters together with their declarations and sections.</returns>
        private static RealParameter[] GetRealParameters(IPreCompileContext precom, ISignature signature, ExtractFunctionParameter[] parameters)
        {
            var scope = precom.CreatePrecompileScope(signature.ObjectGuid);
            var realParameters = new RealParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var param = parameters[i];
                var realParameter = new RealParameter();
                realParameter.Param = param;

                IVariable variable;
                ISignature declaringSignature;
                IPrecompileScope declaringScope;
                // Parameters whose declaration is not found keep RealVariable null. Then Type, and
                // so GetAccessScope, throws a NullReferenceException.
                if (scope.FindDeclaration(param.Variable, out variable, out declaringSignature, out declaringScope))
                    realParameter.RealVariable = variable;

                realParameter.Section = GetAccessScope(realParameter.Access, realParameter.Type);
                realParameters[i] = realParameter;
            }

            return realParameters;
        }

        /// <summary>
        /// The type of the variable.
        /// </summary>
		public enum VariableSection
		{
            /// <summary>
            /// Input variable.
            /// </summary>
			Input,
            /// <summary>
            /// Output variable.
            /// </summary>
			Output,
            /// <summary>
            /// In/Output variable.
            /// </summary>
			InOut,
            /// <summary>
            /// Variable that not defined outside the POU/method/function.
            /// </summary>
			Temp,
            /// <summary>
            /// Constant In/Output variable.
            /// </summary>
			InOutConst
		}

        /// <summary>
        /// Class that provides information about a parameter in the original code.
        /// </summary>
		public class RealParameter
		{
            /// <summary>
            /// The label of the variable.
            /// </summary>
			public string Name
			{
				get
				{
					return Param.Variable;
				}
			}

            /// <summary>
            /// The type of the access for this variable (read, write, read/write).
            /// </summary>
			public AccessFlag Access
			{
				get
				{
					return Param.Access;
				}
			}

            /// <summary>
            /// Full qualified variable except the alias
            /// </summary>
			public IType Type
			{
				get
				{
					return RealVariable.Type;
				}
			}

            /// <summary>
            /// The type that was used in the variable declaration.
            /// </summary>
			public IType OriginalType
			{
				get
				{
					return RealVariable.OriginalType;
				}
			}

            /// <summary>
            /// Variable declaration outside the selected code.
            /// </summary>
            public IVariable RealVariable;
            /// <summary>
            /// The section where the variable was declared.
            /// </summary>
            public VariableSection Section;
            /// <summary>
            /// The parameter that was given by the user.
            /// </summary>
			public ExtractFunctionParameter Param;
		}

        /// <summary>
        /// Provides information about the variable access.
        /// </summary>
		private class DefsAndUses
		{
            /// <summary>
            /// The variable.
            /// </summary>
			public IVariable5 Variable;
            /// <summary>
            /// All definitions (value assignment) that found in the code.
            /// </summary>
			public ISymbolDefinition[] Defs;
            /// <summary>
            /// All uses (value reads) that found in the code.
            /// </summary>
			public ISymbolUse[] Uses;
		}

        /// <summary>
        /// Create a new pou/method/function with the selected code.
        /// </summary>
        /// <param name="type">The type of the POU/method/function.</param>
        /// <param name="newName">The name of the new POU/method/function.</param>
        /// <param name="parameters">The used variables in the selected code.</param>
        /// <param name="returnParameter">The number of the parameter that should be used as the return value. -1 for no return value.</param>
        /// <returns>The POU/method/function as a string.</returns>
        /// <exception cref="ArgumentException">Unknown type.</exception>
		public static string CreateNewInterface(Operator type, string newName, RealParameter[] parameters, int returnParameter)
		{
			var sb = new StringBuilder();
            if (type == Operator.Function)
            {
                if (returnParameter < 0)
                    sb.AppendLine(string.Format("FUNCTION {0} : INT", newName));
                else
                    sb.AppendLine(string.Format("FUNCTION {0} : {1}", newName, parameters[returnParameter].OriginalType.ToString()));
            }
            else if (type == Operator.FunctionBlockCall)
            {
                if (returnParameter < 0)
                    sb.AppendLine(string.Format("METHOD {0}", newName));
                else
                    sb.AppendLine(string.Format("METHOD {0} : {1}", newName, parameters[returnParameter].OriginalType.ToString()));
            }
            else
                throw new ArgumentException("Unknown type", "type");

			// The sort is by a bool and false comes before true, so Temp is the last group. The
			// sort is stable, so every other section keeps the order of its first parameter. Each
			// Section value gets one VAR block.
			var groupedByScope = parameters.OrderBy(p => p.Section == VariableSection.Temp).GroupBy(p => p.Section);

			foreach (var scopeGroup in groupedByScope)
			{
				sb.AppendLine(GetNameOfVariableSection(scopeGroup.Key));
				foreach (var param in scopeGroup)
					sb.AppendLine(string.Format("\t{0} : {1};", param.Name, param.OriginalType.ToString()));

				sb.AppendLine("END_VAR");
			}

			return sb.ToString();
		}

        /// <summary>
        /// Gets the label of the given variable section (e.g. INPUT, OUTPUT , etc).
        /// </summary>
        /// <param name="scope">The variable section</param>
        /// <returns>The label of the given variable section.</returns>
        /// <exception cref="ArgumentException">Unknown access flag.</exception>
        public static string GetNameOfVariableSection(VariableSection scope)
		{
			switch (scope)
			{
				case VariableSection.InOut:
					return "VAR_IN_OUT";
                case VariableSection.InOutConst:
                    return "VAR_IN_OUT CONSTANT";
				case VariableSection.Input:
					return "VAR_INPUT";
				case VariableSection.Output:
					return "VAR_OUTPUT";
                case VariableSection.Temp:
					return "VAR";
			}

			throw new ArgumentException("Unknown access flag", "flag");
		}

        /// <summary>
        /// Gets the statement for assigning the parameter for a function/method/POU call.
        /// </summary>
        /// <param name="scope">The variable section.</param>
        /// <param name="formalName">The name of the call parameter.</param>
        /// <param name="useFormalAssign"><c>true</c> if named parameters should be used if possible.</param>
        /// <param name="argument">The name of the variable.</param>
        /// <returns>Returns the statement for the assignment of a parameter</returns>
		public static string GetParameterAssignment(VariableSection scope, string formalName, bool useFormalAssign, string argument)
		{
			switch (scope)
			{
                case VariableSection.InOut:
                case VariableSection.InOutConst:
                    return string.Format("{0} := {1}", formalName, argument);
                case VariableSection.Input:
                    // Positional inputs only stay correct if every argument keeps the declared
                    // order. InOut and Output are always named.
                    if (useFormalAssign)
                        return string.Format("{0} := {1}", formalName, argument);
                    else
                        return string.Format("{0}", argument);
				case VariableSection.Output:
					return string.Format("{0} => {1}", formalName, argument);
			}

            // Temp has no assignment. The call site filters Temp out before calling this.
            return null;
		}

        /// <summary>
        /// Creates a new call site for calling the new function/method/POU.
        /// </summary>
        /// <param name="newName">The name of the new/extracted POU/method/function.</param>
        /// <param name="parameters">The variables that was used in the selected code.</param>
        /// <param name="formatAssign">Use formated parameter assignment (<c>length > maxParamsInSingleLine then first parameter on newline</c>).</param>
        /// <param name="maxParamsInSingleLine">The maximum count of parameter in a single call line.</param>
        /// <param name="returnParameter">The parameter that should be used as the return value. -1 for no return value.</param>
        /// <param name="identLevel">The ident (tab) level of the calling line.</param>
        /// <returns>The new call site for calling the new POU/method/function.</returns>
		public static string CreateNewCallsite(string newName,
											   RealParameter[] parameters,
											   bool formatAssign,
											   int maxParamsInSingleLine,
                                               int returnParameter,
											   int identLevel)
		{
			var sb = new StringBuilder();
			// length first holds the tab count, then the width of the "ret := Name(" prefix. The
			// prefix is padded with spaces so wrapped arguments line up under the first one.
			sb.Append(new string('\t', identLevel));
			int length = sb.Length;
            if (returnParameter >= 0)
                sb.AppendFormat("{0} := ", parameters[returnParameter].Name);

			sb.AppendFormat("{0}(", newName);
			length = sb.Length - length;

			string fullMultilineIdent = new string('\t', identLevel) + new string(' ', length);

			var parametersStrings =
				parameters
					.Where(p => p.Section != VariableSection.Temp) // ignore temp variables
					.Select(p => GetParameterAssignment(p.Section, p.Name, formatAssign, p.Name))
					.ToArray();

			if (parametersStrings.Length <= maxParamsInSingleLine)
				sb.Append(string.Join(", ", parametersStrings));
			else
				sb.Append(string.Join(",\n" + fullMultilineIdent, parametersStrings));

			sb.Append(");");

			return sb.ToString();
		}

        /// <summary>
        /// Retrieves parameter information from a given pou <see cref="ICompiledPOU"/> and signature <see cref="ISignature7"/>.
        /// </summary>
        /// <param name="preComCon">The precompile context that provides the compiled pou.</param>
        /// <param name="signature">The signature that contains the given pou.</param>
        /// <param name="selectedStatements">The code that is selected by the user.</param>
        /// <returns>The parameter that define the pou.</returns>
		public static ExtractFunctionParameter[] FindParameters(IPreCompileContext preComCon, ISignature7 signature, IEnumerable<IStatement> selectedStatements)
		{
			var pou = preComCon.GetCompiledPOU(signature.ObjectGuid);

			var accesses = LocalVariableAccessVisitor.Perform(signature as ISignature, pou.ParseTree, preComCon);

			var useDefData = APEnvironment.StaticDataFlowAnalysis.CreateUseDefData(signature.PrecompileId);

			var expressionSelectedChecker = new DoesForestContainExpressionChecker(selectedStatements, signature, preComCon);

			var selectedDefintions = useDefData.Defs
							.Where(def => expressionSelectedChecker.ContainsExpression(def.DefExpr))
							.ToArray();
			var selectedUses = useDefData.Uses
							.Where(use => expressionSelectedChecker.ContainsExpression(use.UseExpr))
							.ToArray();
			var insideAccesses = accesses
							.Where(a => MapAccessToReadWrite(a) != AccessFlag.None && expressionSelectedChecker.ContainsExpression(a.Expression));


			var parameters = CreateVariableDictionary(selectedDefintions, selectedUses, insideAccesses);

			return FindParameters(useDefData, expressionSelectedChecker, parameters);
		}

        /// <summary>
        /// Finds all parameters for the selected code.
        /// </summary>
        /// <param name="useDefData">The analysed use and definiton data for the complete POU.</param>
        /// <param name="expressionSelectedChecker">A class that checkes if the selected code contains a given expression.</param>
        /// <param name="parameters">A dictionary containing all variables that are read or written in the selected source.</param>
        /// <returns>An array with all parameters that are needed to execute the selected source independet from the original POU,
        /// method or function.</returns>
		private static ExtractFunctionParameter[] FindParameters(ISymbolUseDefData useDefData, DoesForestContainExpressionChecker expressionSelectedChecker,
																 Dictionary<string, DefsAndUses> parameters)
		{
			var addedParameters = new List<ExtractFunctionParameter>();
			foreach (var acc in parameters.Values)
			{
				// Start with both flags set and remove them below. In this file Write marks a
				// value that flows into the selection and Read a value that flows out of it.
				// GetAccessScope maps Write to an input and Read to an output on that basis.
				AccessFlag accessFlag = AccessFlag.Read | AccessFlag.Write;

				// check that variable IS defined outside of selection
				if (useDefData.AnalysedSymbols.Any(s => s.VariableId == acc.Variable.PrecompileId))
				{
					// If every read of a value written inside the selection is also inside the
					// selection, the outside code never sees that value. The read flag is then
					// dropped, so no Read remains for this variable.
					if (acc.Defs.SelectMany(def => def.Uses).All(use => expressionSelectedChecker.ContainsExpression(use.UseExpr)))
						accessFlag &= ~AccessFlag.Read;

					// If every definition reaching a use inside the selection also lies inside it,
					// no value has to come in from outside. The write flag is then dropped.
					if (acc.Uses.SelectMany(use => use.Defines).All(def => expressionSelectedChecker.ContainsExpression(def.DefExpr)))
						accessFlag &= ~AccessFlag.Write;
				}

				addedParameters.Add(new ExtractFunctionParameter(acc.Variable.OrgName, accessFlag));
			}

			return addedParameters.ToArray();
		}

        /// <summary>
        /// Creates a dictionary that contains <see cref="DefsAndUses"/> for every variable that is used in the selected code.
        /// </summary>
        /// <param name="selectedDefintions">All occurencies where the variable was declared.</param>
        /// <param name="selectedUses">All occurences where the variable was read.</param>
        /// <param name="insideAccesses">All occurences where the variable was accessed.</param>
        /// <returns>A dictionary that contains <see cref="DefsAndUses"/> for every variable that is used in the selected code.</returns>
        private static Dictionary<string, DefsAndUses> CreateVariableDictionary(ISymbolDefinition[] selectedDefintions,
																				ISymbolUse[] selectedUses,
																				IEnumerable<Access> insideAccesses)
		{
			var parameters = new Dictionary<string, DefsAndUses>();
			foreach (var acc in insideAccesses)
			{
				// Variables are keyed by Name, so two accesses to one name make a single entry.
				// The first variable object wins.
				if (!parameters.ContainsKey(acc.Variable.Name))
				{
					parameters.Add(acc.Variable.Name, new DefsAndUses
					{
						Variable = acc.Variable,
						Defs = selectedDefintions.Where(def => def.DefinedSymbol.VariableId == acc.Variable.PrecompileId).ToArray(),
						Uses = selectedUses.Where(use => use.UsedSymbol.VariableId == acc.Variable.PrecompileId).ToArray()
					});
				}
			}
			return parameters;
		}

        /// <summary>
        /// Converts the access flag of the given access to read and write flags.
        /// </summary>
        /// <param name="acc">The access.</param>
        /// <returns>The read and write flags of the access.</returns>
		private static AccessFlag MapAccessToReadWrite(Access acc)
		{
			AccessFlag result = AccessFlag.None;
			// A call may change the callee's state, so it counts as a write.
			if (acc.AccessFlag.HasFlag(AccessFlag.Call))
				result |= AccessFlag.Write;

			if (acc.AccessFlag.HasFlag(AccessFlag.Write))
				result |= AccessFlag.Write;

			if (acc.AccessFlag.HasFlag(AccessFlag.Read))
				result |= AccessFlag.Read;

			// A hard write counts as both read and write.
			if (acc.AccessFlag.HasFlag(AccessFlag.HardWrite))
				result |= AccessFlag.Read | AccessFlag.Write;

			return result;
		}

        /// <summary>
        /// Gets the section of the variable based on the data type and access.
        /// </summary>
        /// <param name="accessFlag">The access flag.</param>
        /// <param name="type">The data type.</param>
        /// <returns>The section of the variable (e.g. VAR_INPUT, VAR_OUTPUT).</returns>
		public static VariableSection GetAccessScope(AccessFlag accessFlag, IType type)
		{
			// Both directions are needed, so the argument must be passed by reference.
			if (accessFlag.HasFlag(AccessFlag.Write) && accessFlag.HasFlag(AccessFlag.Read))
				return VariableSection.InOut;

			if (accessFlag.HasFlag(AccessFlag.Write))
			{
				// Composite values that are only passed in go by constant reference instead of
				// being copied as an input.
				if (type.Class == TypeClass.Array || type.Class == TypeClass.Structured || type.Class == TypeClass.FunctionBlockInstance || type.Class == TypeClass.FunctionBlockMethod)
                    return VariableSection.InOutConst;
			}

			if (accessFlag.HasFlag(AccessFlag.Write))
				return VariableSection.Input;

			if (accessFlag.HasFlag(AccessFlag.Read))
				return VariableSection.Output;

			// Neither flag is set, so the variable does not cross the boundary and is declared
			// locally.
			return VariableSection.Temp;
		}

        /// <summary>
        /// Gets the default id for the given <see cref="VariableSection"/>.
        /// </summary>
        /// <param name="section">The section from where the variable should come.</param>
        /// <returns>The id for was used to declare the variable.</returns>
		private static int GetDefaultVariableSectionId(VariableSection section)
		{
			switch (section)
			{
				case VariableSection.InOut:
					return 0;
                case VariableSection.InOutConst:
                    return 1;
				case VariableSection.Input:
					return 2;
				case VariableSection.Output:
					return 3;
                case VariableSection.Temp:
					return 4;
			}

			// Unknown sections sort last.
			return int.MaxValue;
		}

        /// <summary>
        /// Sorts the given parameters based on the type of the variables.
        /// </summary>
        /// <param name="precom">The precomile context that was used to gather the code information.</param>
        /// <param name="signature">The signature of the pou/method/function.</param>
        /// <param name="parameters">The parameters of the selected code.</param>
        /// <returns>The parameter in a <see cref="VariableSection"/> based order.</returns>
        public static ExtractFunctionParameter[] DefaultOrderParameters(IPreCompileContext precom, ISignature signature, ExtractFunctionParameter[] parameters)
		{
			var realParamters = GetRealParameters(precom, signature, parameters);

			var orderedArray = parameters.ToArray();

            // Array.Sort sorts the key array and reorders orderedArray with it, so parameters end
            // up grouped InOut, InOutConst, Input, Output, Temp. realParamters is built from
            // parameters index for index, which keeps keys and items aligned.
            Array.Sort(realParamters.Select(p => GetDefaultVariableSectionId(p.Section)).ToArray(), orderedArray);

			return orderedArray;
		}

        /// <summary>
        /// Validates the given code selection and provides the extract exceution if the selection is valid.
        /// </summary>
        /// <param name="projectHandle">The project of the code fragement.</param>
        /// <param name="preComCon">The precompile context that should provides various code information.</param>
        /// <param name="pouGuid">The POU/method/function that contains the selected code.</param>
        /// <param name="source">The position of the selection in the text markup.</param>
        /// <returns>A result containing the type of the POU/method/function and the matched code fragement if the result is valid.</returns>
        public static IExtractionValidationResult ValidateAndChooseExtraction(int projectHandle, IPreCompileContext preComCon, Guid pouGuid, SourceRange source)
		{
			var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, pouGuid);

			if (!IsPOUTypeSupported(mo.Object.GetType()))
				return ExtractionValidationResult_Failed.UnsupportedObjectType(mo.Object.GetType());

			var textDocument = Helper.GetPOUImplementationTextdocument(mo.Object);
			if (textDocument == null)
				return ExtractionValidationResult_Failed.UnsupportedLanguage();

			var cr = preComCon.GetCompiledPOU(pouGuid);
			if (cr == null)
				return ExtractionValidationResult_Failed.CannotAccessSource();

			var visitor = SelectedStatementVisitor.GetSelectedStatements(cr.ParseTree, textDocument.GetText(0, textDocument.Length), new PositionOffsetMappingTextDocument(textDocument), source);

			var hasValidSelection = visitor as ExtractionValidationResult_Okay;
			// A result that is not Okay is a failure and is passed back as it is.
			if (hasValidSelection == null)
				return visitor;

			IExprement jumpTarget;
			// A jump from the selection to a label outside it could not survive the move, so
			// extraction is refused.
			if (ContainsExternalJumpVisitor.StaticCheckForExternalJump(hasValidSelection.SelectedStatements, out jumpTarget))
				return ExtractionValidationResult_Failed.ExternalJump(jumpTarget);

			return hasValidSelection;
		}
	}
}
