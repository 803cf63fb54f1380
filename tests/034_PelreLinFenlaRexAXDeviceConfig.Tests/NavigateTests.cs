using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>A view of the main window (a tool window of another plug-in), which the user moves between.</summary>
    public class TestView : UserControl, IView
    {
        public TestView(string caption) { Text = caption; }
    }

    [TypeGuid("{6A0C41E2-92D7-4B5F-8E13-0F7B2C9D5A61}")]
    public class PageAViewFactory : IViewFactory
    {
        public IView Create() => new TestView("Page A");
    }

    [TypeGuid("{6A0C41E2-92D7-4B5F-8E13-0F7B2C9D5A62}")]
    public class PageBViewFactory : IViewFactory
    {
        public IView Create() => new TestView("Page B");
    }

    /// <summary>Job: navigate backward and forward through the positions the user visited.</summary>
    public class NavigateTests
    {
        static readonly Guid BACKWARD = new Guid("{8F4DD3DD-E867-4A6B-A69B-98B0A55913D3}");
        static readonly Guid FORWARD = new Guid("{11E60358-4E33-4291-83A1-51D10FA321D1}");

        static void Visit(Type factory)
        {
            IFrame frame = SystemInstances.Engine.Frame;
            frame.ActiveView = frame.OpenView(((TypeGuidAttribute)factory.GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid, null);
            // What the navigation timer of the part does while the user works.
            NavigateForwardBackward.Navigator.Instance.SavePosition();
        }

        static string ActiveCaption => (SystemInstances.Engine.Frame.ActiveView as Control)?.Text;

        [Fact]
        public void SelectTabPage_SelectsThePageHoldingTheNamedControl_WhateverItsTabIndex()
        {
            var tabs = new TabControl();
            var general = new TabPage("General") { Name = "General", TabIndex = 1 };
            var rights = new TabPage("Rights") { Name = "Rights", TabIndex = 0 };
            tabs.TabPages.Add(general);
            tabs.TabPages.Add(rights);

            Assert.Same(rights, EventReplacer.NavigateService.SelectTabPage<TabPage>(tabs, "Rights"));
            Assert.Same(rights, tabs.SelectedTab);
        }

        [Fact]
        public void Backward_ReturnsToTheViewVisitedBefore_AndForwardGoesBackAgain()
        {
            Host.Start();
            NavigateForwardBackward.Navigator.Instance.ClearPosition();
            ICommand backward = SystemInstances.Engine.CommandManager.GetCommand(BACKWARD);
            var history = (IListCommand)backward;
            var forward = SystemInstances.Engine.CommandManager.GetCommand(FORWARD);
            Assert.Equal((false, false), (backward.Enabled, forward.Enabled));

            Visit(typeof(PageAViewFactory));
            Visit(typeof(PageBViewFactory));

            Assert.Equal((true, false), (backward.Enabled, forward.Enabled));
            Assert.Equal(new[] { "1. Page A" }, history.Subcommands);

            backward.ExecuteBatch(history.CreateBatchArguments(0));
            Assert.Equal("Page A", ActiveCaption);
            Assert.Equal((false, true), (backward.Enabled, forward.Enabled));

            forward.ExecuteBatch(new string[0]);
            Assert.Equal("Page B", ActiveCaption);
            Assert.Equal((true, false), (backward.Enabled, forward.Enabled));
        }
    }
}
