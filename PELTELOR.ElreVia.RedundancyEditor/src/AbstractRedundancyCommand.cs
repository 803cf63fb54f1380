// Written for this build: base of the redundancy commands; the object a command works on is the one object selected in the
// primary project (batch argument: its guid).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Redundancy
{
    public abstract class AbstractRedundancyCommand : IStandardCommand2
    {
        public abstract string Name { get; }

        public abstract string Description { get; }

        public abstract string[] BatchCommand { get; }

        /// <summary>Runs the command on the object with this guid in the primary project.</summary>
        public abstract void Execute(Guid guidObject);

        public Guid Category => RedundancyCommandCategory.TypeGuid;

        public string ToolTipText => Description;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public virtual bool Enabled => SelectedObjectGuid() != Guid.Empty;

        public virtual bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => CreateBatchArguments(false);

        public string[] CreateBatchArguments(bool bInvokedByContextMenu)
        {
            Guid guid = SelectedObjectGuid();
            return guid == Guid.Empty ? null : new string[] { guid.ToString() };
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException(nameof(arguments));
            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            if (!Guid.TryParse(arguments[0], out Guid guidObject))
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(Guid).ToString());
            Execute(guidObject);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>The guid of the one object selected in the primary project, else Guid.Empty.</summary>
        protected static Guid SelectedObjectGuid()
        {
            IProject project = APEnvironment.Engine?.Projects?.PrimaryProject;
            ISVNode[] nodes = project?.SelectedSVNodes;
            return nodes != null && nodes.Length == 1 ? nodes[0].ObjectGuid : Guid.Empty;
        }
    }
}
