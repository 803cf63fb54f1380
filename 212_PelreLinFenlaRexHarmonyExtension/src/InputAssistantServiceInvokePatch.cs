/*
 * Defers editor saves requested while the input assistant is open. The prefix records the active
 * view and arms PostponeSave, and the save and end-edit patches read that shared state. The
 * postfix clears the state and, if a save was blocked, queues that save on the dispatcher. The
 * static fields are the only link between these patches, so this prefix must run before the others
 * read them.
 */
using System.Windows.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.POUEditor;
using HarmonyLib;
using static PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch.Constants;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(POU_EDITOR_PATCH_ID, "PELTELOR.ElreVia.InputAssistant.InputAssistantService", "Invoke")]
    [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(POU_EDITOR_PATCH_ID, new[] { typeof(IInputAssistantCategory[]), typeof(IInputAssistantArgumentsFormatter), typeof(IInputAssistantArgumentsFormatter), typeof(IInputAssistantArgumentsFormatter), typeof(IInputAssistantArgumentsFormatter), typeof(IInputAssistantArgumentsFormatter), typeof(int), typeof(System.Guid), typeof(System.Collections.Generic.IList<System.Guid>), typeof(System.Windows.Forms.IWin32Window), typeof(System.Guid) }, new[] { ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Normal, ArgumentType.Out })]
    internal static class InputAssistantServiceInvokePatch
    {
        // Null means no assistant call is active, false means armed with no save blocked, and true
        // means a commit save was blocked.
        public static bool? PostponeSave = null;
        public static object CurrentEditorInstance = null;
        private static bool Prefix()
        {
            CurrentEditorInstance = APEnvironment.Engine.Frame.ActiveView;
            PostponeSave = false;
            return true;
        }
        private static void Postfix()
        {
            var shouldPostponeSave = (PostponeSave ?? false);
            var editorInstance = CurrentEditorInstance;
            // Cleared before queuing, so the queued save sees no active call and is not blocked
            // again.
            PostponeSave = null;
            CurrentEditorInstance = null;
            if (shouldPostponeSave)
            {
                Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    EditorSave(editorInstance);
                });
            }
        }
        private static void EditorSave(object editorInstance)
        {
            if (editorInstance is IPOUEditor editor)
                ((IEditor)editor).Save(true);
        }
    }
}
