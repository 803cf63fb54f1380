/*
 * Makes watch lists hosted in tabular declaration editors use column widths stored per editor
 * object. DoPatching hooks three editor methods and one watch list method with Harmony, but only
 * if the patch is enabled. The editor postfixes copy the editor's ObjectGuid into the watch list,
 * refill it and cycle its visibility. The UpdateColumnWidths prefix then reads the widths saved
 * under that Guid in the user options and applies them. When no widths are stored, it calls the
 * view's own AdjustColumnWidths instead.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.WatchList;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch;

[DiaManualHarmonyPatch("{84C603D4-4E52-411D-B66E-CEDBD1DB76A8}")]
public static class WatcherListColWidthPatch
{
    public static void DoPatching()
    {
        // Leaves every target method unpatched when the helper reports this class as disabled.
        if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(WatcherListColWidthPatch))) return;

        // The class name serves as the Harmony id for all four patches.
        Harmony harmony = new Harmony(nameof(WatcherListColWidthPatch));

        // AdaptOnlineMode
        Type tabularDeclarationEditorType = AccessTools.TypeByName("PELTELOR.ElreVia.TabularDeclarationEditor.TabularDeclarationEditor");
        // An empty Type array selects the parameterless overload.
        var adaptOnlineModeMethod = AccessTools.Method(tabularDeclarationEditorType, "AdaptOnlineMode", new Type[0]);
        harmony.Patch(adaptOnlineModeMethod, postfix: new HarmonyMethod(typeof(WatcherListColWidthPatch), nameof(AdaptOnlineModePostfix)));

        // Reload
        var reloadMethod = AccessTools.Method(tabularDeclarationEditorType, "Reload", new Type[0]);
        harmony.Patch(reloadMethod, postfix: new HarmonyMethod(typeof(WatcherListColWidthPatch), nameof(ReloadPostfix)));

        // AdaptOnlineMode_Hierarchical
        Type iecTextEditorType = AccessTools.TypeByName("PELTELOR.ElreVia.IECTextEditor.IECTextEditor");
        var adaptOnlineModeHierarchicalMethod = AccessTools.Method(iecTextEditorType, "AdaptOnlineMode_Hierarchical", new Type[0]);
        harmony.Patch(adaptOnlineModeHierarchicalMethod, postfix: new HarmonyMethod(typeof(WatcherListColWidthPatch), nameof(HierarchicalPostfix)));

        // UpdateColumnWidths
        Type watchListViewType = AccessTools.TypeByName("PELTELOR.ElreVia.WatchList.WatchListView");
        // No parameter types are given, so the lookup is by name only. Harmony binds the prefix's
        // bInitial to the original's parameter of the same name.
        var updateColumnWidthsMethod = AccessTools.Method(watchListViewType, "UpdateColumnWidths");
        harmony.Patch(updateColumnWidthsMethod, prefix: new HarmonyMethod(typeof(WatcherListColWidthPatch), nameof(UpdateColumnWidthsPrefix)));
    }

    public static void AdaptOnlineModePostfix(object __instance)
    {
        // Reads the private watch list field and the ObjectGuid property by reflection. The Guid
        // goes into PersistenceGuid2, which UpdateColumnWidthsPrefix later uses as the option
        // subkey name.
        var watchList = (IWatchListView6)Traverse.Create(__instance).Field(Constants.FILED_WATCH_LIST_VIEW).GetValue();
        var guid = (Guid)Traverse.Create(__instance).Property(Constants.PROPERTY_OBJECT_GUID).GetValue();
        if (watchList is not null)
        {
            watchList.PersistenceGuid2 = guid;
        }
    }

    /// <summary>
    /// After a reload, refills the watch list and then runs a hide/show visibility cycle on it.
    /// </summary>
    public static void ReloadPostfix(object __instance)
    {
        var watchList = (IWatchListView6)Traverse.Create(__instance).Field(Constants.FILED_WATCH_LIST_VIEW).GetValue();
        if (watchList is not null)
        {
            watchList.Refill();
            OnVisibilityChanged(watchList);
        }
    }

    public static void HierarchicalPostfix(object __instance)
    {
        var watchList = (IWatchListView)Traverse.Create(__instance).Field(Constants.FILED_WATCH_LIST_VIEW).GetValue();
        if (watchList is not null)
        {
            OnVisibilityChanged(watchList);
        }
    }

    /// <summary>
    /// Returning false skips the original UpdateColumnWidths. This happens only when the view's
    /// control is placed directly in an ITabularDeclarationEditor2; every other view returns true
    /// early and keeps the original behaviour.
    /// </summary>
    public static bool UpdateColumnWidthsPrefix(object __instance, bool bInitial)
    {
        IWatchListView5 watchListView = (IWatchListView5)__instance;
        if (watchListView.Control == null || watchListView.Control.Parent == null || !(watchListView.Control.Parent is ITabularDeclarationEditor2))
        {
            return true;
        }

        TreeTableView treeTableView = (TreeTableView)Traverse.Create(__instance).Field(Constants.FIELD_TREE_TABLE_VIEW).GetValue();
        // Sets the view's own in-update flag while the widths are applied, and clears it again
        // afterwards.
        Traverse.Create(__instance).Field(Constants.FIELD_IN_UPDATE_COLUMN_WIDTHS).SetValue(true);

        // Widths are loaded only once the control has a window handle. Without one, the flag is
        // still toggled and the original is still skipped.
        if (((System.Windows.Forms.Control)watchListView).IsHandleCreated)
        {
            int[] array = LoadColumnWidths(watchListView.PersistenceGuid2);
            SetTreeTableViewColumnWidth(treeTableView, array);
        }

        Traverse.Create(__instance).Field(Constants.FIELD_IN_UPDATE_COLUMN_WIDTHS).SetValue(false);

        return false;
    }

    /// <summary>
    /// Looks under the user registry root, in the subkey named by OPTION_KEY_GUID (created if
    /// absent), for a child named by the Guid's string form. That child must hold an int[]
    /// ColumnWidths value. Any miss returns an empty array.
    /// </summary>
    public static int[] LoadColumnWidths(Guid persistentGuid)
    {
        var optionKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserRegistry).CreateSubKey(Constants.OPTION_KEY_GUID);
        if (optionKey.HasSubKey(persistentGuid.ToString()))
        {
            var subkey2 = optionKey.OpenSubKey(persistentGuid.ToString());
            if (subkey2.HasValue(Constants.OPTION_COLUMN_WIDTHS, typeof(int[])))
            {
                return (int[])subkey2[Constants.OPTION_COLUMN_WIDTHS];
            }
        }
        return new int[0];
    }

    private static void SetTreeTableViewColumnWidth(TreeTableView treeTableView, int[] array)
    {
        // Example: stored widths {120, 80, 200} on a view with two columns set column 0 to 120 and
        // column 1 to 80, and the third width is ignored. A null or empty array instead invokes
        // the view's parameterless AdjustColumnWidths by reflection.
        if (array != null && array.Length != 0)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (i < treeTableView.Columns.Count)
                {
                    treeTableView.Columns[i].Width = array[i];
                }
            }
        }
        else
        {
            AccessTools.Method(treeTableView.GetType(), "AdjustColumnWidths", new Type[0]).Invoke(treeTableView, new object[0]);
        }
    }

    /// <summary>
    /// Calls OnVisibilityChanged with false, then true, through INotifyOnVisibilityChanged. The
    /// cast throws if the watch list does not implement that interface.
    /// </summary>
    private static void OnVisibilityChanged(IWatchListView watchList)
    {
        ((INotifyOnVisibilityChanged)watchList).OnVisibilityChanged(false);
        ((INotifyOnVisibilityChanged)watchList).OnVisibilityChanged(true);
    }
}
