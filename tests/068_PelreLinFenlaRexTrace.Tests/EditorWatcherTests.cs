using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Trace.EditorWatcher;
using Xunit;

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>The watcher base that hands each matching view's page to one shared event replacer.</summary>
    public class EditorWatcherTests
    {
        class Page : UserControl, IView
        {
            internal Page() { Name = "Page"; }
        }

        class AnyView : IEditorWatcherSubscriber
        {
            public bool GetMatch(IView view) => true;
            public bool GetMatch(IObject @object) => true;
        }

        class Replacer : IEventReplacer, IDisposable
        {
            internal static readonly List<Replacer> Made = new List<Replacer>();
            internal bool Initialized, Disposed;
            internal readonly List<Control> Replaced = new List<Control>();

            public Replacer() { Made.Add(this); }
            public void Initialize() => Initialized = true;
            public void ReplaceEvent(Control control) { if (Initialized && !Disposed) Replaced.Add(control); }
            public void Dispose() => Disposed = true;
        }

        class Watcher : BaseDisposableSubscriber<AnyView, Replacer>
        {
            protected override string TargetEditorPageName => "Page";
            internal void Close(Page page) => HandleControlDestroyed(page, EventArgs.Empty);
            internal void Open(Page page) { OnViewOpened(page); ReplaceEvent(page); }
        }

        [Fact]
        public void ClosingOneOfTwoViews_KeepsTheReplacer_AndAViewOpenedAfterTheLastClose_GetsAnInitializedOne()
        {
            Host.NewProject(); // the host started: the watcher registers with its editor publisher
            Replacer.Made.Clear();
            var watcher = new Watcher();
            watcher.OnAllSystemInstancesAvailable();
            Page first = new Page(), second = new Page(), third = new Page();
            watcher.Open(first);
            watcher.Open(second);
            Replacer shared = Assert.Single(Replacer.Made);
            Assert.Equal(new Control[] { first, second }, shared.Replaced);

            watcher.Close(first);
            Assert.False(shared.Disposed);
            watcher.Close(second);
            Assert.True(shared.Disposed);

            watcher.Open(third);
            Assert.Equal(2, Replacer.Made.Count);
            Assert.Equal(new Control[] { third }, Replacer.Made[1].Replaced);
            watcher.Dispose();
        }
    }
}
