using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TestDriverIECUnitTest;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace TestDriverIECUnit.Tests
{
    public class IecUnitTestGenerationTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The one plug-in of the interface, as the host's injection finds it.</summary>
        static T PlugIn<T>()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).Single();
        }

        static string Declaration(IObject pou) => ((ITextVarDeclObject)((IPOUObject)pou).Interface).TextDocument.Text;

        class PouArguments : ITestPouFactoryArguments
        {
            public TestPouType ImplementationType { get; set; }
            public string TestPouName { get; set; } = "";
            public string TestCaseName { get; set; } = "";
            public string[] TestCategories { get; set; } = new string[0];
            public ulong TestCaseTimeout { get; set; }
            public bool AddDefaultMethods { get; set; }
            public bool AddImplementationTemplate { get; set; }
            public bool AddExplanatoryComments { get; set; }
            public string TestCaseGroup { get; set; } = "";
            public string TestCaseGroupTimeout { get; set; } = "";
        }

        class AssertionArguments : IAssertionFunctionFactoryArguments
        {
            public AssertionFunctionType ImplementationType { get; set; }
            public string AssertionFunctionName { get; set; } = "";
            public bool AddImplementationTemplate { get; set; }
            public bool AddExplanatoryComments { get; set; }
            public string Datatype { get; set; } = "";
            public string AssertType { get; set; } = "";
        }

        [Fact]
        public void TestPouIsGeneratedWithItsAttributesAndGetsItsMethodsInTheProject()
        {
            ITestPouFactory factory = PlugIn<ITestPouFactory>();
            IObject pou = factory.CreateTestPou(new PouArguments
            {
                ImplementationType = TestPouType.TmTestCase, TestPouName = "TC_Motor", TestCategories = new[] { "Motion", "Axis" },
                TestCaseTimeout = 5000, AddDefaultMethods = true
            });

            string stDeclaration = Declaration(pou);
            Assert.Contains("{attribute 'test'}", stDeclaration);
            Assert.Contains("{attribute 'testcategory' := 'Motion,Axis'}", stDeclaration);
            Assert.Contains("{attribute 'testcasetimeout' := '5000'}", stDeclaration);
            Assert.Contains("FUNCTION_BLOCK TC_Motor EXTENDS TM_TestCase", stDeclaration);

            int nProject = SystemInstances.Engine.Projects.CreateProject("iecunit" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid pouGuid = objectManager.AddObject(nProject, Guid.Empty, Guid.NewGuid(), pou, "TC_Motor", -1);
            factory.AddTestPouMethods(nProject, pouGuid);
            string[] methods = objectManager.GetMetaObjectStub(nProject, pouGuid).SubObjectGuids
                .Select(g => objectManager.GetMetaObjectStub(nProject, g).Name).ToArray();
            Assert.Equal(new[] { "Execute", "Setup", "Teardown", "Abort" }, methods);
        }

        /// <summary>
        /// The test manager library is added to the application of a test POU: the library manager is stored with the
        /// placeholder redirected to the library.
        /// </summary>
        [Fact]
        public void AddingTheTestManagerLibrary_StoresTheLibraryManagerWithItsRedirection()
        {
            ITestPouFactory factory = PlugIn<ITestPouFactory>();
            int nProject = SystemInstances.Engine.Projects.CreateProject("iecunit" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid appGuid = objectManager.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            var libMan = new LibManObject();
            Guid libManGuid = objectManager.AddObject(nProject, appGuid, Guid.NewGuid(), libMan, "Library Manager", -1);
            Guid pouGuid = objectManager.AddObject(nProject, appGuid, Guid.NewGuid(), factory.CreateTestPou(new PouArguments { ImplementationType = TestPouType.TmTestCase, TestPouName = "TC_Lib" }), "TC_Lib", -1);
            string stStored = null;
            ObjectModifiedEventHandler modified = (sender, e) => { if (e.ObjectGuid == libManGuid) stStored = libMan.GetRedirectedPlaceholderResolution("TestManager"); };
            objectManager.ObjectModified += modified;
            try
            {
                factory.AddOrUpdateRequiredLibraries(nProject, pouGuid);
            }
            finally
            {
                objectManager.ObjectModified -= modified;
            }

            Assert.Equal("#TestManager", libMan[0].Name);
            Assert.Equal("Test Manager IEC Unit Test, 5.0.0.0 (Intern)", stStored);
        }

        [Fact]
        public void TestPouWithAQuoteInItsCategoryIsRefused()
        {
            ITestPouFactory factory = PlugIn<ITestPouFactory>();
            Assert.Throws<PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration.IecUnitTestPouFactoryException>(() =>
                factory.CreateTestPou(new PouArguments { ImplementationType = TestPouType.TmBaseMultiTest, TestPouName = "MT", TestCategories = new[] { "it's" } }));
        }

        [Fact]
        public void AssertionFunctionIsGeneratedForTheDataType()
        {
            IObject assertion = PlugIn<IAssertionFunctionFactory>().CreateAssertionFunction(new AssertionArguments
            {
                ImplementationType = AssertionFunctionType.FunctionSingleValueBased, AssertionFunctionName = "AssertEqualInt",
                Datatype = "INT", AddImplementationTemplate = true
            });

            Assert.Contains("FUNCTION AssertEqualInt : BOOL", Declaration(assertion));
            Assert.Contains("expected : INT;", Declaration(assertion));
            Assert.Contains("AssertEqualInt := (expected = actual);", ((ISTImplementationObject)((IPOUObject)assertion).Implementation).TextDocument.Text);
            Assert.Equal(POULevel.Application, ((IPOUObject)assertion).Level);
        }

        [Fact]
        public void UnitTestAttributesCheckTheirValues()
        {
            var attributes = PlugIn<IAttributeProvider>().ProvidedAttributes.ToDictionary(a => a.Name);
            var timeout = (ICheckedAttribute)attributes["testcasetimeout"];
            string stError;

            Assert.True(timeout.CheckValue("100", AttributeScope.Variable, null, null, out stError));
            Assert.False(timeout.CheckValue("0", AttributeScope.Variable, null, null, out stError));
            Assert.Contains("testcasetimeout", stError);
            Assert.False(((ICheckedAttribute)attributes["test"]).CheckValue("", AttributeScope.Variable, null, null, out stError));
        }

        [Fact]
        public void LibraryReferenceShowsNameVersionAndCompany()
        {
            ILibraryReference reference = PlugIn<ILibraryReferenceFactory>().CreateLibraryReference("IecUnit", "1.0.0.0", "Acme");
            Assert.Equal("IecUnit, 1.0.0.0 (Acme)", reference.ToString());
        }
    }
}
