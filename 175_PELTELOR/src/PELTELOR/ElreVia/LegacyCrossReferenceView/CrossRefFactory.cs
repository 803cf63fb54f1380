/*
 * Registers two commands for the legacy cross-reference list, plus a message category with a
 * localized title. ViewCrossReferenceCommand only opens a view by its type id and makes it active.
 * BrowseCrossReferences first finds the name to look up, taken from a browser-style active view, a
 * focused watch list or the front editor's selection. It then opens the view and, if it is a
 * CrossReferenceView, passes it that name and the object it belongs to. Both commands accept at
 * most one batch argument, a view type Guid that replaces CrossReferenceViewFactory.TypeGuid, and
 * both refuse to run when there is no frame.
 */
namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.BrowserCommands;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.AutomationInterface;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.InterfaceExtensions;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Projects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.CrossReferenceView;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.WatchList;


    [TypeGuid("{356E4A32-5638-4565-915A-DE143FE91BFC}"), AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_view_cross_reference_list.htm")]
    public class ViewCrossReferenceCommand : IStandardCommand, ICommand
    {
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// The command is offered everywhere except in context menus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                // Name and description are read from LegacyStrings through the engine's resource
                // manager on every access, not cached.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "CrossRefViewFactoryDescription");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "CrossRefViewFactoryName");
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// With no arguments this opens the view identified by CrossReferenceViewFactory.TypeGuid.
        /// With one argument, that argument is parsed as the Guid of the view to open.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            // Opening a view needs a frame; without one the command raises
            // BatchInteractiveException.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            Guid typeGuid = CrossReferenceViewFactory.TypeGuid;
            if (arguments.Length == 1)
            {
                try
                {
                    // new Guid(string) throws on text that is not a Guid, such as "abc", and every
                    // such failure is reported as argument 0 having the wrong type.
                    typeGuid = new Guid(arguments[0]);
                }
                catch
                {
                    throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(Guid).Name);
                }
            }
            // A null result is reported as argument 0 not naming a view factory. This applies to
            // the default id as well as to a supplied Guid.
            IView view = APEnvironment.Engine.Frame.OpenView(typeGuid, null);
            if (view != null)
            {
                // The view is made the frame's active view only when opening it succeeded.
                APEnvironment.Engine.Frame.ActiveView = view;
            }
            else
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(IViewFactory).Name);
            }
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GUID_VIEWCOMMANDCATEGORY;
            }
        }

        /// <summary>
        /// Batch command words; BatchCommand returns this same shared array to every caller.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "legacycrossref" };

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
    }


    [TypeGuid("{94201411-71C8-4A93-A861-A2887DB6BC1E}"), AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm"), AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_view_cross_reference_list.htm")]
    public class BrowseCrossReferences : IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "browse", "legacycrossreferences" };
        private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
        private static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GUID_BROWSINGCOMMANDCATEGORY;
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "BrowseCrossReferencesCommandName");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(LegacyStrings), "BrowseCrossReferencesCommandDescription");
            }
        }

        public string ToolTipText
        {
            get
            {
                return this.Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Enabled reuses the context-menu rules of IsVisible, so it is true only when
                // there is something to look up.
                return this.IsVisible(true);
            }
        }

        /// <summary>
        /// Outside context menus the command is always visible. In a context menu it needs a
        /// primary project and a frame. It also needs one of two things: the front editor is the
        /// active view and the text at its selection is non-empty, or the active view is a browser
        /// target reporting a non-empty name with a type Guid other than Guid.Empty.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                if ((APEnvironment.Engine.Projects.PrimaryProject != null) && (APEnvironment.Engine.Frame != null))
                {
                    if ((APEnvironment.Engine.Frame.EditorViewInFront != null) && (APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront))
                    {
                        long lPosition;
                        int nLength;
                        // Position and length from the editor selection are passed by ref to
                        // GetContentString, and the text it returns decides whether the command is
                        // shown.
                        APEnvironment.Engine.Frame.EditorViewInFront.GetSelection(out lPosition, out nLength);
                        IMetaObject objectToRead = APEnvironment.Engine.Frame.EditorViewInFront.Editor.GetObjectToRead();
                        // An editor with no readable object hides the command.
                        if (objectToRead == null)
                        {
                            return false;
                        }
                        string contentString = objectToRead.Object.GetContentString(ref lPosition, ref nLength, true);
                        if (!string.IsNullOrEmpty(contentString))
                        {
                            return true;
                        }
                    }
                    else if ((APEnvironment.Engine.Frame.ActiveView != null) && APEnvironment.Engine.Frame.ActiveView is IBrowserCommandsTarget)
                    {
                        IView activeView = APEnvironment.Engine.Frame.ActiveView;
                        string selectedName = null;
                        Guid selectedTypeGuid = new Guid();
                        // The && operator short-circuits, so the name is checked only after the
                        // target reports a selection.
                        if (((IBrowserCommandsTarget) activeView).GetSelectionForCrossReferenceCommand(ref selectedName, ref selectedTypeGuid) && !string.IsNullOrEmpty(selectedName))
                        {
                            Guid empty = Guid.Empty;
                            // A Guid.Empty type means the selection has no usable type, and the
                            // command stays hidden.
                            if (empty != selectedTypeGuid)
                            {
                                return true;
                            }
                        }
                    }
                }
                // Reached whenever a check fails, for example when there is no primary project, or
                // when the editor selection yields empty text.
                return false;
            }
            return true;
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Argument handling is the same as in ViewCrossReferenceCommand: the one optional argument
        /// is the Guid of the view type to open, not the name to search for.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            Guid typeGuid = CrossReferenceViewFactory.TypeGuid;
            if (arguments.Length == 1)
            {
                try
                {
                    typeGuid = new Guid(arguments[0]);
                }
                catch
                {
                    throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(Guid).Name);
                }
            }
            // selectedName and selectedObjectGuid are filled by a browser target. The Guid is the
            // id of the selected object and is used to load it from the primary project.
            string selectedName = string.Empty;
            Guid selectedObjectGuid = new Guid();
            IMetaObject objectToRead = null;
            IView activeView = APEnvironment.Engine.Frame.ActiveView;
            // A browser-style active view that reports a selection takes priority. Otherwise the
            // front editor is used. In this branch the name is not checked for emptiness; only the
            // object has to load.
            if ((activeView != null) && activeView is IBrowserCommandsTarget && ((IBrowserCommandsTarget) activeView).GetSelectionForCrossReferenceCommand(ref selectedName, ref selectedObjectGuid))
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    // Without a primary project, objectToRead stays null and the method returns
                    // below.
                    objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, selectedObjectGuid);
                }
                if (objectToRead == null)
                {
                    // Returns quietly: no view is opened and no error is raised.
                    return;
                }
            }
            else
            {
                // Editor path: the name comes from a focused watch list if there is one, otherwise
                // from the editor's text selection.
                IEditorView editorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
                if (editorViewInFront == null)
                {
                    return;
                }
                objectToRead = editorViewInFront.Editor.GetObjectToRead();
                if (objectToRead == null)
                {
                    return;
                }
                // A focused watch list takes priority over the editor selection as the source of
                // the name.
                IWatchListView4 firstFocusedUiElement = UIHelper.GetFirstFocusedUiElement<IWatchListView4>();
                if (firstFocusedUiElement != null)
                {
                    bool bShowArrays = false;
                    string selectedExpression = firstFocusedUiElement.GetSelectedExpression(false, out bShowArrays);
                    // Keeps only the last dotted part. For example, "prog.fb.x" gives "x", while
                    // "a." gives an empty name, which makes the method return below.
                    if (selectedExpression.Contains("."))
                    {
                        string[] expressionParts = selectedExpression.Split(new char[] { '.' });
                        if (expressionParts.Length > 1)
                        {
                            selectedName = expressionParts[expressionParts.Length - 1];
                        }
                    }
                    else
                    {
                        selectedName = selectedExpression;
                    }
                }
                else
                {
                    long lPosition;
                    int nLength;
                    editorViewInFront.GetSelection(out lPosition, out nLength);
                    // The same text lookup at the editor selection that IsVisible uses.
                    selectedName = objectToRead.Object.GetContentString(ref lPosition, ref nLength, true);
                }
                // With nothing to look up, the method returns before any view is opened.
                if (string.IsNullOrEmpty(selectedName))
                {
                    return;
                }
            }
            // The view is opened only after a name and an object are known, so each early return
            // above leaves the frame unchanged.
            IView openedView = APEnvironment.Engine.Frame.OpenView(typeGuid, null);
            if (openedView != null)
            {
                CrossReferenceView crossRefView = openedView as CrossReferenceView;
                // A view opened by a custom Guid that is not a CrossReferenceView stays open
                // without content. Unlike ViewCrossReferenceCommand, this path does not set
                // ActiveView.
                if (crossRefView != null)
                {
                    crossRefView.ShowCrossReferences(selectedName, objectToRead);
                }
            }
            else
            {
                throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(IViewFactory).Name);
            }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
    }

    [TypeGuid("{E31DBBAB-DAB0-4095-BA01-467F519CBC65}")]
    public class CrossRefMessageCategory : IMessageCategory
    {
        public Icon Icon
        {
            get
            {
                // The category supplies no icon.
                return null;
            }
        }

        public string Text
        {
            get
            {
                // The title comes from the view's string table through CrossReferenceView.I18N.
                return CrossReferenceView.I18N("CrossReferences");
            }
        }
    }
}
