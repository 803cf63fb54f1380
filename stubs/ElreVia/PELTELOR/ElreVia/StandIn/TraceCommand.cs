// Stand-in of the host (IDE core) trace plug-in's command base: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A trace command of the host: it acts on the active trace, the trace editor that is the frame's active view (the trace
    /// plug-in sits above the host, so its editor's method is found by name). Without one (or another view) it does nothing.
    /// </summary>
    public abstract class TraceCommand : IStandardCommand
    {
        /// <summary>The category of the trace commands (the main window's "Trace" menu).</summary>
        static readonly Guid TRACE_CATEGORY = new Guid("{9D7F3B1E-5C2A-4E8B-A6D4-3F1B7C9E2A55}");

        readonly string _stAction;
        readonly string _stBatchWord;

        protected TraceCommand(string stAction, string stBatchWord)
        {
            _stAction = stAction;
            _stBatchWord = stBatchWord;
        }

        /// <summary>The frame's active view (customized trace commands read it from this base).</summary>
        protected static IView ActiveTrace
        {
            get { return SystemInstances.EngineOrNull?.Frame?.ActiveView; }
        }

        public Guid Category => TRACE_CATEGORY;

        public abstract string Name { get; }

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public string[] BatchCommand => new[] { "trace", _stBatchWord };

        public bool Enabled => ActiveTrace?.GetType().GetMethod(_stAction, Type.EmptyTypes) != null;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        /// <summary>Runs the action (Start, Stop, DownloadTrace) of the active trace editor.</summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments != null && arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            IView trace = ActiveTrace;
            trace?.GetType().GetMethod(_stAction, Type.EmptyTypes)?.Invoke(trace, null);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
