/*
 * Creates test POUs by choosing a builder for the requested test type and running its steps in a
 * fixed order. Creation and method adding are split into two calls. CreateTestPou builds the POU
 * and queues its builder; AddTestPouMethods later dequeues the oldest builder and adds its methods
 * under the POU guid it is given. The queue is the only state the two calls share, so methods must
 * be added once per created POU and in creation order. The remaining members report the object
 * type, base name and data area, check names and parents, and add the required library.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration
{
	/// <summary>
	/// A factory that creates TM_TestCase or TM_BaseMultiTest POUs.
	/// </summary>
	[TypeGuid("{871AB874-7434-421B-8C7B-75C0B5323FD0}")]
	public class TestPouFactory : ITestPouFactory
	{
		private const string TEST_POU_PREFIX = "TestCase";
		/// <summary>
		/// Versioned and localized name of the library that provides a definition of the POU for the TestCase.
		/// </summary>
		private const string TESTMANAGER_LIBRARY = "Test Manager IEC Unit Test, 5.0.0.0 (Intern)";
		/// <summary>
		/// Name of the library that is replaced by #TESTMANAGER_LIBRARY in already created tests. This is a place holder that is not valid any more.
		/// </summary>
		private const string TESTMANAGER_PLACEHOLDER_LIBRARY = "TestManager";

		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		/// <summary>
		/// Builders wait here between CreateTestPou and AddTestPouMethods, first in, first out;
		/// each builder is removed by the one AddTestPouMethods call that consumes it.
		/// </summary>
		private readonly Queue<TestPouBuilder> m_testPouProductionLine = new Queue<TestPouBuilder>();

		public TestPouFactory()
		{
		}

		/// <summary>
		/// Aka data area.
		/// </summary>
		public Guid Namespace
		{
			get { return GUID_POUNAMESPACE; }
		}

		public string ObjectBaseName
		{
			get { return TEST_POU_PREFIX; }
		}

		public Type ObjectType
		{
			get { return typeof(IPOUObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return new[] { typeof(IVarDeclObject), typeof(IImplementationObject) }; }
		}

		public bool ValidateAttribute(string attributeValue, string attributeName, out string errorMessage)
		{
			return TestPouBuilder.ValidateAttribute(attributeValue, attributeName, out errorMessage);
		}

		public bool ValidatePouName(string pouName, out string errorMessage)
		{
			return TestPouBuilder.ValidatePouName(pouName, out errorMessage);
		}

		/// <summary>
		/// Accepts a null parent and any parent that implements IApplicationObject, checked by the
		/// interface's full name; every other parent is rejected.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject == null)
			{
				return true;
			}

			if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
			{
				return true;
			}

			return false;
		}

		public IObject CreateTestPou(ITestPouFactoryArguments arguments)
		{
			return MakeTestPOU(arguments);
		}


		/// <summary>
		/// Dequeue throws InvalidOperationException if no POU has been created beforehand. The
		/// builder is taken by queue order alone and is not matched to testPouObjectGuid.
		/// </summary>
		public void AddTestPouMethods(int nProjectHandle, Guid testPouObjectGuid)
		{
			TestPouBuilder builder = m_testPouProductionLine.Dequeue();
			foreach (TestPouBuilder.TestPouMethodWithName pouMethod in builder.BuiltTestPouMethods)
			{
				// Each method becomes a child object of the test POU, with a freshly generated
				// guid and the name the builder gave it.
				APEnvironment.ObjectMgr.AddObject(nProjectHandle, testPouObjectGuid, Guid.NewGuid(), pouMethod.TestPouMethod, pouMethod.Name, -1);
			}
		}

		/// <summary>
		/// Looks up the application that contains the test POU and adds the test manager library to
		/// it.
		/// </summary>
		public void AddOrUpdateRequiredLibraries(int nProjectHandle, Guid testPouObjectGuid)
		{
			Guid applicationGuid = Utilities.GetApplicationGuidOfObject(nProjectHandle, testPouObjectGuid);
			Utilities.AddTestManagerLibrary(nProjectHandle, applicationGuid);
		}


		private static TestPouBuilder CreateTestPouBuilder(ITestPouFactoryArguments arguments)
		{
			TestPouBuilder builder;

			// Only the two known test types get a builder; any other value throws
			// NotSupportedException before anything is queued.
			switch (arguments.ImplementationType)
			{
				case TestPouType.TmTestCase:
					builder = new TestPouBuilderForTmTestCase(arguments);
					break;
				case TestPouType.TmBaseMultiTest:
					builder = new TestPouBuilderForTmBaseMultiTest(arguments);
					break;
				default:
					throw new NotSupportedException(string.Format("Don't know how to create a test implementation for {0}", arguments.ImplementationType));
			}

			return builder;
		}


		private IPOUObject MakeTestPOU(ITestPouFactoryArguments arguments)
		{
			TestPouBuilder builder = CreateTestPouBuilder(arguments);
			// Queued so that a later AddTestPouMethods call can add the methods this builder
			// collects, once the POU exists in the project.
			m_testPouProductionLine.Enqueue(builder);

			// Reset comes first, then the steps run in this order. For TM_TestCase,
			// BuildPouComments must come before BuildPouDeclaration, because the comment step
			// assigns the interface text and the declaration step appends to it.
			builder.Reset();
			builder.BuildPouComments();
			builder.BuildPouAttributes();
			builder.BuildPouDeclaration();
			builder.BuildPouImplementation();
			builder.BuildMandatoryDefaultMethods();
			builder.BuildOptionalDefaultMethods();

			// Only the POU is returned; its methods stay in the queued builder until
			// AddTestPouMethods adds them.
			return builder.BuiltTestPou;
		}
	}
}
