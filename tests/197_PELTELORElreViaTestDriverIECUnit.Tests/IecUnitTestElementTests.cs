using System;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace TestDriverIECUnitWin.Tests
{
    public class IecUnitTestElementTests
    {
        static readonly Guid TESTPOU_FACTORY = new Guid("42548C13-8E6D-4ABE-9C5E-A69C3B87A38C");
        static readonly Guid ASSERTION_FACTORY = new Guid("821A594F-0A82-4EBC-9118-7C15BFF96F94");
        static readonly Guid TESTMANAGER_EDITOR_CATEGORY = new Guid("{F2C5FFE9-0313-42e8-952B-424AE42150F5}");
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static T PlugIn<T>()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).Single();
        }

        static string Declaration(IObject pou) => ((ITextVarDeclObject)((IPOUObject)pou).Interface).TextDocument.Text;

        [Fact]
        public void ElementKeepsItsSettingsThroughTheScriptXml()
        {
            ITestScriptSequenceElementFactory factory = PlugIn<ITestScriptSequenceElementFactory>();
            var element = (ITestScriptIecUnitTest4)factory.CreateElement();
            element.Title = "Motion units";
            element.DeviceReadTimeout = 3000;
            element.SelectedCategories.Add("Motion");
            element.ExcludedFunctions.Add("SlowTest");
            element.Libraries.Add(PlugIn<ILibraryReferenceFactory>().CreateLibraryReference("AxisLib", "1.2.0.0", "Acme"));

            XmlElement root = new XmlDocument().CreateElement("root");
            ((ITestScriptSequenceElement2)element).Save(root);
            var copy = (ITestScriptIecUnitTest4)factory.CreateElement((XmlElement)root.FirstChild);

            Assert.Equal("Motion units", copy.Title);
            Assert.Equal(3000, copy.DeviceReadTimeout);
            Assert.Equal(new[] { "Motion" }, copy.SelectedCategories);
            Assert.Equal(new[] { "SlowTest" }, copy.ExcludedFunctions);
            Assert.Equal("AxisLib, 1.2.0.0 (Acme)", copy.Libraries.Single().ToString());
            Assert.Throws<ArgumentException>(() => factory.CreateElement(root));
        }

        [Fact]
        public void ConfigPageRefusesATimeoutTooLargeForANumber()
        {
            ITestScriptSequenceElementFactory factory = PlugIn<ITestScriptSequenceElementFactory>();
            ITestCaseConfiguratorPage page = factory.CreateConfigPages(factory.CreateElement()).Single();
            page.Control.Controls.Find("_tbDeviceReadTimeout", true).Single().Text = "99999999999";

            Assert.False(page.SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl));
            Assert.NotEmpty(stMessage);
        }

        [Fact]
        public void ObjectFactoriesCreateATestPouWithItsMethodsAndAnAssertion()
        {
            _ = s_host.Value;
            var testPous = ComponentManager.Singleton.CreateInstance<IObjectFactory>(TESTPOU_FACTORY);
            IObject pou = testPous.Create("pouname=MT_Axis", "implementationtype=TmBaseMultiTest", "testcategory=Motion", "adddefaultmethods=false");
            Assert.Contains("{attribute 'test' := 'multitest'}", Declaration(pou));
            Assert.Contains("FUNCTION_BLOCK MT_Axis EXTENDS TM_BaseMultiTest", Declaration(pou));

            int nProject = SystemInstances.Engine.Projects.CreateProject("iecunitwin" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid pouGuid = objectManager.AddObject(nProject, Guid.Empty, Guid.NewGuid(), pou, "MT_Axis", -1);
            testPous.ObjectCreated(nProject, pouGuid);
            Assert.Equal(new[] { "prvCyclicAction" }, objectManager.GetMetaObjectStub(nProject, pouGuid).SubObjectGuids
                .Select(g => objectManager.GetMetaObjectStub(nProject, g).Name));

            IObject assertion = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ASSERTION_FACTORY)
                .Create("funcname=AssertArrayInt", "datatype=INT", "implementationtype=ArrayBased");
            Assert.Contains("actual           : POINTER TO INT;", Declaration(assertion));
            Assert.Throws<ArgumentException>(() => testPous.Create("testcasetimeout=soon"));
        }

        [Fact]
        public void AddCommandIsOffAndRefusesWithoutAScriptEditor()
        {
            _ = s_host.Value;
            IStandardCommand add = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IStandardCommand).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IStandardCommand>(g))
                .Single(c => c.Category == TESTMANAGER_EDITOR_CATEGORY && c.Name == "Add IEC Unit Test");

            Assert.False(add.Enabled);
            Assert.Throws<BatchTooManyArgumentsException>(() => add.ExecuteBatch(new[] { "x" }));
            Assert.Throws<BatchInteractiveException>(() => add.ExecuteBatch(new string[0]));
        }
    }
}
