// Written for this build: the command that opens the memory view (not shipped with the part); batch "view memory".
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MemoryView
{
    [TypeGuid("{8C0D2E47-6B13-4F9A-A5D8-27E4B9F1C36A}")]
    public class MemoryViewCommand : IStandardCommand
    {
        static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        public string Name
        {
            get { return Strings.MemoryViewCommandName; }
        }

        public string Description
        {
            get { return Strings.MemoryViewCommandDescription; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return new[] { "view", "memory" }; }
        }

        public bool Enabled
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);
            IView view = APEnvironment.Engine.Frame.OpenView(MemoryViewFactory.TypeGuid, null);
            if (view != null)
                APEnvironment.Engine.Frame.ActiveView = view;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
