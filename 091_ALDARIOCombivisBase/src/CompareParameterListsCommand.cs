/*
 * Provides the "compare aldario_parameterlists" command, which opens a ParameterListComparer
 * window. The command is enabled whenever the primary project holds at least one parameter list.
 * When it is shown in a context menu, IsVisible saves up to two selected navigator objects of type
 * IPelteVia in fields, and ExecuteBatch later passes them to the comparer. IsVisible must
 * therefore run before ExecuteBatch for the selection to reach the window. Outside a context menu
 * the fields are cleared, so the comparer opens with no lists.
 */
using ALDARIO.Combivis.Base.ParameterList;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ALDARIO.Combivis.Utilities;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.NavigatorControl;

namespace ALDARIO.Combivis.Base
{
    [TypeGuid("{0C1E8DFC-5CA6-406E-B795-9E578069A3CB}")]
    class CompareParameterListsCommand : IStandardCommand
    {
        /// <summary>
        /// Written only by IsVisible and IsEnabledForContextMenu and read by ExecuteBatch. Either
        /// field may stay null.
        /// </summary>
        private IPelteVia _selectedParameterList1;
        private IPelteVia _selectedParameterList2;

        #region ICommand Members        

        public void AddedToUI(){}

        public string[] BatchCommand
        {
            get { return new string[] { "compare aldario_parameterlists" }; }
        }

        public Guid Category
        {
            get { return ALDARIOCommonConstants.GUID_ALDARIOCommandCategory; }
        }

        public string Description
        {
            get { return Properties.Resources.rsCompareParameterListsCommandName; }
        }

        public bool Enabled
        {
            get
            {
                // Copies the stubs into a list only to count them. A project with no parameter
                // lists disables the command.
                return (SystemInstances.Engine.Projects.PrimaryProject != null &&
                    new List<IMetaObjectStub>(ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllALDARIOParameterListStubs(SystemInstances.Engine.Projects.PrimaryProject.Handle)).Count > 0);
            }
        }

        /// <summary>
        /// Both fields are reset first, so a selection that fails the checks never leaves lists
        /// from an earlier call behind.
        /// </summary>
        private bool IsEnabledForContextMenu()
        {
            _selectedParameterList1 = null;
            _selectedParameterList2 = null;
            //only show/enable command if context menu is opened inside the navigator control
            if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl && SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes.Length >= 1 && SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes.Length <=2)
            {
                // Only the first and second selected nodes are looked at. Selecting three or more
                // nodes fails the check above, and the command is hidden.
                var node = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes[0].GetMetaObjectStub();

                if(typeof(IPelteVia).IsAssignableFrom(node.ObjectType))
                {
                    _selectedParameterList1 = SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object as IPelteVia;
                }


                if (SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes.Length > 1)
                {
                    node = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes[1].GetMetaObjectStub();

                    if (typeof(IPelteVia).IsAssignableFrom(node.ObjectType))
                    {
                        _selectedParameterList2 = SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid).Object as IPelteVia;
                    }
                }

                
            }
            // For example, selecting a parameter list and a folder sets list 1 and leaves list 2
            // null, and the command is shown. Selecting two folders leaves both null, and the
            // command is hidden.
            return _selectedParameterList1 != null || _selectedParameterList2 != null;
        }

        public void ExecuteBatch(string[] arguments)
        {
            //parameter list 1 or 2 can be null
            new ParameterListComparer(_selectedParameterList1, _selectedParameterList2).Show(SystemInstances.FrameForm);
        }

        public bool IsVisible(bool contextMenu)
        {
            if (contextMenu)
                return IsEnabledForContextMenu();
            // Clearing here keeps a selection saved from an earlier context menu out of a main
            // menu or toolbar call.
            _selectedParameterList1 = null;
            _selectedParameterList2 = null;
            return true;
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Properties.Resources.rsCompareParameterListsCommandName; }
        }        

        public void RemovedFromUI(){}

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }


        /// <summary>
        /// The arguments are just the command words and carry no selection, so the comparer opens
        /// with whatever the fields hold.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return BatchCommand;
        }

        #endregion
    }
}
