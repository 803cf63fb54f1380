#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Visualize;
using PELTELOR.ElreVia.UI.Online;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.ComposerDevice;
using PELTELOR.ElreVia.OnlineInterfaces;
using PELTELOR.ElreVia.Core.Commands;

using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.DeviceAccess;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
#endregion

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    #region factory classes
    /// <summary>
    /// Factory class for the gui editor
    /// </summary>
    public class ModuleStepEditorFactory : IModuleInstanceSubeditorFactory2
    {
        /// <summary>
        /// COM GUID of this composer extension
        /// </summary>
        public static Guid TheGuid
        {
            get
            {
                return MSEH.GUID_MSESUBEDITOR;
            }
        }

        #region IModuleInstanceSubeditorFactory Members

        /// <summary>
        /// Unique GUID of this subeditor
        /// </summary>
        public Guid SubeditorGuid
        {
            // Commands identify this editor by comparing this value with the subeditor GUID, so
            // both must stay equal.
            get { return ModuleStepEditorFactory.TheGuid; }
        }

        /// <summary>
        /// Return the text which is displayed in the drop down list of the editor view
        /// </summary>
        /// <param name="mio"></param>
        public string GetDisplayName(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio)
        {
            return MSEStrings.SubEd_MSE_DisplayName;
        }

        /// <summary>
        /// Return true if this editor can handle the given instance. Called to initialize 
        /// the drop down list with the available schematic-subeditors.
        /// </summary>
        /// <param name="mio"></param>
        public bool IsVisible(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio)
        {
            IModule mod = mio.MetaData;
            if (mod == null)
                return false;
            // The editor is offered only for modules that declare the step extension and whose
            // declaration is the root, so inner steps never get their own view.
            IModuleStepDecl DEFstep = (IModuleStepDecl)mod.GetExtensionDecl(ModuleStepDeclCreator.ID);
            return DEFstep != null && DEFstep.IsRoot;
        }

        /// <summary>
        /// Return a new instance of the subeditor implementation
        /// </summary>
        public IModuleInstanceSubeditor Create()
        {
            return new ModuleStepEditor();
        }

        /// <summary>
        /// Return the text which is displayed in the drop down list of a mapping view
        /// </summary>
        /// <param name="mio"></param>
        /// <param name="uiPosition"></param>
        public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
        {
            // The position is ignored; every position in this editor shows the same text.
            return GetDisplayName(mio);
        }

        ///<summary>
        /// Compares two positions numerically. Position numbers increase from top to bottom and from left to right. 
        /// In other words, line by line, starting at the top. Two lines can be compared only if they display the same top object. Return values are:
        /// -1 if uiPosition1 is above uiPosition2, or uiPosition1 is left of uiPosition2 on the same line.
        /// 0 if uiPosition1 = uiPosition2.
        /// +1 if uiPosition1 is below uiPosition2, or uiPosition1 is right of uiPosition2 on the same line.
        ///</summary>
        /// <param name="uiPosition1"></param>
        /// <param name="uiPosition2"></param>
        public int ComparePositions(uint uiPosition1, uint uiPosition2)
        {
            // Positions are compared as plain unsigned numbers, for example 3 against 7 gives -1
            // and 7 against 7 gives 0.
            return uiPosition1.CompareTo(uiPosition2);
        }
        #endregion

        #region IModuleInstanceSubeditorFactory2 Member

        public IModuleInstanceSubeditor Create(IModuleInstanceEditor MIE)
        {
            return new ModuleStepEditor(MIE);
        }
        #endregion
    }
    #endregion
    #region MSEPrinter

    /// <summary>
    /// Printing class for print preview, printing etc.
    /// </summary>
    public class MSEPrinter : IPrintPainterEx
    {
        private IEnumerable<ISequenceStep> _Sequence;       // !< sequence steps to show in the control
        private IModuleStepEditor _MSE;          // !< current sequence display

        MSEGfxControl _MSEControl;
        PELTELOR.ElreVia.Controls.Controls.GfxEdPrint _GfxPrinter;

        /// <summary>
        /// Constructor for printing class
        /// </summary>
        /// <param name="Sequence">Sequence steps of current sequence</param>
        /// <param name="MSE">Module step editor</param>
        public MSEPrinter(IEnumerable<ISequenceStep> Sequence, IModuleStepEditor MSE)
        {
            _Sequence = Sequence;
            _MSE = MSE;

            // The printing copy gets its own control drawn at scale 2.0, so printing does not
            // touch the control on screen.
            _MSEControl = new MSEGfxControl(_MSE, true, 2.0F);
            _MSEControl.FillControlWithSequence(_Sequence);
            _GfxPrinter = new PELTELOR.ElreVia.Controls.Controls.GfxEdPrint(_MSEControl.GfxControl);
        }

        /// <summary>
        /// Interface method for printing queue
        /// </summary>
        /// <param name="ctx">Printing context</param>
        /// <param name="nConsumedHeight">Printed height</param>
        /// <returns>true if there are more pages to print, false otherwise</returns>
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            int nTotalPages, firstPage;
            nTotalPages = 0;
            firstPage = 0;
            if (_GfxPrinter != null)
            {
                // The page count values are not used afterwards; only the page printing call
                // decides whether more pages follow.
                _GfxPrinter.GetPageCount(ctx.ThisPageRect, ctx.FullPageRect, out nTotalPages, out firstPage);
                if (_GfxPrinter.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight))
                    return true;
                else
                {
                    // After the last page the editor reloads its object to restore its own
                    // display.
                    _MSE.ReloadWithOldObject();
                    return false;
                }
            }
            else
            {
                // Without a printer object no height is consumed; -1 with false ends printing at
                // once.
                nConsumedHeight = -1;
                return false;
            }
        }
    }
    #endregion

    #region standard commands

    /// <summary>
    /// Base class for the sequence editor commands
    /// </summary>
    internal class MSEStandardCommand
    {
        /// <summary>
        /// Returns true, if the editor of the active window is an MSE and the MSE is not online.
        /// </summary>
        /// 
        /// <returns>true if creating a step is allowed </returns>
        public bool IsMSEOfflineActiveView()
        {
            IModuleStepEditor MSE;        //!< MSEditorWrapper

            if (MIEActiveViewEditor(out MSE) == null)
                return false;

            // module step editor
            if (MSE == null)
                return false;

            // Step editing is allowed only while the sequence is not online.
            return !MSE.IsOnline;
        }

        /// <summary>
        /// Returns true, if the editor of the active window is an module instance editor with the MSE.
        /// </summary>
        /// 
        /// <returns>true if creating a step is allowed </returns>
        public virtual bool IsMIEActiveView()
        {
            IModuleStepEditor MSE;        //!< MSEditorWrapper

            if (MIEActiveViewEditor(out MSE) == null)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the module instance editor in case the current view is a module instance editor
        /// </summary>
        /// <param name="MSE">the corresponding MSE</param>
        /// <returns>MIE in the current view or null</returns>
        public static IModuleInstanceEditor MIEActiveViewEditor(out IModuleStepEditor MSE)
        {
            IModuleInstanceEditor MIE = MSEH.GetActiveModuleInstanceEditor();

            if (MIE != null && MIE.SelectedEditorFactory != null)
            {
                // The editor object must be a module instance object, otherwise the view is
                // treated as not being a sequence editor.
                IModuleInstanceObject ModInstanceObj = ((IEditor)MIE).GetObjectToRead().Object as IModuleInstanceObject;

                // All three checks must hold: a module instance object, this editor's GUID, and a
                // root step module.
                if (ModInstanceObj != null && MIE.SelectedEditorFactory.SubeditorGuid == MSEH.GUID_MSESUBEDITOR && MIE.SelectedEditorFactory.IsVisible(ModInstanceObj))
                {
                    // MSE can still be null here if the selected editor does not implement the
                    // step editor interface, so callers check it separately.
                    MSE = MIE.SelectedEditor as IModuleStepEditor;
                    return MIE;
                }
            }
            // On any failed check both results are null, so callers test only the returned editor.
            MSE = null;
            return null;
        }

        /// <summary>
        /// Called, when command is added
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Called, when command is removed
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// returns the category
        /// </summary>
        public System.Guid Category
        {
            get
            {
                return CategoryGuid();
            }
        }

        /// <summary>
        /// Returns the guid of the command category
        /// </summary>
        public static System.Guid CategoryGuid()
        {
            return MSEH.GUID_COMPOSER_CMD_CATEGORY;
        }

        /// <summary>
        /// All SE-Commands are batchable.
        /// </summary>
        public string[] BatchCommand
        {
            // An empty array means no arguments are recorded for any command.
            get { return new string[] { }; }
        }
    }
    #endregion

    #region online commands

    /// <summary>
    /// Base class for the sequence editor online commands
    /// </summary>
    internal class MSEOnlineCommand : MSEStandardCommand
    {
        /// <summary>
        /// Returns true, if the editor of the active window is an MSE and the MSE is online.
        /// </summary>
        /// 
        /// <returns>true if the MSE is online</returns>
        public bool IsMSEOnlineActiveView()
        {
            IModuleStepEditor MSE;        //!< MSEditorWrapper

            if (MIEActiveViewEditor(out MSE) == null)
                return false;

            // module step editor
            if (MSE == null)
                return false;

            // This is the opposite of the offline check, with the same guard against a missing
            // editor.
            return MSE.IsOnline;
        }
    }
    #endregion
}
