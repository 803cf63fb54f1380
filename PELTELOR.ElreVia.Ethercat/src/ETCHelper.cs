// Written for this build: the EtherCAT plug-in's helpers of its pages and checks: the master above a slave, the automatic
// address of a slave, parameters the slave page adds, IEC data types of objects, and the cycle times of the sync signals
// that follow from the master's cycle and a slave's cycle factors.
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class ETCHelper
    {
        internal const int MASTER_MODULE_TYPE = 64;
        internal const int SLAVE_MODULE_TYPE = 65;

        /// <summary>The master connector (module type 64) of the nearest device above the object that has one; null when none has.</summary>
        public static IConnector GetConnectorMaster(Guid objectGuid, int nProjectHandle)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid) ? APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid) : null;
            while (stub != null && stub.ParentObjectGuid != Guid.Empty)
            {
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                IConnector master = FindConnector(nProjectHandle, stub.ObjectGuid, MASTER_MODULE_TYPE);
                if (master != null)
                    return master;
            }
            return null;
        }

        /// <summary>
        /// The position of a slave among the slaves of its master (0 for the first), counted down the device tree in the order
        /// of the objects (a slave's own slaves follow it). The automatic configuration gives a slave the address 1001 + position
        /// and the auto-increment address -position. -1 when the object is no slave of a master.
        /// </summary>
        public static int CalculateAutoAddress(Guid objectGuid, int nProjectHandle)
        {
            IConnector master = GetConnectorMaster(objectGuid, nProjectHandle);
            IMetaObject masterObject = master?.GetDeviceObject()?.MetaObject;
            if (masterObject == null)
                return -1;
            var slaves = new List<Guid>();
            CollectSlaves(nProjectHandle, masterObject.ObjectGuid, slaves);
            return slaves.IndexOf(objectGuid);
        }

        static void CollectSlaves(int nProjectHandle, Guid parentGuid, List<Guid> slaves)
        {
            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentGuid);
            foreach (Guid childGuid in parent.SubObjectGuids)
            {
                if (FindConnector(nProjectHandle, childGuid, SLAVE_MODULE_TYPE) != null)
                    slaves.Add(childGuid);
                CollectSlaves(nProjectHandle, childGuid, slaves);
            }
        }

        static IConnector FindConnector(int nProjectHandle, Guid objectGuid, int nModuleType)
        {
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid)?.Object as IDeviceObject;
            if (device == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == nModuleType)
                    return connector;
            }
            return null;
        }

        /// <summary>Adds a parameter of the slave page to the connector's section "General" (readable and writable, no channel).</summary>
        public static IParameter CreateSyncParameter(IConnector connector, int nParameterId, string stName, string stType)
        {
            IParameterSet2 paramSet = connector?.HostParameterSet as IParameterSet2;
            if (paramSet == null)
                return null;
            IParameterSection2 section = SectionHelper.GetOrCreateSection(paramSet, null, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
            IStringRef name = paramSet.StringTable.CreateStringRef(string.Empty, stName, stName);
            IStringRef description = paramSet.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
            return paramSet.AddParameter((uint)nParameterId, name, description, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, stType, section);
        }

        /// <summary>Whether the text is an IEC data type (elementary types, strings, arrays) the language model knows; false when empty.</summary>
        public static bool CheckDataType(string stDataType)
        {
            if (string.IsNullOrWhiteSpace(stDataType))
                return false;
            try
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration() != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The IEC data type of an object of the size (bits): its own when the language model knows it, else the unsigned type or
        /// byte array of the size ("BIT2" of 2 bits is USINT, 48 bits are ARRAY [0..5] OF BYTE).
        /// </summary>
        public static string CheckDataType(string stDataType, uint uiSize)
        {
            if (CheckDataType(stDataType))
                return stDataType;
            if (uiSize == 0)
                return stDataType ?? string.Empty;
            if (uiSize == 1)
                return "BOOL";
            if (uiSize <= 8)
                return "USINT";
            if (uiSize <= 16)
                return "UINT";
            if (uiSize <= 32)
                return "UDINT";
            if (uiSize <= 64 && uiSize % 8 != 0)
                return "ULINT";
            return string.Format(CultureInfo.InvariantCulture, "ARRAY [0..{0}] OF BYTE", (uiSize + 7) / 8 - 1);
        }

        /// <summary>
        /// Whether the cycle times of the slave's sync signals are those its cycle factors give with the master's cycle (sync 0:
        /// "x n" is n master cycles, "/ n" a n-th of one; sync 1: "x n" is n sync 0 cycles, "/ n" a n-th of a master cycle); a
        /// signal without factor (user-defined) fits. Unless <paramref name="bCheckOnly"/>, the cycle times are set to those.
        /// </summary>
        public static bool CalcSyncSettings(IConnector connector, int nMasterCycleTime, bool bCheckOnly)
        {
            if (connector == null)
                return true;
            bool bFits = true;
            decimal decSync0 = GetDecimal(connector, ETCConstants.ETC_DC_SYNC0CYCLETIME);
            decimal? decExpected0 = FromFactor(GetFactor(connector, ETCConstants.ETC_DC_SYNC0CYCLEFACTOR), nMasterCycleTime, nMasterCycleTime);
            if (decExpected0.HasValue && decExpected0.Value != decSync0)
            {
                bFits = false;
                if (!bCheckOnly)
                    SetDecimal(connector, ETCConstants.ETC_DC_SYNC0CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME, decExpected0.Value);
                decSync0 = decExpected0.Value;
            }
            if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME))
            {
                decimal? decExpected1 = FromFactor(GetFactor(connector, ETCConstants.ETC_DC_SYNC1CYCLEFACTOR), decSync0, nMasterCycleTime);
                if (decExpected1.HasValue && decExpected1.Value != GetDecimal(connector, ETCConstants.ETC_DC_SYNC1CYCLETIME))
                {
                    bFits = false;
                    if (!bCheckOnly)
                        SetDecimal(connector, ETCConstants.ETC_DC_SYNC1CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME, decExpected1.Value);
                }
            }
            return bFits;
        }

        /// <summary>Sets the slave's sync cycle times that its cycle factors give with the master's cycle (the sync 0 cycle time is added when missing); true when something changed.</summary>
        public static bool UpdateSlaveData(IConnector connector, int nMasterCycleTime)
        {
            if (connector == null)
                return false;
            bool bAdded = false;
            if (!connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
            {
                IParameter parameter = CreateSyncParameter(connector, (int)ETCConstants.ETC_DC_SYNC0CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME, ETCConstants.ETC_IECTYPE_DWORD);
                if (parameter != null)
                {
                    parameter.Value = nMasterCycleTime.ToString(CultureInfo.InvariantCulture);
                    bAdded = true;
                }
            }
            return !CalcSyncSettings(connector, nMasterCycleTime, false) || bAdded;
        }

        static string GetFactor(IConnector connector, long lParameterId)
        {
            string stFactor = connector.HostParameterSet.GetParameter(lParameterId)?.Value;
            return stFactor == null ? null : stFactor.Replace("'", string.Empty).Trim();
        }

        /// <summary>The cycle a factor gives ("x n": n times the base, "/ n": the master's cycle divided by n); null without a factor.</summary>
        static decimal? FromFactor(string stFactor, decimal decBase, decimal decMasterCycle)
        {
            if (string.IsNullOrEmpty(stFactor))
                return null;
            string[] parts = stFactor.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            int nFactor;
            if (parts.Length != 2 || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out nFactor) || nFactor == 0)
                return null;
            if (parts[0] == "x")
                return decBase * nFactor;
            return decimal.Truncate(decMasterCycle / nFactor);
        }

        static decimal GetDecimal(IConnector connector, long lParameterId)
        {
            decimal value;
            decimal.TryParse(connector.HostParameterSet.GetParameter(lParameterId)?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
            return value;
        }

        static void SetDecimal(IConnector connector, long lParameterId, string stName, decimal value)
        {
            IParameter parameter = connector.HostParameterSet.GetParameter(lParameterId)
                ?? CreateSyncParameter(connector, (int)lParameterId, stName, ETCConstants.ETC_IECTYPE_DWORD);
            if (parameter != null)
                parameter.Value = decimal.Truncate(value).ToString(CultureInfo.InvariantCulture);
        }
    }
}
