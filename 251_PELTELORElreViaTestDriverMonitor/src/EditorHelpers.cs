/*
 * Supplies input-assistant item lists for variable and expression editors and builds
 * device/application prefixes for access paths. The full-path callback splits the typed text on
 * dots and chooses its source by the number of parts. With no parts it offers devices found by
 * walking the primary project's object tree, with one part the applications under a named device,
 * and with more the identifiers resolved through the named application's precompile context. The
 * other two callbacks delegate to a shared routine that lets an IntelliSense builder collect items
 * for freshly created category instances in the active application. Most lookups read the primary
 * project and its active application from SystemInstances, so results change when either changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities.UncommentedInterfaces;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Forces;
using PELTELOR.ElreVia.LanguageModelProperties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Forces;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    internal static class EditorHelpers
    {
        #region legancy input assistant
        /// <summary>
        /// items provider for the input assistant in editors with full device/application paths
        /// </summary>
        /// <param name="stAccessPath">the partial expression that ends at the current cursor position</param>
        /// <param name="icons">the icons for the items</param>
        /// <param name="texts">the names of the items</param>
        /// <param name="descriptions">the comments for the items</param>
        internal static void FullPathVariableEditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Null or empty input gives zero parts. A trailing dot yields an empty last part, so
            // "Dev." splits into two parts and takes the default branch.
            string[] path = stAccessPath != null && stAccessPath.Length > 0 ? stAccessPath.Split('.') : new string[0];

            // These defaults give empty, non-null outputs for every early return, and the keywords
            // flag is never set to true anywhere in this method.
            texts = new string[0];
            icons = new Icon[0];
            descriptions = new string[0];
            bIncludeKeywordsIfAppropriate = false;

            switch (path.Length)
            {
                // Nothing typed yet: offer every device name from the primary project, each with
                // the device icon and an empty description.
                case 0:
                    List<string> devices = new List<string>();
                    List<Icon> deviceIcons = new List<Icon>();
                    List<string> deviceDescriptions = new List<string>();

                    foreach (string device in GetAllDevices())
                    {
                        devices.Add(device);
                        deviceIcons.Add(Resources.DeviceSmall);
                        deviceDescriptions.Add(string.Empty);
                    }

                    texts = devices.ToArray();
                    icons = deviceIcons.ToArray();
                    descriptions = deviceDescriptions.ToArray();

                    return;

                // One part is treated as a device name and its applications are listed. For
                // example, "Dev" gives the non-hidden applications under a device named Dev,
                // matched ignoring case.
                case 1:
                    texts = GetAllApplications(path[0]);

                    if (texts.Length > 0)
                    {
                        icons = new Icon[texts.Length];
                        descriptions = new string[texts.Length];
                        for (int ix = 0; ix < texts.Length; ix++)
                        {
                            icons[ix] = Resources.ApplicationSmall;
                            descriptions[ix] = string.Empty;
                        }
                    }
                    else if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty)
                    {
                        // No application matched, so the single part is resolved as an expression
                        // in the active application instead; for example, "x" is looked up as a
                        // subelement path there. No project or no active application leaves the
                        // outputs empty.
                        IPreCompileContext preContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication);
                        if (preContext != null)
                        {
                            bool bIncludeKeywords;
                            // The whole typed text is passed here, not just path[0], and the
                            // returned keyword hint is discarded.
                            IIdentifierInfo[] idents = preContext.FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.IncludeOCs, out bIncludeKeywords);
                            if (idents != null)
                            {
                                
                                texts = new string[idents.Length];
                                icons = new Icon[idents.Length];
                                descriptions = new string[idents.Length];
                                for (int ix = 0; ix < idents.Length; ix++)
                                {
                                    texts[ix] = idents[ix].Name;
                                    // Icons come from each identifier through Utilities.GetIcon,
                                    // and descriptions are the identifiers' comments used as
                                    // returned, without the null check the builder path applies.
                                    icons[ix] = Utilities.GetIcon(idents[ix]);
                                    descriptions[ix] = idents[ix].Comment;
                                }
                            }
                        }
                    }

                    return;

                // Two or more parts: the first two name the device and the application, and the
                // rest form the expression to complete inside that application.
                default:
                    {
                        // For example, "Dev.App.GVL.x" gives the application "Dev.App" and, from
                        // the loop below, the expression "GVL.x".
                        string applicationName = path[0] + '.' + path[1];
                        string expr;

                        // The loop joins path[2] onward with dots, inserting a dot before every
                        // part after the first.
                        if (path.Length > 2)
                        {
                            expr = string.Empty;
                            for (int nPart = 2; nPart < path.Length; nPart++)
                            {
                                if (nPart > 2)
                                {
                                    expr += '.';
                                }
                                expr += path[nPart];
                            }
                        }
                        else
                        {
                            // Exactly two parts, such as "Dev.App", pass "." as the expression to
                            // FindSubelements.
                            expr = ".";
                        }

                        // An unknown application name gives Guid.Empty, which skips the context
                        // lookup; in either case a missing context returns the empty defaults.
                        Guid guid = SystemInstances.LanguageModelMgr.GetApplicationGuidByName(applicationName);
                        IPreCompileContext context = guid != Guid.Empty ? SystemInstances.LanguageModelMgr.GetPrecompileContext(guid) : null;
                        if (context == null)
                        {
                            return;
                        }

                        bool bIncludeKeywords;
                        IIdentifierInfo[] idents = context.FindSubelements(Guid.Empty, expr, FindSubelementsFlags.IncludeOCs, out bIncludeKeywords);
                        // No matches also returns the empty defaults set at the top.
                        if (idents == null || idents.Length == 0)
                        {
                            return;
                        }

                        icons = new Icon[idents.Length];
                        texts = new string[idents.Length];
                        descriptions = new string[idents.Length];
                        for (int ixIdent = 0; ixIdent < idents.Length; ++ixIdent)
                        {
                            icons[ixIdent] = Utilities.GetIcon(idents[ixIdent]);
                            texts[ixIdent] = idents[ixIdent].Name;
                            descriptions[ixIdent] = idents[ixIdent].Comment;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// finds all device names
        /// </summary>
        /// <returns>array of device names</returns>
        private static IEnumerable<string> GetAllDevices()
        {
            // Without a primary project there is nothing to scan, so an empty sequence is
            // returned.
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return new string[0];
            }

            int nPhysicalHandle = project.Handle;
            // Keyed by device guid, so a device hosting several applications appears only once.
            Dictionary<Guid, string> devices = new Dictionary<Guid, string>();
            // A negative handle skips the scan and yields an empty result.
            if (nPhysicalHandle >= 0)
            {
                // iterate through whole project
                foreach (Guid obj in SystemInstances.ObjectMgr.GetAllObjects(nPhysicalHandle))
                {
                    // Each object in the project is checked, and only application types that are
                    // not also hidden start a climb.
                    IMetaObjectStub meta = SystemInstances.ObjectMgr.GetMetaObjectStub(nPhysicalHandle, obj);

                    // is there a application with this object?
                    if (typeof(IApplicationObject).IsAssignableFrom(meta.ObjectType) &&
                        !typeof(IHiddenObject).IsAssignableFrom(meta.ObjectType))
                    {
                        // look up parent objects to find device object
                        IMetaObjectStub metaDevice = null;
                        // Climbs from the application toward the root and stops at the nearest
                        // non-hidden device. Hidden devices are passed over and the climb
                        // continues.
                        while (meta.ParentObjectGuid != Guid.Empty)
                        {
                            meta = SystemInstances.ObjectMgr.GetMetaObjectStub(nPhysicalHandle, meta.ParentObjectGuid);
                            if (typeof(IDeviceObject).IsAssignableFrom(meta.ObjectType) &&
                                !typeof(IHiddenObject).IsAssignableFrom(meta.ObjectType))
                            {
                                metaDevice = meta;
                                break;
                            }
                        }
                        if (metaDevice != null)
                        {
                            // Devices with no non-hidden application beneath them are never added,
                            // since only applications start the climb.
                            devices[metaDevice.ObjectGuid] = metaDevice.Name;
                        }
                    }
                }
            }

            // Returns the dictionary's value collection directly rather than a copied array.
            return devices.Values;
        }

        /// <summary>
        /// finds all application names of a device
        /// </summary>
        /// <returns>Array of application names</returns>
        /// <param name="stDevice">referenced device</param>
        private static string[] GetAllApplications(string stDevice)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return new string[0];
            }

            int nPhysicalHandle = project.Handle;
            Dictionary<Guid, string> applications = new Dictionary<Guid, string>();
            if (nPhysicalHandle >= 0)
            {
                // iterate through whole project
                foreach (Guid obj in SystemInstances.ObjectMgr.GetAllObjects(nPhysicalHandle))
                {
                    IMetaObjectStub metaApp = SystemInstances.ObjectMgr.GetMetaObjectStub(nPhysicalHandle, obj);
                    // The application's name is read before meta is reused for the parent climb.
                    string appName = metaApp.Name;

                    // is there a application with this object?
                    if (typeof(IApplicationObject).IsAssignableFrom(metaApp.ObjectType) &&
                        !typeof(IHiddenObject).IsAssignableFrom(metaApp.ObjectType))
                    {
                        // look up parent objects to find device object
                        IMetaObjectStub meta = metaApp;
                        // Only the nearest non-hidden device ancestor decides the match. An
                        // application whose nearest device has another name is skipped, even if a
                        // higher device matches.
                        while (meta.ParentObjectGuid != Guid.Empty)
                        {
                            meta = SystemInstances.ObjectMgr.GetMetaObjectStub(nPhysicalHandle, meta.ParentObjectGuid);
                            if (typeof(IDeviceObject).IsAssignableFrom(meta.ObjectType) &&
                                !typeof(IHiddenObject).IsAssignableFrom(meta.ObjectType))
                            {
                                // Ordinal match ignoring case, so "dev" selects applications under
                                // "Dev".
                                if (String.Compare(meta.Name, stDevice, StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    break;
                                }
                                // Keyed by application guid, so two applications that share a name
                                // are both kept.
                                applications[obj] = appName; // get the first one
                                break;
                            }
                        }
                    }
                }
            }

            return applications.Values.ToArray();
        }

        /// <summary>
        /// Adds the device/application prefix
        /// </summary>
        internal static string AddDeviceApplicationPrefix(string stText)
        {
            // stText must not be null, since Trim is called on it. Blank or whitespace-only text
            // comes back unchanged.
            if (stText.Trim().Length > 0)
            {
                IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
                scanner.AllowMultipleUnderlines = true;
                IToken tok;
                // These short-circuit checks look at the first four tokens. Text that already
                // starts with identifier, scope resolution, identifier, scope resolution is left
                // alone. Any mismatch, including text shorter than four tokens, adds the active
                // prefix.
                if (scanner.GetNext(out tok) != TokenType.Identifier ||
                    scanner.GetNext(out tok) != TokenType.Operator || scanner.GetOperator(tok) != Operators.ScopeResolution ||
                    scanner.GetNext(out tok) != TokenType.Identifier ||
                    scanner.GetNext(out tok) != TokenType.Operator || scanner.GetOperator(tok) != Operators.ScopeResolution)
                {
                    string prefix = GetActiveApplicationPrefix();
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        // The untrimmed original is appended, so "x" with the prefix "Dev.App"
                        // becomes "Dev.App.x". With no active application the text is returned as
                        // is.
                        stText = string.Format("{0}.{1}", prefix, stText);
                    }
                }
            }

            return stText;
        }

        /// <summary>
        /// Gets the device/application prefix for the current active application
        /// </summary>
        internal static string GetActiveApplicationPrefix()
        {
            // Requires a primary project with an active application; otherwise the result is null.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty)
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication);
                string appName = stub.Name;
                string deviceName = null;
                // Walks up the parents to the first device ancestor; unlike the completion
                // helpers, hidden devices are not skipped here.
                while (stub.ParentObjectGuid != Guid.Empty)
                {
                    // Each parent lookup reuses the current stub's own project handle.
                    stub = SystemInstances.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        deviceName = stub.Name;
                        break;
                    }
                }
                // Returns null when the application has no device ancestor, and
                // AddDeviceApplicationPrefix then leaves the text unprefixed.
                if (deviceName != null && appName != null)
                {
                    return string.Format("{0}.{1}", deviceName, appName);
                }
            }

            return null;
        }

        /// <summary>
        /// Internallcy creates the input assistant categories
        /// </summary>
        private static IInputAssistantCategory[] GetInputAssistantCategories(Guid[] typeGuids)
        {
            IInputAssistantCategory[] categories = new IInputAssistantCategory[typeGuids.Length];
            for (int ixCategory = 0; ixCategory < typeGuids.Length; ixCategory++)
            {
                // Creates a new instance per guid, in the same order as typeGuids; an empty array
                // gives no categories.
                categories[ixCategory] = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(typeGuids[ixCategory]);
            }
            return categories;
        }

        /// <summary>
        /// Gets the input assistant items based on the provided categories
        /// </summary>
        private static void CommonEditorIntelliSenseItemsCallback(IInputAssistantCategory[] categories, string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // The keyword flag is always false here; only the icons, names and comments of the
            // builder's items are returned.
            bIncludeKeywordsIfAppropriate = false;

            IInputAssistantItem[] items;
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;

            // The builder needs the active application to resolve stAccessPath. Without a project
            // or an active application, the three arrays come back empty.
            if (project != null && project.ActiveApplication != Guid.Empty)
            {
                // A new builder is created for each call and is given the categories before
                // GetItems runs.
                IIntelliSenseBuilder builder = ComponentManager.Singleton.CreateInstance<IIntelliSenseBuilder>(Guids.IntelliSenseBuilder);
                builder.Categories = categories;
                items = builder.GetItems(stAccessPath, project.Handle, project.ActiveApplication);
            }
            else
            {
                items = new IInputAssistantItem[0];
            }

            int nLength = items.Length;
            icons = new Icon[nLength];
            texts = new string[nLength];
            descriptions = new string[nLength];

            // All three arrays share the index i, so icons[i], texts[i] and descriptions[i]
            // describe the same item.
            for (int i = 0; i != nLength; ++i)
            {
                var item = items[i] as IInputAssistantItem2;
                icons[i] = item.Icon;
                texts[i] = item.Name;
                // Null comments become empty strings, so descriptions never holds null.
                if (item.Comment == null)
                {
                    descriptions[i] = String.Empty;
                }
                else
                {
                    descriptions[i] = item.Comment;
                }
            }
        }
        #endregion

        #region watch intellisense
        /// <summary>
        /// Gets the input assistant categories to use for variable editors
        /// </summary>
        internal static IInputAssistantCategory[] VariableInputAssistantCategories
        {
            // Each read creates fresh category instances through GetInputAssistantCategories;
            // nothing is cached.
            get { return GetInputAssistantCategories(new Guid[] { Guids.WatchVariablesInputAssistantCategory }); }
        }

        /// <summary>
        /// Gets the input assistant items to use for variable editors
        /// </summary>
        internal static void VariableEditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Reads the categories property on every call, so new category instances are built for
            // each request.
            CommonEditorIntelliSenseItemsCallback(VariableInputAssistantCategories, stAccessPath,
                out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        #endregion


        #region watch intellisense
        /// <summary>
        /// Gets the input assistant categories to use for expression editors
        /// </summary>
        internal static IInputAssistantCategory[] ExpressionInputAssistantCategories
        {
            // Uses the same single category guid as VariableInputAssistantCategories, so
            // expression and variable editors receive the same items.
            get { return GetInputAssistantCategories(new Guid[] { Guids.WatchVariablesInputAssistantCategory }); }
        }

        /// <summary>
        /// Gets the input assistant items to use for expression editors
        /// </summary>
        internal static void ExpressionEditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            CommonEditorIntelliSenseItemsCallback(ExpressionInputAssistantCategories, stAccessPath,
                out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }
        #endregion

    }
}
