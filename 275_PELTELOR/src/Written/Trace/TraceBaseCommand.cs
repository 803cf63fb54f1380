// Written for this build: the base of the trace editor's commands (name, category, batch run on the active trace editor).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>A command of the trace editor: it works on the trace editor that is the frame's active view.</summary>
    public abstract class TraceBaseCommand : IStandardCommand
    {
        /// <summary>The command category of the trace editor's commands.</summary>
        public static readonly Guid TRACE_CATEGORY = new Guid("{9D7F3B1E-5C2A-4E8B-A6D4-3F1B7C9E2A55}");

        readonly string _stName;
        readonly string _stDescription;
        readonly string[] _batchCommand;
        readonly Icon _icon;

        protected TraceBaseCommand(string stName, string stDescription, int nImageIndex, string[] batchCommand, Icon icon)
        {
            _stName = stName;
            _stDescription = stDescription;
            ImageIndex = nImageIndex;
            _batchCommand = batchCommand;
            _icon = icon;
        }

        /// <summary>The index of the command's picture in the trace editor's toolbar.</summary>
        public int ImageIndex { get; }

        /// <summary>The trace editor that is the frame's active view; null when another view (or none) is active.</summary>
        protected ITraceEditor ActiveTrace
        {
            get { return SystemInstances.EngineOrNull?.Frame?.ActiveView as ITraceEditor; }
        }

        public Guid Category => TRACE_CATEGORY;

        public string Name => _stName;

        public string Description => _stDescription;

        public string ToolTipText => _stDescription;

        public Icon SmallIcon => _icon;

        public Icon LargeIcon => _icon;

        public string[] BatchCommand => _batchCommand;

        public virtual string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            DoExecuteBatch(arguments ?? new string[0]);
        }

        protected abstract void DoExecuteBatch(string[] arguments);

        public virtual void AddedToUI()
        {
        }

        public virtual void RemovedFromUI()
        {
        }

        bool IStandardCommand.Enabled => ((IStandardCommand)this).IsVisible(false) && EnabledCore;

        bool IStandardCommand.IsVisible(bool bContextMenu) => IsVisibleCore(bContextMenu);

        /// <summary>Whether the command can run now (a command that implements IStandardCommand itself answers there).</summary>
        protected virtual bool EnabledCore => ActiveTrace != null;

        protected virtual bool IsVisibleCore(bool bContextMenu) => Helper.CommandHelper.TraceInFrontOrActiveForContextMenu(bContextMenu);
    }
}
