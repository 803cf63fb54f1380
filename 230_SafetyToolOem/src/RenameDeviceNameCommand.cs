/*
 * Context-menu command that renames a selected device whose first device property has the
 * identification "00CE 3810". It is enabled only while exactly one node is selected in the primary
 * project and that node matches. Running it goes through the batch interface: CreateBatchArguments
 * turns the selection into a project handle and an object GUID, and ExecuteBatch validates and
 * parses them before passing the GUID to an ISafetyOnlineController created by GUID.
 */
namespace SafetyToolOem
{
    using System;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Safety;

    [TypeGuid("{dabad244-7e71-48a1-9c34-aeacbf71f821}")]
    public class RenameDeviceNameCommand : IStandardCommand
    {
        /// <inheritdoc/>
        public Guid Category
        {
            get 
            { 
               return ElreviaGuids.CommandCategories.DeviceCommandCategoryGuid; 
            }
        }

        /// <inheritdoc/>
        public string Name
        {
            get 
            { 
                return Strings.RenameDeviceNameCommand_Name; 
            }
        }
 
        public string Description 
        { 
            get 
            { 
                return Strings.RenameDeviceNameCommand_Description;
            } 
        }

        /// <inheritdoc/>
        public string ToolTipText 
        { 
            get { return null; } 
        }

        /// <inheritdoc/>
        public Icon SmallIcon 
        { 
            get { return null; }
        }

        /// <inheritdoc/>
        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <inheritdoc />
        public string[] BatchCommand 
        {
            get 
            { 
                // Splitting on spaces yields the two-part command {"rename", "device-name"}, which
                // is also handed to the batch exceptions below.
                const string BatchCommand = "rename device-name";
                var command = BatchCommand.Split(' ');
                return command;
            }
        }

        /// <inheritdoc />
        public bool Enabled
        {
            get
            {
                var result = GetSelectedSafetyCpu() != null;
                return result;
            }
        }

        /// <inheritdoc />
        public bool IsVisible(bool bContextMenu)
        {
            // Visible only when asked for a context menu; any other placement gets false.
            return bContextMenu;
        }

        /// <inheritdoc />
        public void AddedToUI()
        {
        }

        /// <inheritdoc />
        public void RemovedFromUI()
        {
        }

        /// <inheritdoc />
        public string[] CreateBatchArguments()
        {
            var node = GetSelectedSafetyCpu();
            if (node != null)
            {
                var arguments = new[] { node.ProjectHandle.ToString(), node.ObjectGuid.ToString() };
                return arguments;
            }

            // Without a valid selection an empty array is returned, which ExecuteBatch rejects
            // with BatchTooFewArgumentsException.
            return new string[0];
        }

        /// <inheritdoc />
        public void ExecuteBatch(string[] arguments)
        {
            int projectHandle = -1;
            Guid deviceGuid;

            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Exactly two arguments are required, in the order CreateBatchArguments produces them:
            // project handle first, then device GUID.
            if (arguments.Length < 2)
            {
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 2);
            }

            if (arguments.Length > 2)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 2);
            }

            if (!int.TryParse(arguments[0], out projectHandle))
            {
                throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, typeof(int).Name);
            }

            if (!Guid.TryParse(arguments[1], out deviceGuid))
            {
                throw new BatchWrongArgumentTypeException(this.BatchCommand, 1, typeof(Guid).Name);
            }

            // A new controller instance is requested from the component manager by GUID each time
            // the command runs.
            var safetyService = ComponentManager.Singleton.CreateInstance<ISafetyOnlineController>(new Guid("{7b8d4b11-d0b6-4f27-94c8-06f56b439ab1}"));

            safetyService.RenameSafetyDevice(deviceGuid, false);
        }

        private static ISVNode GetSelectedSafetyCpu()
        {
            // A null primary project is treated as an empty selection, so the method returns null.
            var selectedNodes = AP.Projects.PrimaryProject?.SelectedSVNodes ?? new ISVNode[0];
            if (selectedNodes.Length == 1)
            {
                var node = selectedNodes.First();
                // Only the first IDeviceProperty of the node's meta object stub is examined; a
                // node without one yields null, and the comparison below is then false.
                var lastDevice = node.GetMetaObjectStub().Properties.OfType<IDeviceProperty>().FirstOrDefault();

                var selectedIsSafetyNode =
                    lastDevice?.DeviceIdentification.Id == "00CE 3810";
                if (!selectedIsSafetyNode)
                {
                    return null;
                }

                return node;
            }

            return null;
        }
    }
}
