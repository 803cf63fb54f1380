using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core.Engine.Commands;
using PELTELOR.ElreVia.Core.Editor.Engine;
using PELTELOR.ElreVia.Core.LanguageModel.Node;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Operation;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Extensions;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Utilities.Outputs;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.EvvoLia;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.EvvoLia.MessageText;
using TOOLBOX = PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Utilities.Help;
// (this build: the namespace PelreLin.FenlaRex.EvvoLia.MessageBox is not shipped; declared, it would hide the MessageBox alias of CalleTiaItemHandler) using PelreLin.FenlaRex.EvvoLia.MessageBox;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// The manager of the EvvoLia.
    /// </summary>
    [Export(typeof(ICalleTiaManager))]
    public class CalleTiaManager : ICalleTiaManager
    {
        /// <summary>
        /// The tool box view.
        /// </summary>
        private IEvvoLia EvvoLia { get; set; }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>The tool box view.</returns>
        public IEvvoLia GetView()
        {
            // If EvvoLia is empty then create it.
            this.EvvoLia = this.EvvoLia ?? new CalleTiaForm();

            // The form is created lazily on first request and reused afterwards, so every caller
            // shares one instance.
            return this.EvvoLia;
        }

        /// <summary>
        /// Marks the tool box items dirty.
        /// </summary>
        public void SetDeltaToolBoxDirty()
        {
            // Only flags the items; the view itself decides when to rebuild them.
            this.GetView().ItemsDirty = true;
        }

        /// <summary>
        /// Views the opened.
        /// </summary>
        /// <param name="editorViewInFront">The editor view in front.</param>
        public void ViewOpened(IView editorViewInFront)
        {
            // Passed by ref to the helper, which may set it; the value is not read here.
            bool isImplemented = false;
            // The panel is opened only when the editor in front is a supported type; an empty or
            // null result leaves it closed.
            if (!string.IsNullOrEmpty(EditorIdentificationHelper.TryGetSupportedEditorType(editorViewInFront, ref isImplemented)))
            {
                APEnvironment.Engine.Frame.OpenView(TypeGuidConstants.GUID_CALLETIAFACTORY, null);
            }
        }

        /// <summary>
        /// Saves the date.
        /// </summary>
        public void SaveDate()
        {
            // Persists the user's tool box customizations through the helper.
            FileDataHelper.SaveCustomizedData();
        }

        /// <summary>
        /// Objects the modified.
        /// </summary>
        public void ObjectModified()
        {
            // Marks items dirty only when the front editor has active entries; GetView never
            // returns null, so the second test always holds.
            if ((CalleTiaForm.GetActiveHTBIs(APEnvironment.Engine.Frame.EditorViewInFront).Length > 0) && (this.GetView() != null))
            {
                this.SetDeltaToolBoxDirty();
            }
        }
    }
}
