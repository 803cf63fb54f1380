using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PouObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace PELTELOR.ElreVia.TaskEditor.Tests
{
    public class ParameterWindowTests
    {
        class ParamInstance : IParamInstance
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }

        class ParamInstanceList : IParamInstanceList
        {
            readonly List<IParamInstance> _items;
            public ParamInstanceList(params string[] names) { _items = names.Select(n => (IParamInstance)new ParamInstance { Name = n, Value = "" }).ToList(); }
            public int Count => _items.Count;
            public IParamInstance this[int nIndex] => _items[nIndex];
            public IEnumerator GetEnumerator() => _items.GetEnumerator();
        }

        class Task : ITaskObject
        {
            public IMetaObject MetaObject { get; set; }
            public IParamInstanceList EventParameters { get; } = new ParamInstanceList("Event");
            public IParamInstanceList IntervalParameters { get; } = new ParamInstanceList("Interval");
            public IParamInstanceList ExternalEventParameters { get; } = new ParamInstanceList("ExternalEvent");
            public IParamInstanceList FreewheelingParameters { get; } = new ParamInstanceList("Freewheeling");
            // Members the task interface of the stand-in host gained for part 034 (not used here).
            public string Name => "Task";
            public KindOfTask KindOf { get; set; }
            public string Interval { get; set; }
            public string IntervalUnit { get; set; }
            public string Priority { get; set; }
            public string ExternalEvent { get; set; }
            public IPouObjectList POUs => null;
            public IPouObject CreatePOU(string stName) => throw new System.NotSupportedException();
            public IWatchdog Watchdog => null;
        }

        /// <summary>Each page shows its own list of the task; a value edited in the page goes into that list.</summary>
        [Fact]
        public void PagesShowAndEditTheirParameterListOfTheTask()
        {
            var task = new Task();
            var pages = new TaskParameterWindow[] { new EventParameterWindow(), new IntervalParameterWindow(), new ExternalEventParameterWindow(), new FreewheelingParameterWindow() };
            var lists = new[] { task.EventParameters, task.IntervalParameters, task.ExternalEventParameters, task.FreewheelingParameters };

            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].Task = task;
                Assert.Same(lists[i], pages[i].Instances);

                var grid = pages[i].Controls.OfType<DataGridView>().Single();
                Assert.Equal(lists[i][0].Name, grid.Rows[0].Cells[0].Value);
                grid.Rows[0].Cells[1].Value = "T#" + (i + 1) + "ms";
                Assert.Equal("T#" + (i + 1) + "ms", lists[i][0].Value);
            }
        }
    }
}
