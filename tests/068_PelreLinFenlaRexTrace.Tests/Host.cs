using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TraceObject;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>The program as the tests run it: the host started once; each test makes its own primary project.</summary>
    static class Host
    {
        static Host()
        {
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
        }

        /// <summary>A new primary project with an application (known to the online manager, logged in or not) and a trace below it.</summary>
        internal static Project NewProject(bool loggedIn = false)
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N") + ".project"), true);
            Guid application = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            var online = new OnlineApplication(application, Guid.Empty, null);
            if (!loggedIn)
                online.Logout();
            var onlineManager = (PELTELOR.ElreVia.StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            onlineManager.AttachApplication(online);
            Guid trace = SystemInstances.ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), new TraceObjectType(), "Trace", -1);
            return new Project(project.Handle, application, trace);
        }
    }

    class Project
    {
        internal readonly int Handle;
        internal readonly Guid Application;
        internal readonly Guid Trace;

        internal Project(int handle, Guid application, Guid trace) { Handle = handle; Application = application; Trace = trace; }

        internal IMetaObject TraceObject => SystemInstances.ObjectMgr.GetObjectToRead(Handle, Trace);
    }

    /// <summary>The host trace editor as 068 reaches it (by member names): running state, start/stop, the packet name.</summary>
    class TraceEditorDouble : UserControl, IView, IEditor
    {
        readonly IMetaObject _trace;

        internal TraceEditorDouble(IMetaObject trace) { _trace = trace; }

        internal bool Running;
        internal int Starts, Stops, Downloads;

        public bool IsRunning() => Running;
        public void Start() { Running = true; Starts++; }
        public void Stop() { Running = false; Stops++; }
        public void DownloadTrace() => Downloads++;
        string GetPacketName() => "Trace";
        bool PeriodicRefreshActive => Running;

        public void Save(bool bCommit) { }
        public Guid ObjectGuid => _trace.ObjectGuid;
        public int ProjectHandle => _trace.ProjectHandle;
        public IMetaObject GetObjectToRead() => _trace;
        public IMetaObject GetObjectToModify() => _trace;
    }

    /// <summary>The base of the host's trace commands as 068 reaches it: the static ActiveTrace (here the editor the test opened).</summary>
    abstract class HostTraceCommandBase
    {
        internal static object Editor;
        static object ActiveTrace => Editor;
    }
}

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>The host's start/stop trace command (its base holds the active trace) as the customized commands wrap it.</summary>
    class HostTraceCommandDouble : HostTraceCommandBase, PELTELOR.ElreVia.Core.Commands.IStandardCommand
    {
        public Guid Category => Guid.Empty;
        public string Name => "Trace";
        public string Description => "Trace";
        public string ToolTipText => "Trace";
        public System.Drawing.Icon SmallIcon => null;
        public System.Drawing.Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "trace", "start" };
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(params string[] arguments) { }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
    }
}

namespace PelreLin.FenlaRex.Trace.Tests
{
    /// <summary>A recorded signal of the host trace as 068's saver reads it (by member names): name, buffer, chunks of samples.</summary>
    class SignalDouble
    {
        internal SignalDouble(string name, params (ulong time, double value)[] samples)
        {
            VariableName = name;
            Buffer = new BufferDouble(samples);
        }

        public string VariableName { get; }
        public BufferDouble Buffer { get; }

        internal class BufferDouble
        {
            readonly StoreDouble m_store;

            internal BufferDouble((ulong time, double value)[] samples)
            {
                m_store = new StoreDouble(samples);
                NewestTimeStamp = samples.Length == 0 ? 0 : samples[samples.Length - 1].time;
            }

            public ulong NewestTimeStamp { get; }
        }

        class StoreDouble
        {
            readonly System.Collections.Generic.List<System.Collections.Generic.List<SampleDouble>> m_chunks;

            internal StoreDouble((ulong time, double value)[] samples)
            {
                var chunk = new System.Collections.Generic.List<SampleDouble>();
                foreach (var sample in samples)
                    chunk.Add(new SampleDouble { TimeStamp = sample.time, Value = sample.value });
                m_chunks = new System.Collections.Generic.List<System.Collections.Generic.List<SampleDouble>> { chunk };
            }
        }

        class SampleDouble
        {
            public ulong TimeStamp { get; set; }
            public double Value { get; set; }
        }
    }
}
