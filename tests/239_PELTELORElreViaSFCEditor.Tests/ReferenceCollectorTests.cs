using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace PELTELOR.ElreVia.SFCEditor.Tests
{
    public class ReferenceCollectorTests
    {
        static readonly Assembly Part = Assembly.Load("239_PELTELORElreViaSFCEditor");

        // Collects the references of a chart of the POU "Chart", whose sub-objects are the action Main1 and the
        // transition T1; Act is a POU of its own; Missing exists nowhere.
        static string[] Collect(bool bEmbeddedOnly)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProject = new Random().Next(1000, int.MaxValue);
            Guid guidChart = objectMgr.AddObject(nProject, Guid.Empty, Guid.Empty, new PlainObject(), "Chart");
            Guid guidMain = objectMgr.AddObject(nProject, guidChart, Guid.Empty, new PlainObject(), "Main1");
            Guid guidT1 = objectMgr.AddObject(nProject, guidChart, Guid.Empty, new PlainObject(), "T1");
            Guid guidAct = objectMgr.AddObject(nProject, Guid.Empty, Guid.Empty, new PlainObject(), "Act");
            var chart = new Segment(
                new Step("main1", " ", "", "Act"),
                new Transition(" T1 "),
                new Branch(new Segment(new Macro(new Segment(new Step("Missing", "", ""), new Jump())))));
            Type modeType = Part.GetType("PELTELOR.ElreVia.SFCEditor.ObjectsCollectorMode");
            object collector = Activator.CreateInstance(Part.GetType("PELTELOR.ElreVia.SFCEditor.SFCEmbeddedObjectsReferenceCollector"),
                nProject, guidChart, Enum.Parse(modeType, "All"), bEmbeddedOnly);

            chart.Accept((SFCObject.ISFCElementVisitor)collector);

            var guidNames = new[] { guidMain, guidT1, guidAct }.ToDictionary(g => g, g => objectMgr.GetMetaObjectStub(nProject, g).Name);
            guidNames[Guid.Empty] = "-";
            return ((IEnumerable)collector.GetType().GetProperty("References").GetValue(collector)).Cast<object>()
                .Select(r => string.Format("{0} {1} {2}", r.GetType().GetProperty("RefType").GetValue(r), r.GetType().GetProperty("Name").GetValue(r),
                    guidNames[(Guid)r.GetType().GetProperty("ObjectGuid").GetValue(r)]))
                .ToArray();
        }

        [Fact]
        public void EmbeddedOnly_CollectsTheActionsAndTransitionsThatAreSubObjectsOfTheChart()
        {
            Assert.Equal(new[] { "StepMain main1 Main1", "Transition T1 T1" }, Collect(true));
        }

        [Fact]
        public void AllReferences_AlsoKeepsTheActionsThatAreNotEmbedded()
        {
            Assert.Equal(new[] { "StepMain main1 Main1", "Association Act Act", "Transition T1 T1", "StepMain Missing -" }, Collect(false));
        }
    }
}
