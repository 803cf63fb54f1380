/*
 * When the UI-ready event fires, the patcher runs DoPatching. If the helper reports this patch
 * enabled, DoPatching finds the Controls assembly of an exact version, locates a nested list view
 * wrapper type and installs a Harmony prefix on its InsertRange. The prefix then does the insert
 * itself: it reads the wrapped ListView from a private field and adds the items between
 * BeginUpdate and EndUpdate, so the original method does not run.
 */
using HarmonyLib;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Reflection;

using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.ListViewInsertRangePatch
{
    [DiaManualHarmonyPatch("{A03601FF-CE7E-4936-94EE-457A1043AE8C}")]
    public static class ListViewInsertRangePatch
    {
        private const string LIST_VIEW_WRAPPER_FULL_NAME = "PELTELOR.ElreVia.Controls.Controls.TreeTableView+ListViewItemCollectionWrapper";

        public static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(ListViewInsertRangePatch)))
            {
                return;
            }

            var harmony = new Harmony("ListViewInsertRangePatch");
            // The name must match ignoring case and the version must match exactly, so any other
            // version leaves InsertRange unpatched.
            var controlDll = AccessTools.AllAssemblies().FirstOrDefault(control => control.GetName().Name.Equals("Controls", StringComparison.OrdinalIgnoreCase) && control.GetName().Version.Equals(new Version(3, 1, 7, 0)));
            if (controlDll == null)
            {
                return;
            }

            var typesFromAssembly = AccessTools.GetTypesFromAssembly(controlDll);
            if (typesFromAssembly == null)
            {
                return;
            }

            // First, unlike FirstOrDefault, throws InvalidOperationException if no type has this
            // name.
            var listViewWrapper = typesFromAssembly.First(classType => classType.FullName.Equals(LIST_VIEW_WRAPPER_FULL_NAME, StringComparison.OrdinalIgnoreCase));
            MethodInfo patchMethod = AccessTools.Method(listViewWrapper, "InsertRange");
            harmony.Patch(patchMethod, prefix: new HarmonyMethod(typeof(ListViewInsertRangePatch), nameof(InsertRangePrefix)));
        }

        private static bool InsertRangePrefix(object __instance, int nIndex, ICollection<ListViewItem> items)
        {
            // Traverse reads the private field by reflection. If it is null, returning true lets
            // the original InsertRange run.
            var listView = (ListView)Traverse.Create(__instance).Field("_listView").GetValue();
            if (listView == null)
            {
                return true;
            }

            listView.BeginUpdate();
            // When inserting at index 0 of an empty list, the items are copied to an array and
            // added with one AddRange. Otherwise each item goes to the next position, so nIndex 2
            // with three items places them at 2, 3 and 4.
            if (nIndex == 0 && listView.Items.Count == 0)
            {
                var itemArr = new ListViewItem[items.Count];
                items.CopyTo(itemArr, 0);
                listView.Items.AddRange(itemArr);
            }
            else
            {
                foreach (var item in items)
                {
                    listView.Items.Insert(nIndex++, item);
                }
            }

            listView.EndUpdate();
            return false; //Return false to skip original function
        }
    }

    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{CEE673E6-2953-4378-AEFB-E5B5DF58BA30}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        public UiReadyManualPatcher()
            : base(EventId.UIReady)
        {

        }

        protected override void DoPatching(object targetObj)
        {
            ListViewInsertRangePatch.DoPatching();
        }
    }
}
