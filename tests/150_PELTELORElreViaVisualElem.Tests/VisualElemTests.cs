using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using Xunit;

namespace PELTELOR.ElreVia.VisualElem.Tests
{
    public class VisualElemTests
    {
        class Attributes : IAttributeList
        {
            readonly string[] _names;

            internal Attributes(params string[] names)
            {
                _names = names;
            }

            public bool HasAttribute(string stAttribute)
            {
                return _names.Contains(stAttribute);
            }
        }

        class Node : ITypeNode
        {
            public IAttributeList Attributes { get; set; }
        }

        class Tree : IDescriptionTree
        {
            public IEnumerable<ITypeNode> TypeNodes { get; set; }
        }

        static InputEventHelper EventsOf(GenericVisualElem elem)
        {
            Type type = typeof(ColorIconManager).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Obsolete.InputEventHelper");
            return (InputEventHelper)Activator.CreateInstance(type, elem);
        }

        [Fact]
        public void InputEventsAreListedOnlyForElementTypesWithInputsAndAnswersAreKeptPerProject()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IProjects projects = SystemInstances.Engine.Projects;
            projects.CreateProject("a.project", true);
            var noInputs = new GenericVisualElem("Lamp", new Tree { TypeNodes = new[] { new Node { Attributes = new Attributes("Output") } } });
            Assert.Empty(EventsOf(noInputs).AvailableEvents);
            Assert.Null(EventsOf(noInputs).MethodFromEvent("OnMouseDown"));

            // The answer for a type is kept (case-insensitively) until another project becomes primary.
            var sameTypeWithInputs = new GenericVisualElem("LAMP", new Tree { TypeNodes = new[] { new Node { Attributes = new Attributes("Input") } } });
            Type tool = typeof(ColorIconManager).Assembly.GetType("PELTELOR.ElreVia.VisualElem.Obsolete.InputInformationTool");
            object singleton = tool.GetProperty("Singleton").GetValue(null);
            Func<IVisualElem, bool> hasInputs = e => (bool)tool.GetMethod("HasConfigurableInputs").Invoke(tool.GetProperty("Singleton").GetValue(null), new object[] { e });
            Assert.False(hasInputs(sameTypeWithInputs));
            projects.CreateProject("b.project", true);
            Assert.NotSame(singleton, tool.GetProperty("Singleton").GetValue(null));
            Assert.True(hasInputs(sameTypeWithInputs));
            // The stand-in host has no compiled application, so no input signatures are found.
            Assert.Empty(EventsOf(sameTypeWithInputs).AvailableEvents);
        }

        [Fact]
        public void ColorIconsAreFilledFramedAndCached()
        {
            Icon icon = ColorIconManager.Singleton.GetIconFromColor(Color.Red, 16);
            Assert.Same(icon, ColorIconManager.Singleton.GetIconFromColor(Color.Red, 16));
            using (Bitmap bitmap = icon.ToBitmap())
            {
                Assert.Equal(new Size(16, 16), bitmap.Size);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(8, 8).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(15, 15).ToArgb());
            }
        }
    }
}
