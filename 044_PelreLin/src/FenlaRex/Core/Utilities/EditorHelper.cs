/*
 * Reloads device editor pages, opens a project object in its default editor, tells whether a view
 * is the device tree and moves focus in a tabular declaration editor. Both reload methods funnel
 * into UpdateEditorPages. It finds a page with the given identifier that currently has a parent
 * control, runs an optional step on that page and reloads the owning editor. It then invokes the
 * frame's non-public UpdatePages while the frame control is hidden and reselects the tab that was
 * active before. Several steps reach private members by name through reflection, so they depend on
 * those members existing on the runtime types.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TabularDeclarationEditor;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// The helper class for Editor.
    /// </summary>
    internal class EditorHelper : IEditorHelper, IUtility
    {
        private static EditorHelper _instance = new EditorHelper();

        private EditorHelper()
        {
        }

        /// <summary>
        /// Gets the static instance of class EditorHelper.
        /// </summary>
        public static EditorHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Reloads the native parameter editor.
        /// </summary>
        /// <param name="frame">IDeviceEditorFrame2 object.</param>
        public void ReloadNativeParamEditor(IDeviceEditorFrame2 frame)
        {
            // For the parameter page, the found page's private DetachEventHandlers method is
            // called by name before its editor reloads.
            Action<IEditorPage> DetachEventHandlers = delegate (IEditorPage page)
            {
                Reflection.InvokePrivateMethod(page, "DetachEventHandlers", new object[] { });
            };

            UpdateEditorPages(frame, "ParameterEditor", DetachEventHandlers);
        }

        /// <summary>
        /// Reloads the editor page with the given identifier.
        /// </summary>
        /// <param name="frame">IDeviceEditorFrame2 object.</param>
        /// <param name="pageId">The page identifier.</param>
        public void ReloadEditorPage(IDeviceEditorFrame2 frame, string pageId)
        {
            UpdateEditorPages(frame, pageId, null);
        }

        /// <summary>
        /// Updates all visible device editors.
        /// </summary>
        /// <param name="frame">The device editor.</param>
        /// <param name="pageId">The page identifier.</param>
        /// <param name="beforeLoadPage">The action before loading the visible device editor pages.</param>
        private void UpdateEditorPages(IDeviceEditorFrame2 frame, string pageId, Action<IEditorPage> beforeLoadPage)
        {
            // A null frame is ignored, as is a frame with no matching shown page below.
            if (frame == null)
            {
                return;
            }

            IBaseDeviceEditor pageEditor;
            IEditorPage visiblePage;

            // Only a page whose control has a parent qualifies, and the first such match across
            // all editors wins.
            if (!GetEditorPage(frame, pageId, out pageEditor, out visiblePage))
            {
                return;
            }

            if (beforeLoadPage != null)
            {
                beforeLoadPage(visiblePage);
            }

            // Reload runs before the lookup of UpdatePages. If that method is missing, the editor
            // is still reloaded, but the pages are not rebuilt and the frame is never hidden.
            pageEditor.Reload();

            MethodInfo method = frame.GetType().GetMethod("UpdatePages",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            if (method == null)
            {
                return;
            }

            // Remember the active page.
            IEditorPage activePage = null;
            // The active page is read before UpdatePages runs so its tab can be selected again by
            // PageName afterwards. A frame that is not an IEditorFrameBase skips this.
            IEditorFrameBase editorFrame = frame as IEditorFrameBase;

            if (editorFrame != null)
            {
                activePage = editorFrame.GetActiveEditorPage();
            }

            ((IView)frame).Control.Hide();
            // The frame control stays hidden during the rebuild. Show at the end runs only if
            // Invoke returns normally.
            method.Invoke(frame, new object[] { pageEditor, false });

            if (activePage != null)
            {
                IEditorTabManager editorTabManager = frame as IEditorTabManager;
                if (editorTabManager != null)
                {
                    editorTabManager.SelectEditorTab(activePage.PageName);
                }
            }

            ((IView)frame).Control.Show();
        }

        /// <summary>
        /// Each page is cast with as to IEditorPageAppearance. A page that does not implement it
        /// gives null, and the property access then throws.
        /// </summary>
        private bool GetEditorPage(IDeviceEditorFrame2 frame, string pageId, out IBaseDeviceEditor pageEditor, out IEditorPage visiblePage)
        {
            foreach (IBaseDeviceEditor editor in frame.BaseDeviceEditors)
            {
                foreach (IEditorPage page in editor.Pages)
                {
                    if ((page as IEditorPageAppearance).PageIdentifier == pageId &&
                        page.Control.Parent != null)
                    {
                        pageEditor = editor;
                        visiblePage = page;
                        return true;
                    }
                }
            }

            // Out parameters must be set on every path, so both are cleared when nothing matches.
            pageEditor = null;
            visiblePage = null;
            return false;
        }

        /// <summary>
        /// Checks the IView parameter is a view node in device tree or not.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>Returns true if it is, otherwise false.</returns>
        public bool IsDeviceNaviView(IView view)
        {
            // True only for a navigator control whose PersistenceGuid equals the device structure
            // view GUID. Any other view, including null, gives false.
            if (view is INavigatorControl)
            {
                if ((view as INavigatorControl).PersistenceGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the object in the current project, gets the default editor factory for its
        /// object type and embedded types, and opens it. Only the two exception types below are
        /// swallowed; any other reaches the caller.
        /// </summary>
        public void OpenEditorView(Guid nodeGuid)
        {
            try
            {
                int hProject = ProjectStructureHelper.Instance.GetCurrentProjectHandle();
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, nodeGuid);
                Guid factoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObjectStub.ObjectType, metaObjectStub.EmbeddedObjectTypes);
                APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, factoryGuid, null);
            }
            catch (InvalidObjectGuidException)
            {
                // The Guid is usually invalid when the view is in ActiveView list
                // but not in the project structure.
            }
            catch (InvalidProjectHandleException)
            {
                // The handle is usually invalid when the view is in ActiveView list
                // but not in the project structure.
            }
        }

        /// <summary>
        /// Follows private fields from the active editor down to its declaration table's focused
        /// node. Each step is null-checked, and nothing happens unless the editor has both a
        /// pending new node and a declaration table.
        /// </summary>
        public void ChangePendingNodeFocus()
        {
            // Excitation for pending node focus.
            IEditorView activeView = APEnvironment.Engine.Frame.ActiveView as IEditorView;
            if (activeView != null && activeView.Editor != null)
            {
                Object objPendingNodeViewTemp = Reflection.GetPrivateFieldValue(activeView.Editor, "_interfaceEditorView");
                if (objPendingNodeViewTemp != null)
                {
                    ITabularDeclarationEditor2 pendingNodeTDEditor = ((objPendingNodeViewTemp as IEditorView).Panes[0]) as ITabularDeclarationEditor2;
                    if (pendingNodeTDEditor != null)
                    {
                        Object pendingNodeTemp = Reflection.GetPrivateFieldValue(pendingNodeTDEditor, "_pendingNewViewNode");
                        Object objPendingNodeTableTemp = Reflection.GetPrivateFieldValue(pendingNodeTDEditor, "_declarationTable");
                        if (pendingNodeTemp != null && objPendingNodeTableTemp != null)
                        {
                            TreeTableViewNode pendingNode = Reflection.GetPrivateFieldValue(objPendingNodeTableTemp, "_focusedNode") as TreeTableViewNode;
                            if (pendingNode != null)
                            {
                                int rowIndex = 0;
                                pendingNode.IsFocused(out rowIndex);
                                // IsFocused reports the focused row, and focus moves to the next
                                // row; for example, row 2 becomes row 3.
                                pendingNode.Focus(rowIndex + 1);
                            }
                        }
                    }
                }
            }
        }
    }
}
