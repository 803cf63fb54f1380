/*
 * Compares the live value of one online expression with that of a second one, as a test action.
 * Execute reads the configuration entries and resolves the type name, first as a TypeClass name
 * and then through s_typeMapping, which CreateMappingOfMissingTypes fills once when the class is
 * initialized. It then picks the application from the instance path or the project's active
 * application and parses both expressions with the online interpreter. It resumes their
 * monitoring, waits for both to reach Ok, and compares them. Both expressions are suspended again
 * before any later return or throw, and the progress operation is finished in the finally block.
 * ValidateConfiguration checks three of the entries offline, without going online.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    /// <summary>
    /// Evaluates an online monitoring expression by parsing it with OnlineExpressionInterpreterProvider.
    /// Then, a second expression specifies the expected value of the first expression.
    /// </summary>
    internal static class TestActionEvaluateExpression
    {
        /// <summary>
        /// The Pou driver verb for TestActionEvaluateExpression.
        /// </summary>
        public const string VERB = "EvaluateExpression";

        /// <summary>Name of the configuration parameter defining the expression to evaluate.</summary>
        public const string CFG_EXPRESSION = "Expression";

        /// <summary>Name of the configuration parameter defining the expression of the effective value.</summary>
        public const string CFG_EFFECTIVE_VALUE = "EffectiveValue";

        /// <summary>Name of the configuration parameter defining the expected value range matching tolereance value.</summary>
        public const string CFG_EPSILON = "Epsilon";

        /// <summary>
        /// The name of the enum type used in the pou driver to define the expression type.
        /// </summary>
        public const string CFG_TYPE = "Type";


        /// <summary>
        /// The name of the instance path configuration entry
        /// </summary>
        public const string CFG_POU_PATH = "Pou";

        /// <summary>
        /// The mapping type expression type strings to <see cref="TypeClass"/>
        /// </summary>
        private static readonly Dictionary<string, TypeClass> s_typeMapping = CreateMappingOfMissingTypes();

        /// <summary>
        /// Executes this instance. This function is called by the
        /// <see cref="TestDriverManager"/> if the <see cref="VERB"/>
        /// of a test action is called.
        /// </summary>
        /// <param name="action">The test action being executed.</param>
        /// <exception cref="TestPreconditionsException"></exception>
        /// <exception cref="TestActionConfigurationEntryException"></exception>
        /// <exception cref="TestFailedException"></exception>
        /// <exception cref="TestDataEntryAccessException"></exception>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // The lengthy operation is started before the try block, so the finally block always
            // finishes it, including when configuration reading throws.
            IProgressCallback progress = SystemInstances.Engine.StartLengthyOperation();
            try
            {
                // CFG_SEXPRESSION entry
                string strExpr = Helpers.Configuration.GetStringParameterValue(action, CFG_EXPRESSION, true);
                // Placeholders are resolved against the test case input arguments, so the
                // expression can refer to test case data.
                string expr = Helpers.Arguments.SubstitutePlaceHolders(strExpr, inputArgs, CFG_EXPRESSION);

                // CFG_SEFFECTIVEVALUE entry
                strExpr = Helpers.Configuration.GetStringParameterValue(action, CFG_EFFECTIVE_VALUE, true);
                string valueExpr = Helpers.Arguments.SubstitutePlaceHolders(strExpr, inputArgs, CFG_EFFECTIVE_VALUE);

                // Epsilon
                string epsilon = "0.0";
                // Epsilon is optional. When it is missing, "0.0" stays, and any nonzero difference
                // between float or double values fails.
                strExpr = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_EPSILON);
                if (strExpr != null)
                {
                    epsilon = strExpr;
                }

                // The progress display shows the expression text while the check runs.
                progress.NextTask(expr, 0, null);

                // CFG_TYPE entry
                strExpr = Helpers.Configuration.GetStringParameterValue(action, CFG_TYPE, true);
                // The value is trimmed so that surrounding spaces do not stop the name lookups
                // below from matching.
                string typeClass = Helpers.Arguments.SubstitutePlaceHolders(strExpr, inputArgs, CFG_TYPE).Trim();

                TypeClass expressionType;
                // A case-insensitive TypeClass name is tried first. s_typeMapping is tried only
                // when that fails, and its default comparer is case-sensitive.
                if (!Enum.TryParse<TypeClass>(typeClass, true, out expressionType))
                {
                    if (!s_typeMapping.TryGetValue(typeClass, out expressionType))
                    {
                        // Unknown is the fallback, and it turns off the result type check further
                        // down.
                        expressionType = TypeClass.Unknown;
                    }
                }

            	string path = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_POU_PATH, inputArgs);
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
                }

                // The project's active application is used by default. A non-empty Pou path
                // replaces it with the application named in that path.
                Guid appGui = project.ActiveApplication;
                if (!string.IsNullOrEmpty(path))
                {
                    Utilities.ParseInstancePath(path, out appGui);
                    // An empty Guid after parsing means the path did not resolve to an
                    // application, so the test cannot run.
                    if (appGui == Guid.Empty)
                    {
                        throw new TestPreconditionsException(string.Format(Strings.Error_TheInstancePath0IsInvalidBecauseThePathOfAnApplication,path));
                    }
                }
                
                var app = SystemInstances.OnlineMgr.GetApplication(appGui);
                // A missing application and one that is not logged in both give the same
                // precondition error, naming the application by its dotted name.
                if (app == null || !app.IsLoggedIn)
                {
                    throw new TestPreconditionsException(string.Format(Strings.Error_TheApplication0MustBeLoggedIn,  SystemInstances.ObjectMgr.GetDottedFullName(project.Handle, appGui)));
                }

                IOnlineExpressionInterpreter interpreter = 
                    ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IOnlineExpressionInterpreter>();
                // Only the Expression entry is parsed with the configured type; the EffectiveValue
                // entry is parsed without one.
                var expectedValueExpression = interpreter.Parse(appGui, path, expr, expressionType);
                var effectiveValueExpression = interpreter.Parse(appGui, path, valueExpr);

                // Values are only delivered after monitoring is resumed, so from here on every
                // exit path suspends both expressions.
                expectedValueExpression.ResumeMonitoring();
                effectiveValueExpression.ResumeMonitoring();
                // Polls at most 100 times with a 10 ms sleep, which is roughly one second plus
                // message processing. DoEvents lets pending window messages be handled while
                // waiting.
                int k = 0;
                while ((expectedValueExpression.State != VarRefState.Ok || effectiveValueExpression.State != VarRefState.Ok) && k < 100)
                {
                    k++;
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }           
                // Each state is checked separately, so the failure message names the first
                // expression that is not Ok, together with its state.
                if (expectedValueExpression.State != VarRefState.Ok)
                {
                    expectedValueExpression.SuspendMonitoring();
                    effectiveValueExpression.SuspendMonitoring();
                    string message = string.Format(Strings.Error_VarRefStateOfExpression0Is1, expr, expectedValueExpression.State);
                    progress.NextTask(expr + " ->" + message, 0, null);
                    throw new TestFailedException(message);
                }
                if (effectiveValueExpression.State != VarRefState.Ok)
                {
                    expectedValueExpression.SuspendMonitoring();
                    effectiveValueExpression.SuspendMonitoring();
                    string message = string.Format(Strings.Error_VarRefStateOfExpression0Is1, valueExpr, effectiveValueExpression.State);
                    progress.NextTask(expr + " ->" + message, 0, null);
                    throw new TestFailedException(message);
                }

                // Both values are read once here, and all comparisons use this snapshot.
                var expectedValue = expectedValueExpression.Value;
                var effectiveValue = effectiveValueExpression.Value;

                TestFailedException tfe = null;
                // The check runs only for a known type and compares the compiled result type class
                // of the Expression entry. A mismatch fails the test before the values are
                // compared.
                if (expressionType != TypeClass.Unknown
                    && expectedValueExpression.ResultingCompiledType.Class != expressionType)
                {
                    expectedValueExpression.SuspendMonitoring();
                    effectiveValueExpression.SuspendMonitoring();
                    throw new TestFailedException(Strings.Error_TheExpressionHasTheType0ButTheExpectedTypeIs1, expectedValueExpression.ResultingCompiledType.Class, expressionType);
                }
                // Equal runtime types are compared with Equals. Differing types fall through to a
                // text comparison.
                if (expectedValue.GetType() == effectiveValue.GetType())
                {
                    if (!expectedValue.Equals(effectiveValue))
                    {
                        bool epsilonComparisonApplicable = false;
                        // The epsilon comparison applies only to double or float. Since the types
                        // are equal here, both values are double or both are float. Example: 1.0
                        // against 1.05 with Epsilon "0,1" gives 0.1 after the comma is replaced,
                        // and 0.05 is not greater, so the test passes.
                        if (expectedValue is double || expectedValue is float)
                        {
                            if (effectiveValue is double || effectiveValue is float)
                            {
                                var expectedDoubleValue = Convert.ToDouble(expectedValue, CultureInfo.InvariantCulture);
                                var effectiveDoubleValue = Convert.ToDouble(effectiveValue, CultureInfo.InvariantCulture);
                                var epsilonValue = double.Parse(epsilon.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
                                if (Math.Abs(expectedDoubleValue - effectiveDoubleValue) > epsilonValue)
                                {
                                    tfe = new TestFailedException(string.Format(Strings.Error_OccurredMaxAllowedDeltaIs4, expr, valueExpr, expectedValue, effectiveValue, epsilon));
                                }
                                epsilonComparisonApplicable = true;
                            }
                        }
                        // Unequal values of any other type fail without tolerance.
                        if (!epsilonComparisonApplicable)
                        {
                            tfe = new TestFailedException(string.Format(Strings.Error_0123Occurred, expr, valueExpr, expectedValue, effectiveValue));
                        }
                    }
                }
                else
                {
                    // For differing types only the text forms count. For example, an int 5 and a
                    // long 5 both print "5" and pass.
                    if (!expectedValue.ToString().Equals(effectiveValue.ToString()))
                    {
                        tfe = new TestFailedException(string.Format(Strings.Error_0123Occurred, expr, valueExpr, expectedValue, effectiveValue));
                    }
                }

                // The failure is kept in tfe rather than thrown at once, so the progress text and
                // the suspension happen first on both the success and failure paths.
                if (tfe == null)
                {
                    progress.NextTask(expr + Strings.Progress_OK, 0, null);
                    expectedValueExpression.SuspendMonitoring();
                    effectiveValueExpression.SuspendMonitoring();
                    return;
                }
                progress.NextTask(expr + " ->" + tfe.Message, 0, null); // NON-NLS
                expectedValueExpression.SuspendMonitoring();
                effectiveValueExpression.SuspendMonitoring();
                throw tfe;
            }
            finally
            {
                // Finish ends the lengthy operation started at the top.
                if (progress != null)
                {
                    progress.Finish();
                }
            }
        }

        /// <summary>
        /// Returns a map of type names to <see cref="TypeClass"/>. The type name should appear
        /// in the pou drivers dialog and is the value that the driver uses to parse the type
        /// name.
        /// </summary>
        /// <returns>
        /// A mapping of the missing type names.
        /// </returns>
        public static Dictionary<string, TypeClass> CreateMappingOfMissingTypes()
        {
            // Builds the lookup of IEC type names whose text differs from the TypeClass enum name.
            // Names that match an enum name, ignoring case, are already found by Enum.TryParse.
            Dictionary<string, TypeClass> result = new Dictionary<string, TypeClass>();
            
            // Without ILanguageModelManager3 or an ITypeInfo3 type info, the result stays empty
            // and only enum names resolve.
            var typeInfo = SystemInstances.LanguageModelMgr is ILanguageModelManager3 
                ? ((ILanguageModelManager3)SystemInstances.LanguageModelMgr).TypeInfo as ITypeInfo3 
                : null;
            if (typeInfo != null)
            {
                foreach (TypeClass typeClass in Enum.GetValues(typeof(TypeClass)))
                {
                    // Block types are left out, and so are types whose IEC name is "ERROR".
                    if (!typeInfo.IsBlock(typeClass))
                    {
                        string iecName = typeInfo.GetIecName(typeClass);
                        if (iecName == "ERROR")
                        {
                            continue;
                        }
                        string typeClassName = typeClass.ToString();
                        if (!string.Equals(iecName, typeClassName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            result.Add(iecName, typeClass);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Descriptions of all valid configuration entries
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
            new ITestConfigurationEntryDescription[] {
                Factories.ConfigEntry.CreateDescription(CFG_EXPRESSION, Strings.Description_CFG_EXPRESSION),
                Factories.ConfigEntry.CreateDescription(CFG_EFFECTIVE_VALUE, Strings.Description_CFG_EFFECTIVE_VALUE),
                Factories.ConfigEntry.CreateDescription(CFG_EPSILON, Strings.Description_CFG_EPSILON),
                Factories.ConfigEntry.CreateDescription(CFG_TYPE, Strings.Description_CFG_TYPE),
                Factories.ConfigEntry.CreateDescription(CFG_POU_PATH, Strings.Description_CFG_POU_PATH),
            };

        /// <summary>
        /// Validates the specified test action (offline only).
        /// </summary>
        /// <param name="action">The test action.</param>
        /// <returns>The collection of messages</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // Only the three required string entries are checked here. Epsilon and Pou are
            // optional and are not validated.
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;

            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;
            if (!helper.ValidateStringParameterValue(action, CFG_EXPRESSION, true, out message))
            {
                messages.Add(message);
            }
            if (!helper.ValidateStringParameterValue(action, CFG_EFFECTIVE_VALUE, true, out message))
            {
                messages.Add(message);
            }

            if (!helper.ValidateStringParameterValue(action, CFG_TYPE, true, out message))
            {
                messages.Add(message);
            }
            return messages;
        }
    } // End of class...
}
