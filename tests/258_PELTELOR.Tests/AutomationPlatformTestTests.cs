using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.AutomationPlatform;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDrvAutomationPlatform.Tests
{
    public class AutomationPlatformTestTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid TESTMANAGER_EDITOR_CATEGORY = new Guid("{F2C5FFE9-0313-42e8-952B-424AE42150F5}");
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static IEnumerable<T> PlugIns<T>()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<T>(g));
        }

        static ITestScriptSequenceElementFactory Factory()
        {
            return PlugIns<ITestScriptSequenceElementFactory>().Single(f => f.TagName == "DotNetUnitTest");
        }

        [Fact]
        public void ElementKeepsAssembliesAndCategoryFilterThroughTheScriptXml()
        {
            ITestScriptSequenceElementFactory factory = Factory();
            var element = (ITestScriptAutomationPlatformTest)factory.CreateElement();
            element.Title = "Smoke";
            element.Assemblies.Add("Tests/Smoke.dll # nightly");
            element.CategoryFilterEnabled = true;
            element.Categories.Add("Motion");

            XmlElement root = new XmlDocument().CreateElement("root");
            ((PELTELOR.ElreVia.TestDrvAutomationPlatform.AutomationPlatformTest)element).Save(root);
            var copy = (ITestScriptAutomationPlatformTest)factory.CreateElement((XmlElement)root.FirstChild);

            Assert.Equal("Smoke", copy.Title);
            Assert.Equal(new[] { "Tests/Smoke.dll # nightly" }, copy.Assemblies);
            Assert.True(copy.CategoryFilterEnabled);
            Assert.False(copy.IncludeEmptyCategory);
            Assert.Equal(new[] { "Motion" }, copy.Categories);
            Assert.Throws<ArgumentException>(() => factory.CreateElement(root));
            root.FirstChild.AppendChild(root.OwnerDocument.CreateElement("Libraries"));
            Assert.Throws<InvalidTestElementNameException>(() => factory.CreateElement((XmlElement)root.FirstChild));
        }

        [Fact]
        public void AddCommandAppendsAnElementToTheSelectedScriptAsOneUndoableStep()
        {
            _ = s_host.Value;
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            var sequence = new Sequence();
            var script = new Script { TestScriptSequence = sequence };
            var editor = new ScriptEditor { Selected = new Selected { Element = script, IsRoot = true } };
            engine.Frame.ActiveView = editor;
            try
            {
                IStandardCommand add = PlugIns<IStandardCommand>()
                    .Single(c => c.Category == TESTMANAGER_EDITOR_CATEGORY && c.Name == "Add Automation Platform Test");
                Assert.True(add.Enabled);
                add.ExecuteBatch(new string[0]);

                Assert.IsAssignableFrom<ITestScriptAutomationPlatformTest>(sequence.Single());
                editor.Undo.Single().Undo();
                Assert.Empty(sequence);

                editor.Selected = new Selected { Element = script, IsRoot = false };
                Assert.False(add.Enabled);
                Assert.Throws<BatchExecutionException>(() => add.ExecuteBatch(new string[0]));
            }
            finally
            {
                engine.Frame.ActiveView = null;
            }
        }

        [Fact]
        public void ExampleAssemblyOffersStandaloneCasesAndAFactoryOfThree()
        {
            Type[] types = typeof(PELTELOR.ElreVia.TestDrvAutomationPlatform.AutomationPlatformTestFactory).Assembly.GetTypes();
            var standalone = types.Where(t => typeof(IStandaloneAutomationPlatformTestCase).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IAutomationPlatformTestCase)Activator.CreateInstance(t)).ToList();
            var factory = (IAutomationPlatformTestCaseFactory)Activator.CreateInstance(types.Single(t => typeof(IAutomationPlatformTestCaseFactory).IsAssignableFrom(t)));

            Assert.Equal(new[] { "Example", "ExampleWithFailure", "inactiveElements" }, standalone.Select(t => t.Title).OrderBy(t => t, StringComparer.Ordinal));
            Assert.Equal("ExampleOk", standalone.Single(t => t.Title == "Example").Execute(null));
            Assert.False(standalone.Single(t => t.Title == "inactiveElements").Active);
            Assert.Equal("This is an expected Warning",
                Assert.Throws<TestFailedException>(() => standalone.Single(t => t.Title == "ExampleWithFailure").Execute(null)).Message);
            Assert.Equal(3, factory.Count());
            Assert.All(factory, t => Assert.Equal(new[] { "Example", "Multi" }, t.Categories));
            Assert.All(factory, t => Assert.Equal("", t.Execute(null)));
        }

        [Fact]
        public void WithoutASignedActivatorTheElementNeitherRunsNorOffersItsPage()
        {
            ITestScriptSequenceElementFactory factory = Factory();
            IExternalTestScriptSequenceElement element = factory.CreateElement();

            Assert.False(APActivator.Singleton.CheckForActiveActivator());
            Assert.Throws<TestPreconditionsException>(() => factory.Runner.Execute(element, null, null));
            Assert.Empty(factory.CreateConfigPages(element));
        }

        /// <summary>An element that names a plug-in by its guid, run behind the activator check: a plug-in the profile does not hold is reported by its name.</summary>
        [Fact]
        public void APlugInNotInTheProfileIsReportedByItsName()
        {
            _ = s_host.Value;
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            var element = (PELTELOR.ElreVia.TestDrvAutomationPlatform.AutomationPlatformTest)Factory().CreateElement();
            string stPlugIn = Guid.NewGuid().ToString();
            element.Assemblies.Add(stPlugIn);
            var runner = new Runner();
            var context = new PELTELOR.ElreVia.TestDrvAutomationPlatform.AutomationPlatformTestContext("Plug-ins", element, runner, null);

            context.GetType().GetMethod("Execute", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(context, null);

            Assert.Contains(Tuple.Create(TestState.Error, "The plugin " + stPlugIn + " is not part of the profile."), runner.Exits);
        }

        class Runner : ITestScriptRunner
        {
            public readonly List<Tuple<TestState, string>> Exits = new List<Tuple<TestState, string>>();
            public bool Canceled { get { return false; } }
            public bool Skip { get; set; }
            public ITestAction OnTestActionEnter(string stRunner, string stVerb, string stTitle, string stDescription = null) { return null; }
            public ITestScriptTestCase OnTestCaseEnter(string stTitle) { return null; }
            public void OnTestStepExit(ITestScriptAcceptor testStep, TestState state, string stTestInfo, ITestReportArguments reportArgs = null) { Exits.Add(Tuple.Create(state, stTestInfo)); }
        }

        class ScriptEditor : IView, ITestScriptEditor
        {
            public ITestScriptSelectedElement Selected;
            public readonly List<IUndoableAction> Undo = new List<IUndoableAction>();
            public ITestScriptSelectedElement[] GetSelectedElements() { return new[] { Selected }; }
            public bool IsFocusOnScriptTree { get { return true; } }
            public void AddUndoAction(IUndoableAction action) { Undo.Add(action); }
        }

        class Selected : ITestScriptSelectedElement
        {
            public object Element { get; set; }
            public object Parent { get; set; }
            public bool IsRoot { get; set; }
        }

        class Script : ITestScript
        {
            public ITestScriptInformation Information { get { return null; } }
            public ITestScriptSequence TestScriptSequence { get; set; }
        }

        /// <summary>A script sequence that creates an external element by the factory of its type, as the test manager does.</summary>
        class Sequence : ITestScriptSequence2
        {
            readonly List<ITestScriptSequenceElement> _elements = new List<ITestScriptSequenceElement>();
            public int Count { get { return _elements.Count; } }
            public ITestScriptSequenceElement this[int nIndex] { get { return _elements[nIndex]; } }
            public ITestScriptSequenceElement Add(int nIndex, Type typeElement)
            {
                ITestScriptSequenceElement element = PlugIns<ITestScriptSequenceElementFactory>().First(f => typeElement.IsAssignableFrom(f.ElementType)).CreateElement();
                Add(nIndex, element);
                return element;
            }
            public void Add(int nIndex, ITestScriptSequenceElement element) { _elements.Insert(nIndex < 0 ? _elements.Count : nIndex, element); }
            public int IndexOf(ITestScriptSequenceElement element) { return _elements.IndexOf(element); }
            public void Remove(ITestScriptSequenceElement element) { _elements.Remove(element); }
            public void RemoveAt(int nIndex) { _elements.RemoveAt(nIndex); }
            public void Clear() { _elements.Clear(); }
            public IEnumerator<ITestScriptSequenceElement> GetEnumerator() { return _elements.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
            public ITestScriptTestCase AddTestCase(int nIndex, string stTitle) { throw new NotSupportedException(); }
            public ITestScriptCall AddCall(int nIndex, string stName, Version version) { throw new NotSupportedException(); }
            public ITestScriptChoose AddChoose(int nIndex) { throw new NotSupportedException(); }
            public ITestScriptGroup AddGroup(int nIndex) { throw new NotSupportedException(); }
            public ITestScriptRepeat AddRepeat(int nIndex) { throw new NotSupportedException(); }
            public ITestScriptAssign AddAssign(int nIndex) { throw new NotSupportedException(); }
            public void Move(int nSourceIndex, int nDestinationIndex) { throw new NotSupportedException(); }
            public event SequenceElementEventHandler ElementAdded { add { } remove { } }
            public event SequenceElementEventHandler ElementRemoved { add { } remove { } }
        }
    }
}
