using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.UI.OE;
using PELTELOR.ElreVia.UI.SE;
using PELTELOR.ElreVia.CommandFramework;
using PELTELOR.ElreVia.UI.Online;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceAccess;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    #region Insert New Steps

    /// <summary>
    /// Commandhandler for inserting new sequence steps
    /// </summary>
    [TypeGuid("{1A10A0D9-DEEE-4A5B-9460-8E7B8534BD44}")]
    internal class MSECmdAddStepAfter : MSEStandardCommand, IListCommand
    {
        /// <summary>
        /// The list is filled by Subcommands and read by index in ExecuteBatch, so the menu text
        /// order and list order must stay the same.
        /// </summary>
        private IList<Pair<IModule, string>> m_ModuleList = new List<Pair<IModule, string>>();       //!< List of all compatible modules and their names
        private int m_iSelectedModuleIndex = -1;                                                     //!< index of the selected compatible module
        private IModuleInstance m_LastSelectedInstance;                                              //!< last selected module instance to which the new module should be attached

        /// <summary>
        /// Executes the command in batch mode and records the command in the command recorder or script command. 
        /// </summary>
        public string[] CreateBatchArguments(int nIndex)
        {
            // The chosen menu index is stored here and used by ExecuteBatch against the list as it
            // was last built.
            m_iSelectedModuleIndex = nIndex;
            return new string[] { };  // as the enabled and checked state do not change, nothing is recorded!
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get { return MSEStrings.Cmd_AddAfter; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get { return MSEStrings.Cmd_AddAfter_Desc; }
        }

        /// <summary>
        /// Tooltip text of the command
        /// </summary>
        public string ToolTipText
        {
            get { return MSEStrings.Cmd_AddAfter_Desc; }
        }

        /// <summary>
        /// Small icon for the command
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Large icon for the command
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Is the command enabled or disabled.
        /// </summary>
        /// <returns>
        /// true is the command is enabled
        /// </returns>
        public bool Enabled
        {
            get
            {
                // if the list is null, there are no compatible modules, therefore we disable the command
                return m_ModuleList != null;
            }
        }

        /// <summary>
        /// Is the command visible or not.
        /// </summary>
        /// <param name="bContextMenu">command in context menu</param>
        /// <returns>true is the command is visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Reading Subcommands rebuilds the module list and the target instance as a side
            // effect, so visibility must be asked before execution.
            return bContextMenu && Subcommands.Length != 0;
        }

        /// <summary>
        /// Executes the command and changes the value of Checked and RadioChecked to the next state.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // A negative index means no entry was chosen since construction.
            if (m_iSelectedModuleIndex < 0 || m_ModuleList == null) // no compatible module exists or module is not compatible
                return;

            IModuleStepEditor MSE;        //!< Module step editor object
            IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

            if (MIE == null)
                return;

            // module step editor
            if (MSE == null)
                return;

            // sequence is compiled
            if (MSE.IsOnline)
                return;

            // The target is set only when Subcommands found at least one compatible module.
            if (m_LastSelectedInstance == null)
                return;

            IModuleInstanceObject LastSelectedMio = null;       //!< Last selected object which is used as a parent object for the new inserted module
            // The stored instance is resolved again in the primary project, because it may no
            // longer exist; null skips the insert.
            LastSelectedMio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_LastSelectedInstance.InstanceGuid);

            if (LastSelectedMio != null)
            {
                Guid InsertedGuid = System.Guid.Empty;

                // Add new module
                using (new MSEEditWrapper(MSE))
                {
                    // The insert runs inside the edit wrapper, which is disposed before the undo
                    // action is registered.
                    InsertedGuid = AddSubModule(LastSelectedMio);
                }

                // An empty Guid means nothing was inserted, so no undo action is added.
                if (InsertedGuid != System.Guid.Empty)
                {
                    // create undo redo action to remove the new added module if the undo command is called
                    IUndoableAction RedUndo = RemoveModuleAction.GenAction(InsertedGuid, MSE, true);
                    MSE.UndoManager.AddAction(RedUndo);

                    // The view is centred on the step that was clicked, not on the new step.
                    MSE.GetSequenceStep(LastSelectedMio).Cell.CenterViewToCell();
                }
            }
        }
        /// <summary>
        /// Adds new sub module to the module instance object with the selected module
        /// </summary>
        /// <param name="mio">module instance object to which new sub module should be added</param>
        /// <returns>guid of the inserted module</returns>
        public Guid AddSubModule(IModuleInstanceObject mio)
        {

            // Overwrite parent object and parent index depending of the selected parent object and it's attributes
            if (MSEH.IsBranch(mio.Parent) || MSEH.IsParallel(mio.Parent) || MSEH.IsParallel(mio) || MSEH.IsBranch(mio) || MSEH.IsRoot(mio))
            {
                // For a branch, parallel or root step, or a step inside a branch or parallel, the
                // new step goes first inside the clicked step's own compatible slot.
                IModule newModule = m_ModuleList[m_iSelectedModuleIndex].first;
                // The compatible slot is looked up among the clicked step's slots, then resolved
                // by its instance Guid in the primary project.
                IModuleSlotObject2 parentSlotObject = (IModuleSlotObject2)OH.Resolve<IModuleSlotObject2>(Common.PrimaryProject().Handle, ((object)MSEH.GetCompatibleSlot(newModule, mio.Slots) as ISlotInstance2).InstanceGuid);
                IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(Common.PrimaryProject().Handle, mio.InstanceGuid);

                // new child at the top of the sub modules
                return ModuleStepExtension.ComposerH.ModuleHelpers.AddSubModuleAtIndex(newModule.ModuleName, newModule, 0, parentSlotObject, parent);
            }
            else
            {
                IModule newModule = m_ModuleList[m_iSelectedModuleIndex].first;
                // Otherwise the new step becomes a sibling inside the same parent slot.
                IModuleSlotObject parentSlotObject = mio.ParentSlotObject;
                IMetaObjectStub parent = null;
                // A step without a parent gets a null parent stub.
                if (mio.Parent != null)
                    parent = APEnvironment.ObjectMgr.GetMetaObjectStub(Common.PrimaryProject().Handle, mio.Parent.InstanceGuid);

                // Insertion at childIndex + 1 puts the new step directly after the clicked one;
                // for example index 2 gives index 3.
                int childIndex = parentSlotObject.GetChildIndex(mio.InstanceGuid);

                // add new module
                Guid InsertedGuid = ModuleStepExtension.ComposerH.ModuleHelpers.AddSubModuleAtIndex(newModule.ModuleName, newModule, childIndex + 1, parentSlotObject, parent);

                return InsertedGuid;
            }
        }

        /// <summary>
        /// Subcommands of the command. Only valid in the main comand, not in the subcommands.
        /// </summary>
        public string[] Subcommands
        {
            get
            {

                IModuleStepEditor MSE;        //!< Module step editor object
                IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

                if (MIE == null)
                    return new string[] { };

                // module step editor
                if (MSE == null)
                    return new string[] { };

                // sequence is compiled
                if (MSE.IsOnline)
                    return new string[] { };

                // Only a right click on a step cell builds the list; any other cell gives no
                // subcommands.
                if (MSE.RightClickedCell != null && MSE.RightClickedCell is IMSECell)
                {
                    // The list is cleared on each call, so old entries from an earlier right click
                    // never stay.
                    m_ModuleList.Clear();

                    IModuleInstance mio = (MSE.RightClickedCell as IMSECell).Sequence.Instance;

                    // get all compatible module for the given module instance object
                    foreach (IModule module in MSEH.GetCompatibleModules(mio as IModuleInstance, MIE, true))
                    {
                        // add module to the list   
                        m_ModuleList.Add(new Pair<IModule, string>(module, module.ModuleName));
                    }

                    // no compatible module found
                    if (m_ModuleList.Count == 0)
                        return new string[] { };

                    // The target is stored only after at least one compatible module was found.
                    m_LastSelectedInstance = (MSE.RightClickedCell as IMSECell).Sequence.Instance;
                }
                else
                    return new string[] { };

                // sort all compatible modules in alphabetically order based on also comparing every char
                Fun.StableSort<Pair<IModule, string>>((Pair<IModule, string> a, Pair<IModule, string> b) =>
                {
                    // Names are compared with the default string comparison, and the stable sort
                    // keeps the found order for equal names.
                    return a.second.CompareTo(b.second);
                }, m_ModuleList);

                string[] ReturnList = new string[m_ModuleList.Count];

                for (int i = 0; i < m_ModuleList.Count; i++)
                {
                    ReturnList[i] = m_ModuleList[i].second;
                }
                return ReturnList;
            }
        }
    }
    #endregion

    #region Set Reference
    /// <summary>
    /// Commandhandler for setting a reference
    /// </summary>
    [TypeGuid("{9732EA69-46EC-47A9-807E-C952D98426F6}")]
    internal class MSECmdSetRef : MSEStandardCommand, IListCommand
    {
        /// <summary>
        /// Entries pair each compatible instance with its qualified path; the path text is what the
        /// menu shows.
        /// </summary>
        private IList<Pair<IModuleInstance, DPath>> m_ModuleInstanceList = new List<Pair<IModuleInstance, DPath>>()/*!< a list containing all new instancen and qualified names that are compatible with the selected referencecell in alphabetical order if they are not in the module itself*/;                                                     //!< List of all compatible modules and their names
        private int m_iSelectedModuleInstanceIndex = -1;                                                     //!< index of the selected compatible module
        private IMSERefCell m_LastSelectedRefCell;                                                   //!< last selected reference cell to which a module instance should be set

        /// <summary>
        /// Executes the command in batch mode and records the command in the command recorder or script command. 
        /// </summary>
        public string[] CreateBatchArguments(int nIndex)
        {
            // The index refers to the sorted list built by the last Subcommands call.
            m_iSelectedModuleInstanceIndex = nIndex;
            return new string[] { };  // as the enabled and checked state do not change, nothing is recorded!
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get { return MSEStrings.Cmd_SetRef; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get { return MSEStrings.Cmd_SetRef_Desc; }
        }

        /// <summary>
        /// Tooltip text of the command
        /// </summary>
        public string ToolTipText
        {
            get { return MSEStrings.Cmd_SetRef_Desc; }
        }

        /// <summary>
        /// Small icon for the command
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Large icon for the command
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Is the command enabled or disabled.
        /// </summary>
        /// <returns>
        /// true is the command is enabled
        /// </returns>
        public bool Enabled
        {
            get
            {
                // if the list is null, there are no compatible modules, therefore we disable the command
                return m_ModuleInstanceList != null;
            }
        }

        /// <summary>
        /// Is the command visible or not.
        /// </summary>
        /// <param name="bContextMenu">command in context menu</param>
        /// <returns>true is the command is visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && Subcommands.Length != 0;
        }

        /// <summary>
        /// Executes the command and changes the value of Checked and RadioChecked to the next state.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (m_iSelectedModuleInstanceIndex < 0 || m_ModuleInstanceList == null) // no compatible module exists or module is not compatible
                return;

            IModuleStepEditor MSE;        //!< Module step editor object
            IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

            if (MIE == null)
                return;

            // module step editor
            if (MSE == null)
                return;

            // sequence is compiled
            if (MSE.IsOnline)
                return;

            if (m_LastSelectedRefCell == null)
                return;

            IModuleInstanceObject mioNew;               // new module instance object 
            IModuleSlotObject msotSlot;                 // slot object with tthe referenced module instance
            IModuleReferenceObject moRef;               // reference object
            // get parent object for the new sub module
            IMetaObjectStub Mis = APEnvironment.ObjectMgr.GetMetaObjectStub(Common.PrimaryProject().Handle, ((IModuleInstance)m_LastSelectedRefCell.ModuleInstanceObject).InstanceGuid);

            // The slot of the reference cell is resolved again by its instance Guid in the primary
            // project.
            msotSlot = OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, ((object)m_LastSelectedRefCell.Slot as ISlotInstance2).InstanceGuid);
            // The index is not checked against the list length, so the list must not change
            // between Subcommands and execution.
            mioNew = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_ModuleInstanceList[m_iSelectedModuleInstanceIndex].first.InstanceGuid);
            moRef = m_LastSelectedRefCell.Reference;

            // Setting the reference, including any undo handling, is done by this helper.
            MSEH.SetReference(Mis, msotSlot, mioNew, moRef, MIE, MSE);
        }

        /// <summary>
        /// Subcommands of the command. Only valid in the main comment, not in the subcommands.
        /// </summary>
        public string[] Subcommands
        {
            get
            {
                IModuleStepEditor MSE;        //!< Module step editor object
                IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

                if (MIE == null)
                    return new string[] { };

                // module step editor
                if (MSE == null)
                    return new string[] { };

                // sequence is compiled
                if (MSE.IsOnline)
                    return new string[] { };
                // Only a reference cell builds the instance list.
                if (MSE.RightClickedCell != null && MSE.RightClickedCell is IMSERefCell)
                {
                    m_ModuleInstanceList.Clear();

                    // Get all compatible module instances
                    foreach (IModuleInstance nMio in MSEH.GetCompatibleModuleInstances((ISlotInstance)((MSE.RightClickedCell as IMSERefCell).Slot), MIE))
                    {
                        // Create new module instance pair, with module isntance and qualifiedname
                        m_ModuleInstanceList.Add(new Pair<IModuleInstance, DPath>(nMio, MSEH.GetQualifiedModuleInstancePath(nMio)));
                    }

                    // No compatible module found
                    if (m_ModuleInstanceList.Count == 0)
                        return new string[] { };

                    // Save last selected reference cell which should be set to a new module instance
                    m_LastSelectedRefCell = (MSE.RightClickedCell as IMSERefCell);

                    // Get path to selected reference cell
                    // Get the guid of the toplevel parent, so we can sort out those modules that have the same toplevel parent
                    Guid gdTop = MSEH.GetToplevelParent(((IEditor)MIE).ProjectHandle, (MSE.RightClickedCell as IMSERefCell).ModuleInstanceObject.MetaObject.ObjectGuid);
                    // The path of the instance that holds the reference is used to weigh each
                    // candidate by path depth.
                    DPath pathMIO = MSEH.GetQualifiedModuleInstancePath((MSE.RightClickedCell as IMSERefCell).ModuleInstanceObject);

                    // Sort all compatible module instances by sequence from unrelevant to current referenced instances
                    // Secondly, all relevant instance are sorted alphabetically 
                    Fun.StableSort<Pair<IModuleInstance, DPath>>((Pair<IModuleInstance, DPath> x, Pair<IModuleInstance, DPath> y) =>
                    {
                        // Same part?
                        // Indicates, that both instances are sub modules of the current uppermost sub module
                        Guid GdXTop, GdYTop;
                        // The top-level parent is looked up for both entries on every comparison.
                        GdXTop = MSEH.GetToplevelParent(((IEditor)MIE).ProjectHandle, x.first.InstanceGuid);
                        GdYTop = MSEH.GetToplevelParent(((IEditor)MIE).ProjectHandle, y.first.InstanceGuid);

                        // Instances under the same top-level parent as the reference come before
                        // all others.
                        if (GdXTop == gdTop && GdYTop != gdTop)
                            return -1;
                        if (GdXTop != gdTop && GdYTop == gdTop)
                            return 1;

                        // Both instances are siblings, or not in path, so sort them by qualifiedname

                        // Sort by the difference of the number of path components to the mio path.
                        int mathX, mathY;
                        // The depth difference to the reference path decides next.
                        mathX = pathMIO.NumComponents - x.second.NumComponents;
                        mathY = pathMIO.NumComponents - y.second.NumComponents;

                        if (mathX - mathY != 0)
                            return mathY - mathX;

                        // sort lexical
                        for (int i = 0; i < (x.second.NumComponents < y.second.NumComponents ? x.second.NumComponents : y.second.NumComponents); i++)
                        {
                            // Equal depth falls back to component by component comparison,
                            // ignoring case.
                            int result = String.Compare(x.second.Components[i], y.second.Components[i], StringComparison.InvariantCultureIgnoreCase);

                            if (result != 0)
                                return result;
                        }
                        // When all shared components match, the entries count as equal and the
                        // stable sort keeps their order.
                        return 0;
                    }, m_ModuleInstanceList);

                }
                else
                    return new string[] { };

                string[] ReturnList = new string[m_ModuleInstanceList.Count];

                for (int i = 0; i < m_ModuleInstanceList.Count; i++)
                {
                    // The menu shows the qualified path text of each instance.
                    ReturnList[i] = (m_ModuleInstanceList[i].second).ToString();
                }
                return ReturnList;
            }
        }
    }

    #endregion

    #region Show all References

    /// <summary>
    /// Commandhandler for turning visibility of references on or off
    /// </summary>
    [TypeGuid("{55F525EB-FA9B-402D-BBFB-47CE9394C46B}")]
    internal class MSECmdAllRefsVisible : MSEStandardCommand, IToggleCommand
    {
        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get { return MSEStrings.Cmd_ShowAllRef; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get { return MSEStrings.Cmd_ShowAllRef_Desc; }
        }

        /// <summary>
        /// Tooltip text of the command
        /// </summary>
        public string ToolTipText
        {
            get { return MSEStrings.Cmd_ShowAllRef_Desc; }
        }

        /// <summary>
        /// Small icon for the command
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Large icon for the command
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Command is enabled in the offline-view or is disabled if it is an online-view
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Toggling references is possible only while the sequence is offline.
                return IsMSEOfflineActiveView();
            }
        }

        /// <summary>
        /// Command is visible everywhere except in the context menu
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // This command is shown only outside the context menu.
            return !bContextMenu;
        }

        /// <summary>
        /// Command is no radio command
        /// </summary>
        public bool RadioCheck
        {
            get { return false; }
        }
        /// <summary>
        /// Returns the boolean value which is responsible for visible or invisible references
        /// </summary>
        public bool Checked
        {
            get { return MSEH.AllRefsVisible; }
        }

        /// <summary>
        /// Returns empty batch argument list
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
        /// <summary>
        /// Executes the command, and toggles the visibility of references and 
        /// repaints the module instance editor
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // The setting is toggled first, so it changes even when no sequence editor is active.
            MSEH.AllRefsVisible = !MSEH.AllRefsVisible;
            IModuleStepEditor MSE;
            IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE);

            if (MIE != null && MSE != null)
            {
                // The reload redraws the view with the new setting and puts the focus back on the
                // editor.
                if (MIE.SelectedEditorFactory.SubeditorGuid == MSEH.GUID_MSESUBEDITOR)
                {
                    ((IEditor)MIE).Reload(); // to set the focus back to the ModuleInstanceEditor
                }
            }
        }

    }
    #endregion

    #region Insert New Steps 2.Level
    /// <summary>
    /// Commandhandler for inserting new sequence steps
    /// </summary>
    [TypeGuid("{AD75E779-432D-442F-92C5-43077C17C7D6}")]
    internal class MSECmdAddStepAfterClosed : MSEStandardCommand, IListCommand
    {
        private IList<Pair<IModule, string>> m_ModuleList = new List<Pair<IModule, string>>();       //!< List of all compatible modules and their names
        private int m_iSelectedModuleIndex = -1;                                                     //!< index of the selected compatible module
        private IModuleInstance m_LastSelectedInstance;                                              //!< last selected module instance to which the new module should be attached

        /// <summary>
        /// Executes the command in batch mode and records the command in the command recorder or script command. 
        /// </summary>
        public string[] CreateBatchArguments(int nIndex)
        {
            m_iSelectedModuleIndex = nIndex;
            return new string[] { };  // as the enabled and checked state do not change, nothing is recorded!
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get { return MSEStrings.Cmd_AddAfterClose; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get { return MSEStrings.Cmd_AddAfterClose_Desc; }
        }

        /// <summary>
        /// Tooltip text of the command
        /// </summary>
        public string ToolTipText
        {
            get { return MSEStrings.Cmd_AddAfterClose_Desc; }
        }

        /// <summary>
        /// Small icon for the command
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Large icon for the command
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Is the command enabled or disabled.
        /// </summary>
        /// <returns>
        /// true is the command is enabled
        /// </returns>
        public bool Enabled
        {
            get
            {
                // if the list is null, there are no compatible modules, therefore we disable the command
                return m_ModuleList != null;
            }
        }

        /// <summary>
        /// Is the command visible or not.
        /// </summary>
        /// <param name="bContextMenu">command in context menu</param>
        /// <returns>true is the command is visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu && Subcommands.Length != 0;
        }

        /// <summary>
        /// Executes the command and changes the value of Checked and RadioChecked to the next state.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (m_iSelectedModuleIndex < 0 || m_ModuleList == null) // no compatible module exists or module is not compatible
                return;

            IModuleStepEditor MSE;        //!< Module step editor object
            IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

            if (MIE == null)
                return;

            // module step editor
            if (MSE == null)
                return;

            // sequence is compiled
            if (MSE.IsOnline)
                return;

            if (m_LastSelectedInstance == null)
                return;

            IModuleInstanceObject LastSelectedMio = null;       //!< Last selected object which is used as a parent object for the new inserted module
            // The new step is inserted after the grandparent of the clicked step, the branch or
            // parallel step that holds it.
            LastSelectedMio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_LastSelectedInstance.Parent.Parent.InstanceGuid);

            if (LastSelectedMio != null)
            {
                Guid InsertedGuid = System.Guid.Empty;

                // Add new module
                using (new MSEEditWrapper(MSE))
                {
                    // The grandparent is always placed as a sibling at childIndex + 1, after the
                    // closed branch.
                    InsertedGuid = AddSubModule(LastSelectedMio);
                }

                if (InsertedGuid != System.Guid.Empty)
                {
                    // create undo redo action to remove the new added module if the undo command is called
                    IUndoableAction RedUndo = RemoveModuleAction.GenAction(InsertedGuid, MSE, true);
                    MSE.UndoManager.AddAction(RedUndo);

                    // The view is centred on the branch or parallel step after the insert.
                    MSE.GetSequenceStep(LastSelectedMio).Cell.CenterViewToCell();
                }
            }
        }
        /// <summary>
        /// Adds new sub module to the module instance object with the selected module
        /// </summary>
        /// <param name="mio">module instance object to which new sub module should be added</param>
        /// <returns>guid of the inserted module</returns>
        public Guid AddSubModule(IModuleInstanceObject mio)
        {
            
            // The module list contains the selected compatible module with the given module instance object
            // Overwrite parent object depending of the selected parent object
            IModule newModule = m_ModuleList[m_iSelectedModuleIndex].first;
            IModuleSlotObject parentSlotObject = mio.ParentSlotObject;
            IMetaObjectStub parent = null;
            if (mio.Parent != null)
                parent = APEnvironment.ObjectMgr.GetMetaObjectStub(Common.PrimaryProject().Handle, mio.Parent.InstanceGuid);

            // The grandparent must lie in a parent slot, otherwise this lookup has no parent slot
            // to use.
            int childIndex = parentSlotObject.GetChildIndex(mio.InstanceGuid);

            // Add new module
            Guid InsertedGuid = ModuleStepExtension.ComposerH.ModuleHelpers.AddSubModuleAtIndex(newModule.ModuleName, newModule, childIndex + 1, parentSlotObject, parent);

            return InsertedGuid;
        }

        /// <summary>
        /// Subcommands of the command. Only valid in the main comment, not in the subcommands.
        /// </summary>
        public string[] Subcommands
        {
            get
            {
                IModuleStepEditor MSE;        //!< Module step editor object
                IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

                if (MIE == null)
                    return new string[] { };

                // module step editor
                if (MSE == null)
                    return new string[] { };

                // sequence is compiled
                if (MSE.IsOnline)
                    return new string[] { };

                if (MSE.RightClickedCell != null && MSE.RightClickedCell is IMSECell)
                {
                    IModuleInstance Instance = (MSE.RightClickedCell as IMSECell).Sequence.Instance;
                    // Clearing first leaves an empty list when the step is not inside a branch, so
                    // no subcommands are shown then.
                    m_ModuleList.Clear();

                    // Modules are listed only when the grandparent is a parallel or branch step,
                    // so inserting after a closed branch is offered only inside one.
                    if (Instance.Parent != null && (MSEH.IsParallel(Instance.Parent.Parent) || MSEH.IsBranch(Instance.Parent.Parent)))
                    {
                        // get all compatible module for the given module instance
                        foreach (IModule module in MSEH.GetCompatibleModules(Instance as IModuleInstance, MIE, false))
                        {
                            // add module to the list   
                            m_ModuleList.Add(new Pair<IModule, string>(module, module.ModuleName));
                        }
                        // no compatible module found
                        if (m_ModuleList.Count == 0)
                            return new string[] { };

                        // The target is the clicked step; ExecuteBatch moves to its grandparent.
                        m_LastSelectedInstance = Instance;
                    }
                }
                else
                    return new string[] { };

                // sort all compatible modules in alphabetically order based on also comparing every char
                Fun.StableSort<Pair<IModule, string>>((Pair<IModule, string> a, Pair<IModule, string> b) =>
                {
                    return a.second.CompareTo(b.second);
                }, m_ModuleList);

                string[] ReturnList = new string[m_ModuleList.Count];

                for (int i = 0; i < m_ModuleList.Count; i++)
                {
                    ReturnList[i] = m_ModuleList[i].second;
                }

                return ReturnList;
            }
        }
    }
    #endregion

    #region Edit Comment

    /// <summary>
    /// Commandhandler for editing a comment
    /// </summary>
    [TypeGuid("{09B025B6-2BD0-4153-8F5B-AFFA3EDA88FB}")]
    internal class MSECmdAddComment : MSEStandardCommand, IStandardCommand
    {
        /// <summary>
        /// Set as a side effect of Enabled, and used as the step that gets the comment.
        /// </summary>
        private IModuleInstanceObject m_LastSelectedMIO;       //!< Last selected object which is used as a parent object for the new inserted module

        /// <summary>
        /// Executes the command in batch mode and records the command in the command recorder or script command. 
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get { return MSEStrings.Cmd_AddComment; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get { return MSEStrings.Cmd_AddComment_Desc; }
        }

        /// <summary>
        /// Tooltip text of the command
        /// </summary>
        public string ToolTipText
        {
            get { return MSEStrings.Cmd_AddComment_Desc; }
        }

        /// <summary>
        /// Small icon for the command
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Large icon for the command
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Is the command enabled or disabled.
        /// </summary>
        /// <returns>
        /// true is the command is enabled
        /// </returns>
        public bool Enabled
        {
            get
            {
                IModuleStepEditor MSE;        //!< Module step editor object
                IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

                if (MIE == null)
                    return false;

                // module step editor
                if (MSE == null)
                    return false;

                // sequence is compiled
                if (MSE.IsOnline)
                    return false;

                // A null or non-step cell leaves the command disabled.
                if (MSE.RightClickedCell is IMSECell)
                {
                    IModuleInstanceObject LastSelectedMio = null;       //!< Last selected object
                    LastSelectedMio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, (MSE.RightClickedCell as IMSECell).Sequence.Instance.InstanceGuid);
                    if (LastSelectedMio != null)
                    {
                        // The resolved object is stored here so ExecuteBatch works on the step
                        // that was right-clicked.
                        m_LastSelectedMIO = LastSelectedMio;

                        // Current cell is a sequence 
                        // Command is enabled, if the current step object has no comment and comments are activated
                        return MSEH.GetCurrentComment(LastSelectedMio) == "" && MSEConstantOptions.ShowComment;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Is the command visible or not.
        /// </summary>
        /// <param name="bContextMenu">command in context menu</param>
        /// <returns>true is the command is visible</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // command is visible
            return bContextMenu && Enabled;
        }

        /// <summary>
        /// Executes the command in batch mode and records the command in the command recorder or script command. 
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            IModuleStepEditor MSE;        //!< Module step editor object
            IModuleInstanceEditor MIE = MIEActiveViewEditor(out MSE); //!< Module instance editor object of the current view

            if (MIE == null)
                return;

            // module step editor
            if (MSE == null)
                return;

            // sequence is compiled
            if (MSE.IsOnline)
                return;

            // The stored object comes from the last Enabled check; without one nothing happens.
            if (m_LastSelectedMIO != null)
            {
                // add empty comment to the current instance data, this action is undo- and redoable
                GenericObjAction<IModuleInstanceObject> act = new GenericObjAction<IModuleInstanceObject>(MSE, Common.PrimaryProject().Handle, m_LastSelectedMIO.InstanceGuid,
                delegate(IModuleInstanceObject mIOW)
                {
                    ((mIOW as IModuleInstance).GetInstanceData(ModuleStepExtension.SPrefix, MSEInstanceDataFactory.m_sDataID) as IMSEInstanceData).SequenceStepComment = MSEStrings.Cmd_AddComment_NewComment; ;
                },
                delegate(IModuleInstanceObject mIOW)
                {
                    ((mIOW as IModuleInstance).GetInstanceData(ModuleStepExtension.SPrefix, MSEInstanceDataFactory.m_sDataID) as IMSEInstanceData).SequenceStepComment = "";
                }, "Change Parameter", "Undo Change Parameter");
                // The action runs once here, then is added to the undo list so undo can reverse
                // it.
                act.Redo();
                MSE.UndoManager.AddAction(act);
            }
        }
    }
    #endregion
}
