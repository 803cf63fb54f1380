/*
 * Fills in a test POU of the TM_TestCase kind from the caller's arguments, and is one of the
 * builders the factory picks by test type. The base class supplies the POU object, the arguments
 * in m_arguments and the method list. The overrides here write template text into the POU's
 * interface and implementation documents and add method objects to that list. Execute is always
 * built, while Setup, Teardown and Abort are built only when default methods are requested.
 * Explanatory comments and implementation templates are each switched on by their own argument
 * flag.
 */
using System.Text;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration
{
	/// <summary>
	/// Translates a top-level <see cref="ITestPouFactoryArguments"/> instance
	/// into a TM_TestCase.
	/// Contrast with <see cref="TestPouBuilderForTmBaseMultiTest"/>, which
	/// builds a POU of type TM_BASE_MULTITEST.
	/// </summary>
	class TestPouBuilderForTmTestCase : SingleTestPouBuilder
	{
		public TestPouBuilderForTmTestCase (ITestPouFactoryArguments arguments)
			:
			base(arguments)
		{
		}

		/// <summary>
		/// This step assigns the interface text rather than appending to it, so it replaces
		/// whatever text is there. It must therefore run before BuildPouDeclaration, which appends
		/// to the same document; in the other order the declaration would be overwritten.
		/// </summary>
		public override void BuildPouComments()
		{
			if (m_arguments.AddExplanatoryComments)
			{
				BuiltTestPou.GetTextualInterface().TextDocument.Text = TestPouTemplates.TM_TestCase_Interface_Comment;
			}
		}

		/// <summary>
		/// Appends the interface template with TestPouName filled in through string.Format, after
		/// any comment that BuildPouComments put in.
		/// </summary>
		public override void BuildPouDeclaration()
		{
			BuiltTestPou.GetTextualInterface().TextDocument.Text +=
				string.Format(TestPouTemplates.TM_TestCase_Interface, m_arguments.TestPouName);
		}

		/// <summary>
		/// Without AddImplementationTemplate the implementation document is left as it was; with it
		/// the template is appended, not assigned.
		/// </summary>
		public override void BuildPouImplementation()
		{
			if (m_arguments.AddImplementationTemplate)
			{
				BuiltTestPou.GetTextualImplementation().TextDocument.Text += TestPouTemplates.TM_TestCase_Implementation;
			}
		}

		/// <summary>
		/// Execute is added regardless of any flag, so every TM_TestCase POU built here has at
		/// least this one method.
		/// </summary>
		public override void BuildMandatoryDefaultMethods()
		{
			BuiltTestPouMethods.Add(BuildExecuteMethod());
		}

		/// <summary>
		/// The three methods are added together in the order Setup, Teardown, Abort, or none of
		/// them is added.
		/// </summary>
		public override void BuildOptionalDefaultMethods()
		{
			if (m_arguments.AddDefaultMethods)
			{
				BuiltTestPouMethods.Add(BuildSetupMethod());
				BuiltTestPouMethods.Add(BuildTeardownMethod());
				BuiltTestPouMethods.Add(BuildAbortMethod());
			}
		}


		/// <summary>
		/// Builds the interface line by line: the optional comment template, then the interface
		/// template, each ending with a line break from AppendLine. The implementation is set only
		/// when the template flag is on; otherwise the method body stays as
		/// CreateEmptyTestPouMethod left it.
		/// </summary>
		private TestPouMethodWithName BuildExecuteMethod()
		{
			StringBuilder stInterface = new StringBuilder();

			if (m_arguments.AddExplanatoryComments)
			{
				stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodExecute_Comment);
			}
			stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodExecute_Interface);

			IPOUMethodObject oExecutePouMethod = CreateEmptyTestPouMethod();
			oExecutePouMethod.GetTextualInterface().TextDocument.Text = stInterface.ToString();

			if (m_arguments.AddImplementationTemplate)
			{
				oExecutePouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_TestCase_MethodExecute_Implementation;
			}

			// The name paired with the method object is what AddTestPouMethods later uses as the
			// method's object name in the project.
			return new TestPouMethodWithName
			{
				TestPouMethod = oExecutePouMethod,
				Name = "Execute"
			};
		}

		/// <summary>
		/// Follows the same steps as BuildExecuteMethod, using the Setup comment, interface and
		/// implementation templates.
		/// </summary>
		private TestPouMethodWithName BuildSetupMethod()
		{
			StringBuilder stInterface = new StringBuilder();

			if (m_arguments.AddExplanatoryComments)
			{
				stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodSetup_Comment);
			}
			stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodSetup_Interface);

			IPOUMethodObject oSetupPouMethod = CreateEmptyTestPouMethod();
			oSetupPouMethod.GetTextualInterface().TextDocument.Text = stInterface.ToString();

			if (m_arguments.AddImplementationTemplate)
			{
				oSetupPouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_TestCase_MethodSetup_Implementation;
			}

			return new TestPouMethodWithName
			{
				TestPouMethod = oSetupPouMethod,
				Name = "Setup"
			};
		}

		/// <summary>
		/// Follows the same steps as BuildExecuteMethod, using the Teardown templates.
		/// </summary>
		private TestPouMethodWithName BuildTeardownMethod()
		{
			StringBuilder stInterface = new StringBuilder();

			if (m_arguments.AddExplanatoryComments)
			{
				stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodTeardown_Comment);
			}
			stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodTeardown_Interface);

			IPOUMethodObject oTeardownPouMethod = CreateEmptyTestPouMethod();
			oTeardownPouMethod.GetTextualInterface().TextDocument.Text = stInterface.ToString();

			if (m_arguments.AddImplementationTemplate)
			{
				oTeardownPouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_TestCase_MethodTeardown_Implementation;
			}

			return new TestPouMethodWithName
			{
				TestPouMethod = oTeardownPouMethod,
				Name = "Teardown"
			};
		}


		/// <summary>
		/// Follows the same steps as BuildExecuteMethod, using the Abort templates.
		/// </summary>
		private TestPouMethodWithName BuildAbortMethod()
		{
			StringBuilder stInterface = new StringBuilder();

			if (m_arguments.AddExplanatoryComments)
			{
				stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodAbort_Comment);
			}
			stInterface.AppendLine(TestPouTemplates.TM_TestCase_MethodAbort_Interface);

			IPOUMethodObject oAbortPouMethod = CreateEmptyTestPouMethod();
			oAbortPouMethod.GetTextualInterface().TextDocument.Text= stInterface.ToString();

			if (m_arguments.AddImplementationTemplate)
			{
				oAbortPouMethod.GetTextualImplementation().TextDocument.Text = TestPouTemplates.TM_TestCase_MethodAbort_Implementation;
			}

			return new TestPouMethodWithName
			{
				TestPouMethod = oAbortPouMethod,
				Name = "Abort"
			};
		}
	}
}
