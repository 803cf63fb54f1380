/*
 * Shows the module instance behind the right-clicked sequence cell in the structured view. The
 * cell's instance GUID is looked up as a node of that view, the view is opened and activated
 * through the engine frame, and the node becomes the only selection. ExecuteBatch repeats the
 * right-click check itself instead of relying on stored state.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.NavigatorControl;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Dialogs;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    [TypeGuidAttribute("{3EFC87A9-B0FB-43FF-AAD3-FB71A32A781C}")]
    class MSECmdSelectInstance : MSEStandardCommand, IStandardCommand
    {
        #region IStandardCommand Members

        public string Description
        {
            get { return ToolTipText; }
        }

        public bool Enabled
        {
            get 
            {
                IModuleStepEditor editor;
                // Only the out parameter is checked here, not the return value.
                MSEStandardCommand.MIEActiveViewEditor(out editor);
                if (editor == null || editor.RightClickedCell == null)
                    return false;

                return editor.RightClickedCell is IMSECell;
            }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return MSEStrings.Cmd_SelectInstance_Name; }
        }

        public Icon SmallIcon
        {
            // Returns the same null icon as LargeIcon.
            get { return LargeIcon; }
        }

        public string ToolTipText
        {
            get { return MSEStrings.Cmd_SelectInstance_Desc; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            IModuleStepEditor editor;
            MSEStandardCommand.MIEActiveViewEditor(out editor);
            if (editor == null || !(editor.RightClickedCell is IMSECell))
                return;

            IModuleInstance seq = ((IMSECell)editor.RightClickedCell).Sequence.Instance;
            // The node is looked up before any view is opened; if no node is found for the
            // instance, no view is opened.
            ISVNode node = MSESVH.GetStructuredView().GetNode(seq.InstanceGuid);

            IFrame frame = APEnvironment.Engine.Frame;

            if (frame != null && node != null)
            {
                // OpenView yields the structured view, which must also be an INavigatorControl to
                // accept a selection.
                IView svView = frame.OpenView(MSEH.GUID_MODULE_STRUCTURED_VIEW, string.Empty);
                INavigatorControl nc = svView as INavigatorControl;

                if (svView != null && nc != null)
                {
                    // Makes the view active, then replaces its selection with the single node.
                    frame.ActiveView = svView;
                    nc.SelectedSVNodes = new ISVNode[] { node };
                }
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Offered only in the context menu, and only while a sequence cell is right-clicked.
            return bContextMenu && Enabled;
        }

        #endregion
    }
}
