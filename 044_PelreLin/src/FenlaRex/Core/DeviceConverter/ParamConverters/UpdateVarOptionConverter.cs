/*
 * Copies the Always Mapping settings from a source device's connectors to a target device's
 * connectors. Each device's connectors are gathered by GetConnectors, using the interface names of
 * its parent's Parent-role connectors. GetConnectorMap then keys them by interface name. The
 * source parent is passed in, while the target parent is looked up from the target's
 * ParentObjectGuid. SetAlwaysMapping copies between connectors with equal interface names, with a
 * one-to-one fallback when the names differ. The lookup helpers are virtual, so a subclass can
 * replace them.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Utilities;
using System;
using System.Linq;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    public class UpdateVarOptionConverter
    {
        private static UpdateVarOptionConverter _instance = null;

        internal static UpdateVarOptionConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UpdateVarOptionConverter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Always Mappingのプロパティを設定する
        /// 異なる系統間でのデバイス更新の場合は、進行方向が同じコネクタのみを対象とする
        /// </summary>
        /// <param name="parentDeviceObj"></param>
        /// <param name="sourceDeviceObj"></param>
        /// <param name="targetDeviceObj"></param>
        protected internal void Convert(
            IDeviceObject5 parentDeviceObj,
            IDeviceObject5 sourceDeviceObj,
            IDeviceObject5 targetDeviceObj)
        {
            var parentSourceInterfaceNames = this.GetParentConnectorNames(parentDeviceObj);
            // The target parent is not passed in, so it is resolved by GUID; a null result still
            // works because GetParentConnectorNames turns it into an empty name list.
            var parentTarget = this.GetDeviceObject(targetDeviceObj.MetaObject.ParentObjectGuid);
            var parentTargetInterfaceNames = this.GetParentConnectorNames(parentTarget);

            var srcMap = this.GetConnectorMap(sourceDeviceObj, parentSourceInterfaceNames);
            var tarMap = this.GetConnectorMap(targetDeviceObj, parentTargetInterfaceNames);

            // Example: source {"A"} and target {"B"} share no name, but each map has exactly one
            // entry, so A's settings go to B; with source {"A","B"} and target {"A","C"}, only A
            // is copied and C keeps its own values.
            foreach (var intfName in tarMap.Keys)
            {
                if(srcMap.ContainsKey(intfName))
                {
                    SetAlwaysMapping(srcMap[intfName], tarMap[intfName]);
                }
                else if (srcMap.Count == 1 && tarMap.Count == srcMap.Count)
                {
                    // 片系から二重化の場合に対応する。
                    SetAlwaysMapping(srcMap.Values.First(), tarMap.Values.First());
                }
            }

        }

        /// <summary>
        /// 親に設定されているコネクタインターフェース名のリストを取得する
        /// </summary>
        /// <param name="deviceObj"></param>
        /// <returns></returns>
        private IEnumerable<string> GetParentConnectorNames(IDeviceObject deviceObj)
        {
            // An empty list lets a missing parent pass on to GetConnectors instead of failing
            // here.
            if (deviceObj == null)
            {
                return new List<string>();
            }

            var intfNames = this.GetInterfaceNames(deviceObj.Connectors, ConnectorRole.Parent);
            return intfNames;
        }

        protected virtual IEnumerable<string> GetInterfaceNames(IConnectorCollection connectors, ConnectorRole parent)
        {
            return DeviceTypeHelper.Instance.GetInterfaceNames(connectors, parent);
        }

        protected virtual IDeviceObject GetDeviceObject(Guid guid)
        {
            return DeviceObjectHelper.Instance.GetDeviceObject(guid);
        }
        protected virtual IEnumerable<IConnector> GetConnectors(IDeviceObject deviceObject, IEnumerable<string> connectorNamesOfParent)
        {
            return DeviceObjectHelper.Instance.GetConnectors(deviceObject, connectorNamesOfParent);
        }

        private Dictionary<string, IConnector> GetConnectorMap(IDeviceObject deviceObject, IEnumerable<string> connectorNamesOfParent)
        {
            var map = new Dictionary<string, IConnector>();
            var connectors = GetConnectors(deviceObject, connectorNamesOfParent);
            foreach (var connector in connectors)
            {
                // Add throws if two connectors report the same Interface, so interface names must
                // be unique within one device.
                map.Add(connector.Interface, connector);
            }
            return map;
        }

        private static void SetAlwaysMapping(IConnector srcConnector, IConnector tarConnector)
        {
            // The two checks are independent: a pair that implements IConnector6 but not
            // IConnector11 gets AlwaysMapping copied and keeps its own AlwaysMappingMode.
            if (typeof(IConnector6).IsAssignableFrom(srcConnector.GetType()) &&
                typeof(IConnector6).IsAssignableFrom(tarConnector.GetType()))
            {
                (tarConnector as IConnector6).AlwaysMapping = (srcConnector as IConnector6).AlwaysMapping;
            }

            //Version 3.5.10.0から追加された、Always Mapping Modeを設定する
            if (typeof(IConnector11).IsAssignableFrom(srcConnector.GetType()) &&
                typeof(IConnector11).IsAssignableFrom(tarConnector.GetType()))
            {
                (tarConnector as IConnector11).AlwaysMappingMode = (srcConnector as IConnector11).AlwaysMappingMode;
            }
        }
    }
}
