/*
 * Adds a filter to the host's EtherCAT process data page so that the object selection dialog it
 * opens from its insert-PDO menu item lists only entries for the selected PDO's slot. DoPatching
 * records the host assembly version and installs a Harmony transpiler that inserts a call to
 * FilterModulePDO just before the dialog's ShowDialog call. FilterModulePDO reads the selected PDO
 * index through reflection and derives a logical slot number. For three known device ids, it then
 * removes tree nodes whose object index, or vendor-specific sub-index, does not belong to that
 * slot. The filter model is kept in a static field between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSDOSelectPatch
{
    [DiaManualHarmonyPatch(PatchGuid)]
    public static class EthercatSDOSelectPatch
    {
        private const string PatchGuid = "{449B1AFB-36DD-4F76-AD4F-571A23FD9A56}";

        public static void DoPatching()
        {
            // Nothing is patched unless the patch helper reports this patch class as enabled.
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(EthercatSDOSelectPatch)))
                return;

            Harmony harmony = new Harmony("EthercatSDOSelectPatch");

            var typeObj = AccessTools.TypeByName("PELTELOR.ElreVia.Ethercat.EthercatProcessDataPage");
            // This must be set before Patch, because Patch runs the transpiler, and the transpiler
            // reads the version to choose a local slot.
            LOADED_ASSEMBLY_VERSION = typeObj.Assembly.GetName().Version;
            var originalMethodObj = AccessTools.Method(typeObj, "menuItemInsertPDO_Click");
            harmony.Patch(
               original: originalMethodObj,
               transpiler: new HarmonyMethod(typeof(EthercatSDOSelectPatch), nameof(MenuItemInsertPDO_ClickTranspiler)));

        }

        /// <summary>
        /// Only the last Callvirt whose operand text contains "ShowDialog" is used. The inserted
        /// sequence is ldarg.0, ldloc.s 8 or 9, and a call to FilterModulePDO, placed two
        /// instructions before that call. If no match is found, the body is returned unchanged.
        /// </summary>
        private static IEnumerable<CodeInstruction> MenuItemInsertPDO_ClickTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> codeInstructions = new List<CodeInstruction>(instructions);
            var idxNeedInject = -1;
            for (int i = 0; i < codeInstructions.Count; i++)
            {
                if (codeInstructions[i].operand != null)
                {
                    var operandStr = codeInstructions[i].operand.ToString();
                    if (codeInstructions[i].opcode == OpCodes.Callvirt && operandStr.Contains("ShowDialog"))
                    {
                        idxNeedInject = i - 2;
                    }
                }
            }

            if (idxNeedInject != -1)
            {
                // This holds a reference to the original instruction's label list, not a copy.
                var originalLabel = codeInstructions[idxNeedInject].labels;
                codeInstructions.Insert(idxNeedInject, new CodeInstruction(OpCodes.Ldarg_0));
                // Labels move to the injected ldarg.0 so that branches into this point also run
                // the filter. AddRange must come before Clear, because originalLabel is the same
                // list that Clear empties.
                codeInstructions[idxNeedInject++].labels.AddRange(originalLabel);
                codeInstructions[idxNeedInject].labels.Clear();
                if (LOADED_ASSEMBLY_VERSION >= TARGET_VERSION_490)
                {
                    codeInstructions.Insert(idxNeedInject++, new CodeInstruction(OpCodes.Ldloc_S, 8));
                }
                else
                {
                    codeInstructions.Insert(idxNeedInject++, new CodeInstruction(OpCodes.Ldloc_S, 9));
                }

                codeInstructions.Insert(idxNeedInject, new CodeInstruction(OpCodes.Call,
                    AccessTools.Method(typeof(EthercatSDOSelectPatch), nameof(FilterModulePDO))));
            }

            return codeInstructions;
        }

        #region filter function

        /// <summary>
        /// Every failure is swallowed, including an empty selection or a renamed host member, so
        /// the dialog then opens with whatever nodes it already had.
        /// </summary>
        private static void FilterModulePDO(object ethercatProcessDataPage, object ethercatIDNSelect)
        {
            try
            {
                //load PDO 
                uint uiSelPdoIndex = IECStringToUInt(((ListView)Traverse.Create(ethercatProcessDataPage).Field("_lvPDOList").GetValue()).SelectedItems[0].Text);

                //Get  inrement data  
                var editorXmlhelper = Traverse.Create(ethercatProcessDataPage).Property("Editor").Property("XmlHelper").GetValue();
                // The slot index increment spaces standard objects per slot, while the PDO
                // increment spaces PDO indexes per slot.
                uint uiPdoIndexIncrement = (uint)Traverse.Create(editorXmlhelper).Property(SLOTS_PROPERTY_NAME).Field("uiSlotIndexIncrement").GetValue();
                uint uiPdoIncrement = (uint)Traverse.Create(editorXmlhelper).Property(SLOTS_PROPERTY_NAME).Field("uiSlotPdoIncrement").GetValue();

                // Only indexes from RX_PDO_START_INDEX (0x1600) through TX_PDO_END_INDEX (0x1BFF)
                // are filtered.
                if (uiSelPdoIndex < RX_PDO_START_INDEX || uiSelPdoIndex > TX_PDO_END_INDEX)
                    return;

                var device = (IDeviceObject)Traverse.Create(editorXmlhelper).Property("Device").GetValue();

                if (!device.DeviceIdentification.Id.Equals(DEVICE_DRIVE_ID_W3, StringComparison.OrdinalIgnoreCase) &&
                    !device.DeviceIdentification.Id.Equals(DEVICE_DRIVE_ID_MX300, StringComparison.OrdinalIgnoreCase) &&
                    !device.DeviceIdentification.Id.Equals(DEVICE_DRIVE_ID_MX300_V2, StringComparison.OrdinalIgnoreCase))
                    return;

                int logicalNumber = GetLogicalNumber(uiSelPdoIndex, uiPdoIncrement);
                if (logicalNumber == -1)
                    return;

                // This must be assigned before RemoveUnMatchNodes, because RemoveUnMatchSubNodes
                // reads it.
                _parameterModelFilter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(device);

                var treeViewNodeCollection = (IList)Traverse.Create(ethercatIDNSelect).Field("_model").Property("View").Property("Nodes").GetValue();

                // RemoveUnMatchNodes reads element 0 to find the Remove overload, so an empty list
                // is skipped.
                if (treeViewNodeCollection.Count > 0)
                    RemoveUnMatchNodes(treeViewNodeCollection, uiPdoIndexIncrement, logicalNumber);

            }
            catch (Exception)
            {
                //fail to do filter 
            }
        }


        /// <summary>
        /// Indexes at or above 0x1A00 are measured from TX_PDO_START_INDEX, and the rest from
        /// RX_PDO_START_INDEX. For example, 0x1A20 with an increment of 0x10 gives
        /// (0x1A20-0x1A00)/0x10 = 2. A result of 15 or more returns -1. An increment of 0 throws,
        /// and FilterModulePDO catches the exception.
        /// </summary>
        private static int GetLogicalNumber(uint uiSelPdoIndex, uint uiPdoIncrement)
        {
            int logicalNumber = (int)(uiSelPdoIndex >= TX_PDO_START_INDEX ? 
                (uiSelPdoIndex - TX_PDO_START_INDEX) / uiPdoIncrement :
                (uiSelPdoIndex - RX_PDO_START_INDEX) / uiPdoIncrement);

            return logicalNumber < MAX_LOGICAL_NUMBER ? logicalNumber : -1;
        }

        private static uint IECStringToUInt(string text)
        {
            // The converter parses IEC literal text into an object, which is then converted to
            // uint with the invariant culture.
            _converterFromIEC.GetInteger(text, out object convertedText, out _);
            return Convert.ToUInt32(convertedText, CultureInfo.InvariantCulture);
        }

        private static uint GetNodeODIndex(object treeTVNode)
        {
            // Only the text before the first ':' of the node caption is parsed as the object
            // index.
            return IECStringToUInt(((string)Traverse.Create(treeTVNode).Property("Item").Property("Text").GetValue()).Split(':')[0]);
        }

        private static void RemoveUnMatchNodes(IList treeTVNodeCollection, uint uiIndexIncrement, int logicalNumber)
        {
            // The Remove overload is looked up by reflection on the collection's runtime type,
            // using the first node's type as the parameter.
            var removeMethod = AccessTools.Method(treeTVNodeCollection.GetType(), "Remove", new Type[] { treeTVNodeCollection[0].GetType() });

            // The loop walks backwards so that a removal does not shift nodes that have not been
            // visited yet.
            for (int i = treeTVNodeCollection.Count - 1; i >= 0; i--)
            {
                var uiNodeIndex = GetNodeODIndex(treeTVNodeCollection[i]);

                //Vender specific
                if (uiNodeIndex >= VENDOR_SPECIFIC_PROTOCOL_START && uiNodeIndex <= VENDOR_SPECIFIC_PROTOCOL_END)
                {
                    var subNodeCollections = (IList)Traverse.Create(treeTVNodeCollection[i]).Property("Nodes").GetValue();
                    // A vendor-specific node is removed only when filtering took something out of
                    // it and left it with no children.
                    if (RemoveUnMatchSubNodes(subNodeCollections, removeMethod, uiNodeIndex, logicalNumber) && subNodeCollections.Count == 0)
                    {
                        removeMethod.Invoke(treeTVNodeCollection, new object[] { treeTVNodeCollection[i] });
                    }
                }
                //Standard Device Protocol
                else if (uiNodeIndex >= STAND_DEVICE_PROTOCLOL_START && ((uiNodeIndex - STAND_DEVICE_PROTOCLOL_START) / uiIndexIncrement) != logicalNumber)
                {
                    removeMethod.Invoke(treeTVNodeCollection, new object[] { treeTVNodeCollection[i] });
                }
            }
        }

        /// <summary>
        /// The shared filter model decides, for each child, whether the index, sub-index and
        /// logical number are shown. The return value is true if at least one child was removed.
        /// </summary>
        private static bool RemoveUnMatchSubNodes(IList subNodeCollection, MethodInfo removeMethod, uint uiIndex, int logicalNumber)
        {
            bool removeSomthing = false;

            for (int i = subNodeCollection.Count - 1; i >= 0; i--)
            {
                int iSubIndex = (int)Traverse.Create(subNodeCollection[i]).Property("Index").GetValue();
                if (!_parameterModelFilter.ParameterIshown(uiIndex, (ushort)iSubIndex, logicalNumber))
                {
                    removeMethod.Invoke(subNodeCollection, new object[] { subNodeCollection[i] });
                    removeSomthing = true;
                }
            }

            return removeSomthing;
        }

        #endregion filter function

        private static readonly Version TARGET_VERSION_490 = new Version(4, 9, 0, 0);

        private static Version LOADED_ASSEMBLY_VERSION = new Version();

        private const uint VENDOR_SPECIFIC_PROTOCOL_START = 0x2000;
        private const uint VENDOR_SPECIFIC_PROTOCOL_END = 0x5FFF;
        private const uint STAND_DEVICE_PROTOCLOL_START = 0x6000;

        private const uint RX_PDO_START_INDEX = 0x1600;
        private const uint TX_PDO_START_INDEX = 0x1A00;
        private const uint TX_PDO_END_INDEX = 0x1BFF;

        private const int MAX_LOGICAL_NUMBER = 15;

        private const string DEVICE_DRIVE_ID_W3 = "1DD_1030608500000000";
        private const string DEVICE_DRIVE_ID_MX300 = "1DD_1041000F00010000";
        private const string DEVICE_DRIVE_ID_MX300_V2 = "1DD_1041000F01000000";
        private const string SLOTS_PROPERTY_NAME = "SlotsData";

        private static ICoEParametersModelFilter _parameterModelFilter = null;

        /// <summary>
        /// This initializer runs when the class is first used, so APEnvironment must already be
        /// able to resolve the language model manager by then.
        /// </summary>
        private static IConverterFromIEC _converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
    }
}
