/*
 * Acts as a Harmony postfix on CalcModularProcessData, the target named in the patch attribute,
 * and rewrites the Exclude lists of the newly built PDO items using the coupler device's ESI
 * description. For each item that already has exclude entries, GetExcludeBeginIndex walks the
 * parser's modules for the Rx or Tx PDO whose Index equals the item's slot-free index, and
 * FindExcludeIndex collects that PDO's Exclude values. The postfix then shifts each collected
 * value by the item's slot offset. APEnvironment lazily builds a DependencyBag whose injected
 * providers supply the IEC converter and the shared ESI parser. Members of foreign objects are
 * reached by name through Harmony's Traverse.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.PDOExcludeIndexPatch
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceEditorEthercat;
    using PELTELOR.ElreVia.DeviceObject;

    using PelreLin.FenlaRex.CoEParameterEditor.Itf;
    using PelreLin.FenlaRex.HarmonyHub.Itf;

    using HarmonyLib;

    internal static class APEnvironment
    {
        /// <summary>
        /// The bag, and with it the dependency injection, is created only on first access to either
        /// property below.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        public static void Initialize() { }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IEsiParser ESIParser
        {
            get { return s_bag.Value.ESIParserProvider.Value; }
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Asks the component model to fill the attributed provider properties of this
            // instance; the APEnvironment getters then read each provider's Value.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IEsiParser> ESIParserProvider { get; private set; }
    }

    /// <summary>
    /// The attribute names the patch target by string: the CalcModularProcessData method of the
    /// ETCNotification type.
    /// </summary>
    [DiaAutoHarmonyPatch("{DA086FA6-F83E-40F1-B71A-9525697EF5B1}", "PELTELOR.ElreVia.Ethercat.ETCNotification", "CalcModularProcessData")]
    public static class PdoExcludeIndexPatch
    {
        /// <summary>
        /// Member names read through Traverse; they must match the members of the inspected objects
        /// exactly.
        /// </summary>
        private const string VALUE = "Value";
        private const string VALUES = "Values";
        private const string UIINDEX = "uiIndex";
        private const string INDEX = "Index";
        private const string UIINDEX_WITHOUT_SLOT = "uiIndexWithoutSlot";
        private const string PDO_TYPE = "PdoType";
        private const string EXCLUDE = "Exclude";
        private const string RX_PDO = "RxPdo";
        private const string TX_PDO = "TxPdo";
        private const string MODULES = "_modules";
        private const string HEX_PRE1 = "#X";
        private const string HEX_PRE2 = "16#";

        /// <summary>
        /// Parses an IEC integer literal and narrows it to uint; returns false with uiValue 0 for a
        /// null converter, a null or empty string, or any exception from parsing or conversion,
        /// such as a negative or too large value.
        /// </summary>
        public static bool TryConvertToUInt32(IConverterFromIEC conv, string stValue, out uint uiValue)
        {
            uiValue = 0;

            if (conv == null)
                return false;

            object retIntValue;
            TypeClass type;

            if (!string.IsNullOrEmpty(stValue))
            {
                try
                {
                    conv.GetInteger(stValue, out retIntValue, out type);
                    uiValue = System.Convert.ToUInt32(retIntValue, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    uiValue = 0;
                    return false;
                }
            }
            else
            {
                uiValue = 0;
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the PDO's Index parses to srcPdoIndex and the PDO has an Exclude
        /// collection; unparsable exclude entries are skipped, so true can come with nothing added.
        /// </summary>
        private static bool FindExcludeIndex(object pdo, object pdoIndexEntry, uint srcPdoIndex, ICollection<uint> retExcludeList)
        {
            var indexValue = (string)Traverse.Create(pdoIndexEntry).Property(VALUE).GetValue();
            var languageMgr = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            uint uiIndex;
            // A description literal such as "#x1A00" becomes "#X1A00" and then "16#1A00", the IEC
            // hex form, which parses to 6656.
            if (!TryConvertToUInt32(languageMgr, indexValue.ToUpperInvariant().Replace(HEX_PRE1, HEX_PRE2), out uiIndex))
                return false;

            if (srcPdoIndex != uiIndex)
                return false;

            var exclude = (System.Collections.IEnumerable)Traverse.Create(pdo).Property(EXCLUDE).GetValue();
            if (exclude == null)
                return false;

            foreach (var item in exclude)
            {
                var excludeStrValue = (string)Traverse.Create(item).Property(VALUE).GetValue();

                uint uiExcludeIndex;
                if (TryConvertToUInt32(languageMgr, excludeStrValue.ToUpperInvariant().Replace(HEX_PRE1, HEX_PRE2), out uiExcludeIndex))
                    retExcludeList.Add(uiExcludeIndex);
            }

            return true;
        }

        /// <summary>
        /// Picks the Rx or Tx PDO lists by srcPdoType, where any type other than TxPDO falls back
        /// to RxPdo, and stops at the first PDO across all modules that FindExcludeIndex accepts.
        /// Nothing is added to retExcludeList unless the result is true.
        /// </summary>
        private static bool GetExcludeBeginIndex(System.Collections.IEnumerable modules, ECATPdoType srcPdoType, uint srcPdoIndex,
            IList<uint> retExcludeList)
        {
            var pdoList = RX_PDO;

            if (srcPdoType == ECATPdoType.TxPDO)
                pdoList = TX_PDO;

            if (modules == null)
                return false;

            foreach (var mod in modules)
            {
                var pdolist = (System.Collections.IEnumerable)Traverse.Create(mod).Property(pdoList).GetValue();
                if (pdolist != null)
                {
                    foreach (var item in pdolist)
                    {
                        var index = Traverse.Create(item).Property(INDEX).GetValue();
                        if (index != null)
                        {
                            if (FindExcludeIndex(item, index, srcPdoIndex, retExcludeList))
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Harmony runs this after the original and fills couplerdevice and dictNewPDOItems by
        /// parameter name, so these names must match the original's. Any exception ends the postfix
        /// silently, and items already rewritten stay rewritten.
        /// </summary>
        private static void Postfix(IDeviceObject couplerdevice, object dictNewPDOItems)
        {
            System.Collections.IEnumerable dictPdo = null;
            try
            {
                if (Traverse.Create(dictNewPDOItems).Property(VALUES).GetValue() is System.Collections.IEnumerable)
                    dictPdo = Traverse.Create(dictNewPDOItems).Property(VALUES).GetValue() as System.Collections.IEnumerable;

                if (dictPdo == null)
                    return;

                if (!APEnvironment.ESIParser.Open(couplerdevice))
                    return;

                // Reads the parser's _modules field by name, after Open has accepted the coupler
                // device.
                var modules = (System.Collections.IEnumerable)Traverse.Create(APEnvironment.ESIParser).Field(MODULES).GetValue();

                foreach (var item in dictPdo)
                {
                    // Only uiIndexWithoutSlot is matched against the description; uiIndex serves
                    // only to compute the offset below.
                    var uiIndex = (uint)Traverse.Create(item).Field(UIINDEX).GetValue();
                    var uiIndexOri = (uint)Traverse.Create(item).Field(UIINDEX_WITHOUT_SLOT).GetValue();
                    var pdoType = (ECATPdoType)Traverse.Create(item).Property(PDO_TYPE).GetValue();
                    var exclude = (List<uint>)Traverse.Create(item).Field(EXCLUDE).GetValue();

                    // Items without exclude entries are left untouched, because the description is
                    // used only to overwrite existing entries.
                    if (exclude != null && exclude.Count > 0)
                    {
                        var retExcludeList = new List<uint>();
                        if (GetExcludeBeginIndex(modules, pdoType, uiIndexOri, retExcludeList))
                        {
                            // The item's distance from its description index is carried over to
                            // each exclude entry. With uiIndex 0x1A10 and uiIndexOri 0x1A00 the
                            // offset is 0x10, so a described exclude of 0x1A01 is written as
                            // 0x1A11.
                            var offset = uiIndex - uiIndexOri;
                            // Only as many entries as both the description and the list hold are
                            // overwritten, so the list keeps its length; extra description entries
                            // are ignored.
                            for (var j = 0; j < retExcludeList.Count && j < exclude.Count; j++)
                            {
                                exclude[j] = retExcludeList[j] + offset;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Exported under the IDIAPatcher contract so that a MEF container importing that contract can
    /// create it.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{46DBC9F1-2FAD-4282-A56A-FBC3D455E1F7}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base((EventId)0x08) { }
    }
}
