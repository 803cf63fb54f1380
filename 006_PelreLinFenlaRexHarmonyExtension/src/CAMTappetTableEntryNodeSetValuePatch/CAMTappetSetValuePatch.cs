/*
 * Harmony prefix on the tappet table row's SetValue. When column 0 is edited and the table has a
 * selected row, it saves undo state, then removes the tappet from its track if the selected row's
 * index matches that tappet's position. It also deletes the track once the track is empty,
 * refreshes the row's stored track and the tab windows, and skips the original method. Every other
 * path returns true and lets the original SetValue run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.CAMObject;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.CAMTappetTableEntryNodeSetValuePatch
{
    [DiaAutoHarmonyPatch("{85FFC5E1-ED7E-4062-B236-3CB2AB4AEB4B}", "PELTELOR.ElreVia.CAMEditor.CAMTappetTableEntryNode", "SetValue")]
    public static class CAMTappetSetValuePatch
    {
        /// <summary>
        /// Returning false suppresses the original SetValue; each early bail-out returns true.
        /// </summary>
        private static bool Prefix(object __instance, int nColumnIndex, object value)
        {
            object cameditor = Reflection.GetPrivateFieldValue(__instance, "_editor");

            if (cameditor == null)
            {
                return true;
            }

            if (nColumnIndex != 0)
            {
                return true;
            }

            ICAMObject2 icamobject = (ICAMObject2)Reflection.InvokePrivateMethod(cameditor, "GetCAMObject", new object[1] { true });
            ICAMTappet ct = (ICAMTappet)Reflection.GetPrivateFieldValue(__instance, "_ct");

            if (icamobject == null || ct == null)
            {
                return true;
            }

            // Undo state is saved before the selection is read or anything is deleted.
            Reflection.InvokeMethod(cameditor, "SaveCAMForUndo", new object[1] { icamobject });
            object catwindow = Reflection.GetPrivateFieldValue(cameditor, "_tappetTableWindow");
            object table = Reflection.GetPrivateFieldValue(catwindow, "_table");
            IList selectedNodes = Reflection.GetProperty(table, "SelectedNodes") as IList;

            if (selectedNodes != null && selectedNodes.Count > 0)
            {
                object selectedItem = selectedNodes[0];

                object index = Reflection.GetProperty(selectedItem, "Index");

                if (index == null)
                {
                    return true;
                }

                // A failed index match falls back to the original method, although undo state has
                // already been saved.
                if (!DeleteObjectWithIndexCheck(icamobject, ct, (int)index))
                {
                    return true;
                }

                // Replaces the row's track with the one the CAM object now holds under the same
                // ID, because the old track may have just been deleted.
                Reflection.SetPrivateFieldValue(__instance, "_ctt", icamobject.GetTappetTrackByID(((ICAMTappetTrack)Reflection.GetPrivateFieldValue(__instance, "_ctt")).ID));
                Reflection.InvokeMethod(cameditor, "UpdateTabWindows");
                return false;
            }

            return true;
        }

        private static bool DeleteObjectWithIndexCheck(ICAMObject2 icamobject, ICAMTappet ct, int index)
        {
            if (icamobject == null || ct == null || index < 0)
            {
                return false;
            }

            // Each track takes one row, with its tappets on the rows after it. For tracks of 2 and
            // 3 tappets, the rows are 0 (track), 1–2, 3 (track), 4–6. The loop adds 1 per track,
            // then adds that track's count when there is no match.
            int idx = 0;
            var tappetTracks = (ArrayList)Reflection.GetPrivateFieldValue(icamobject, "_TappetTracks");
            if (tappetTracks == null)
            {
                return false;
            }

            foreach (ICAMTappetTrack tapptrk in tappetTracks)
            {
                idx++;

                int i = tapptrk.GetIndexOfTappet(ct);
                if (i != -1 && idx + i == index)
                {
                    tapptrk.DeleteTappet(ct);

                    if (tapptrk.NumberOfTappets == 0)
                    {
	                    icamobject.DeleteObject(tapptrk); 
                    }

                    return true;
                }
                else
                {
                    idx = idx + tapptrk.NumberOfTappets;
                }
            }
            return false;
        }
    }
}
