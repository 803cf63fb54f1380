/*
 * Static helpers for input-assistant code. They find the focused input-assistant target, read
 * project and object identity from the host's editor frame, and build catalog keys. They also sort
 * search nodes into prefix-match and substring-match lists keyed by those catalog keys.
 * GetItemFromTextSearchItemNode relies on GetKey so that both lists share one key format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Annotation;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Debugging.LanguageModel;
using PELTELOR.ElreVia.Core.EventAggregator;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.PersonalizedCommands;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeclarationEditor;
using PELTELOR.ElreVia.DeclarationEditor.Controller;
using PELTELOR.ElreVia.DeclarationEditor.ISourceTextEffectiveGrammarInterfaces;
using PELTELOR.ElreVia.DeclarationEditor.ViewModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelDebugging;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WatchList;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint {
    static class Utility {
        /// <summary>
        /// Gets the available target for input assistant.
        /// </summary>
        internal static IInputAssistantTarget Target => UIHelper.GetFirstFocusedUiElement<IInputAssistantTarget>();

        /// <summary>
        /// Gets the plc function pou catalog key.
        /// </summary>
        internal static string GetKey(string stName, IPreCompileContext pcc) {
            // The key is uppercased and then given a suffix. For example, stName "foo" with
            // LibraryPath "Lib" gives "FOO_Lib". With no library path and an empty ApplicationGuid
            // it gives "FOO_P". A null context, or one that isn't IPreCompileContext7, leaves
            // plain "FOO".
            var ret = stName.ToUpperInvariant();
            if (pcc is IPreCompileContext7 pcc7) {
                if (string.IsNullOrEmpty(pcc7.LibraryPath)) {
                    if (pcc7.ApplicationGuid == Guid.Empty) {
                        ret += "_P";
                    }
                }
                else {
                    ret += $"_{pcc7.LibraryPath}";
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        internal static int ProjectHandle {
            // The fallbacks are tried in order: a focused watch list with a primary project, then
            // the editor in front, then any active view with a primary project. If none applies,
            // the result is -1.
            get {
                if ((Target is IWatchListView) && (APEnvironment.Engine.Projects.PrimaryProject != null)) {
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

                var view = APEnvironment.Engine.Frame.EditorViewInFront;
                if (view != null) {
                    return view.Editor.ProjectHandle;
                }

                if ((APEnvironment.Engine.Frame.ActiveView != null) &&
                    (APEnvironment.Engine.Projects.PrimaryProject != null)) {
                    return APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets the plc function pou catalog object guid.
        /// </summary>
        internal static Guid ObjectGuid {
            get {
                // A focused watch list returns Guid.Empty even when an editor view is also in
                // front.
                if (Target is IWatchListView) {
                    return Guid.Empty;
                }

                var view = APEnvironment.Engine.Frame.EditorViewInFront;
                return view == null ? Guid.Empty : view.Editor.ObjectGuid;
            }
        }

        /// <summary>
        /// Gets the item from TextSearchItemNode.
        /// </summary>
        internal static void GetItemFromTextSearchItemNode(
            TextSearchItemNode node,
            ref SortedList<string, TextSearchItemNode> startList,
            ref SortedList<string, TextSearchItemNode> containList,
            string text) {
            var item = node.Item;
            // pcc stays null unless the item is IInputAssistantItem4, and then GetKey only
            // uppercases the key.
            IPreCompileContext pcc = null;
            if (node.Item is IInputAssistantItem4 item4) {
                pcc = item4.PreCompileContext;
            }

            // Matching runs on this lowercased key, with any namespace prepended. For example,
            // namespace "Lib" and name "Foo" give "lib.foo", whose catalog key starts with
            // "LIB.FOO".
            var key = item.Name.ToLowerInvariant();
            if (item is IInputAssistantItem5 iaItem5 && !string.IsNullOrEmpty(iaItem5.Namespace)) {
                key = iaItem5.Namespace.ToLowerInvariant() + "." + key;
            }

            var catalogKey = GetKey(key, pcc);
            // Non-selectable items are skipped. A prefix match goes only to startList, so no node
            // lands in both lists. An empty text is a prefix of every key.
            if (item.Selectable) {
                if (key.StartsWith(text, StringComparison.CurrentCulture)) {
                    // When two nodes share a catalog key, the first one added is kept and later
                    // ones are ignored.
                    if (!startList.Keys.Contains(catalogKey)) {
                        startList.Add(catalogKey, node);
                    }
                }
                else if (key.IndexOf(text, StringComparison.CurrentCulture) >= 0) {
                    if (!containList.Keys.Contains(catalogKey)) {
                        containList.Add(catalogKey, node);
                    }
                }
            }
        }
    }
}
