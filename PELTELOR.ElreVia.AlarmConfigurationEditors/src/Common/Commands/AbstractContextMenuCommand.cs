// Written for this build: part of 116's own code that was not shipped: the base of its commands (shown in the context menu of its editors).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands
{
    internal abstract class AbstractContextMenuCommand : IStandardCommand
    {
        /// <summary>The category of the alarm configuration's commands (this build's own id).</summary>
        internal static readonly Guid CATEGORY = new Guid("{8B2E4C71-3D95-4A0F-B6E2-7C19D04F5A38}");

        public virtual Guid Category
        {
            get { return CATEGORY; }
        }

        public abstract string Name { get; }

        public abstract string Description { get; }

        public virtual string ToolTipText
        {
            get { return Name; }
        }

        public virtual Icon SmallIcon
        {
            get { return null; }
        }

        public virtual Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public abstract string[] BatchCommand { get; }

        /// <summary>The arguments asked of the user (none by default).</summary>
        public virtual string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public abstract void ExecuteBatch(params string[] arguments);

        public virtual bool Enabled
        {
            get { return true; }
        }

        public abstract bool IsVisible(bool bContextMenu);

        public virtual void AddedToUI()
        {
        }

        public virtual void RemovedFromUI()
        {
        }
    }
}
