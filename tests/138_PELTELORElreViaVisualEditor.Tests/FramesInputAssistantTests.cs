using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace PELTELOR.ElreVia.VisualEditor.Tests
{
    public class FramesInputAssistantTests
    {
        class Visualization : IVisualObject
        {
            public IMetaObject MetaObject { get; set; }
            public IVisualElemList VisualElemList { get; } = new VisualElemList();
            public System.Drawing.Size Size => System.Drawing.Size.Empty;
        }

        class Frame : IFrameInformation
        {
            public string[] ContainedVisualizations { get; set; }
        }

        static readonly Guid CategoryGuid = new Guid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}");

        static FramesInputAssistantTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        int _nProject;
        Guid _app;

        public FramesInputAssistantTests()
        {
            _nProject = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
            _app = SystemInstances.ObjectMgr.AddObject(_nProject, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
        }

        // A visualization of the application with a frame (named after its visualizations) for each list of names given.
        void AddVisualization(string stName, params string[][] frames)
        {
            AddVisualizationBelow(_app, stName, frames);
        }

        void AddVisualizationBelow(Guid parent, string stName, params string[][] frames)
        {
            var visu = new Visualization();
            foreach (string[] contained in frames)
                visu.VisualElemList.Add(new GenericVisualElem("Frame", null) { InstanceName = "Frame" + string.Concat(contained), FrameInformation = new Frame { ContainedVisualizations = contained } });
            SystemInstances.ObjectMgr.AddObject(_nProject, parent, Guid.NewGuid(), visu, stName);
        }

        static string[] Paths(IInputAssistantItem[] items)
        {
            return items.Cast<FrameInputAssistantItem>()
                .SelectMany(item => new[] { (item.Selectable ? "* " : "") + item.QualifiedName }.Concat(Paths(item.GetItems())))
                .ToArray();
        }

        [Fact]
        public void Category_ListsTheFramesThatSwitchVisualizationsWithTheirPaths()
        {
            AddVisualization("Main", new[] { "A", "B" }, new[] { "A" });
            AddVisualization("A");
            AddVisualization("B");
            var category = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(CategoryGuid);

            IInputAssistantItem[] items = category.GetItems(true, _nProject, Guid.Empty);

            Assert.Equal("Frames in project", category.Name);
            Assert.Equal(new[] { "Main", "Main.FrameAB", "* Main.FrameAB" }, Paths(items));
        }

        [Fact]
        public void Category_AFrameInsideAFramedVisualizationGetsAnInstanceForEachPlaceItIsShown()
        {
            AddVisualization("Main", new[] { "A", "B" });
            AddVisualization("A", new[] { "C", "D" });
            AddVisualization("B");
            AddVisualization("C");
            AddVisualization("D");
            var category = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(CategoryGuid);

            Assert.Equal(new[] { "Main", "Main.FrameAB", "* Main.FrameAB", "A", "A.FrameCD", "* A.FrameCD", "* Main.FrameAB.A.FrameCD" },
                Paths(category.GetItems(true, _nProject, Guid.Empty)));
        }

        [Fact]
        public void Category_AFrameReachedThroughTwoFramesIsListedOnceWithAnInstanceForEach()
        {
            AddVisualization("Main", new[] { "A", "B" }, new[] { "A", "E" });
            AddVisualizationBelow(Guid.Empty, "A", new[] { "C", "D" }); // outside the application: no start visualization
            AddVisualization("B");
            AddVisualization("C");
            AddVisualization("D");
            AddVisualization("E");
            var category = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(CategoryGuid);

            Assert.Equal(new[] { "Main", "Main.FrameAB", "* Main.FrameAB", "Main.FrameAE", "* Main.FrameAE", "A", "A.FrameCD", "* Main.FrameAE.A.FrameCD", "* Main.FrameAB.A.FrameCD" },
                Paths(category.GetItems(true, _nProject, Guid.Empty)));
        }
    }
}
