/*
 * Finds device parameters and reads or writes them. A parameter comes from a connector's host
 * parameter set when a connector id is given, otherwise from the device's own parameter set. A
 * component path then walks down into its sub-elements. Every value getter and setter goes through
 * the four-argument GetDataElement. A null element from it, caused by a missing device, connector
 * or parameter, makes them return false. IsSameParameter compares parameter addresses without
 * touching any device. A single shared instance is exposed through Instance.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class DataElementHelper : IDataElementHelper4, IUtility
    {
        private DataElementHelper() { }
        public static DataElementHelper Instance => _instance;

        #region various methods
        /// <summary>
        /// A null or empty path returns param itself. The path is split on '/' and '\', and each
        /// segment is trimmed.
        /// </summary>
        public IDataElement GetDataElement(IDataElement param, string componentPath)
        {
            if (param == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(componentPath))
            {
                return param;
            }

            IDataElement comp = param;
            var items = componentPath.Split(new char[] { '/', '\\' });
            // Always true, because Split returns at least one element, even for a path with no
            // separators.
            if (items.Any())
            {
                foreach (var item in items)
                {
                    string name = item.Trim();
                    // The walk stops at the first segment that cannot be found, and the deepest
                    // element reached is returned. So "A/B/X" with no X yields B, not null.
                    if (!comp.HasSubElements || !comp.SubElements.Contains(name))
                    {
                        break;
                    }
                    comp = comp.SubElements[name];
                }
            }
            return comp;
        }

        public IDataElement GetDataElement(IDeviceObject devObj, int? connectorId, long paramId, string componentPath)
        {
            if (devObj == null)
            {
                return null;
            }

            IDataElement dataElement = null;
            // A given connector id that matches no connector yields null; the device-level set is
            // not used as a fallback.
            if (connectorId.HasValue)
            {
                IConnector connector = GetConnector(devObj, connectorId.Value);
                if (connector == null)
                {
                    return null;
                }
                else
                {
                    dataElement = connector.HostParameterSet.GetParameter(paramId);
                }
            }
            else
            {
                dataElement = devObj.DeviceParameterSet.GetParameter(paramId);
            }

            // If GetParameter found nothing, the path overload receives null and returns null.
            return GetDataElement(dataElement, componentPath);
        }

        public bool GetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, out string value)
        {
            // Set to empty first so callers get a defined value even when false is returned.
            value = string.Empty;
            var param = GetDataElement(deviceObj, connectorId, paramId, componentPath);
            if (param != null)
            {
                value = param.Value;
                return true;
            }
            return false;
        }

        public bool GetDefaultValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, out string value)
        {
            value = string.Empty;
            var param = GetDataElement(deviceObj, connectorId, paramId, componentPath);
            if (param != null)
            {
                value = param.DefaultValue;
                return true;
            }
            return false;
        }

        public bool SetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, string value)
        {
            var param = GetDataElement(deviceObj, connectorId, paramId, componentPath);
            if (param != null)
            {
                param.Value = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The value is always written once the element is found. Min and max are applied only to
        /// range-type elements that also implement IDataElement7. The default needs only
        /// IDataElement7. Blank limits or default are left unchanged, and true is returned even if
        /// none of them applied.
        /// </summary>
        public bool SetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, string value, string minValue, string maxValue, string defaultValue)
        {
            var param = GetDataElement(deviceObj, connectorId, paramId, componentPath);
            if (param != null)
            {
                param.Value = value;
                var range = param as IDataElement7;
                if (param.IsRangeType && range != null)
                {
                    if (!string.IsNullOrWhiteSpace(minValue))
                        range.SetMinValue(minValue);
                    if (!string.IsNullOrWhiteSpace(maxValue))
                        range.SetMaxValue(maxValue);
                }
                if (!string.IsNullOrWhiteSpace(defaultValue) && range != null)
                    range.SetDefaultValue(defaultValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks connector id, then parameter id, then the component path, and returns false at
        /// the first mismatch.
        /// </summary>
        public bool IsSameParameter(int srcConnId, long srcParamId, string srcCmpPath, int destConnId, long destParamId, string destCmpPath)
        {
            if (srcConnId != destConnId)
            {
                return false;
            }
            if (srcParamId != destParamId)
            {
                return false;
            }
            if (!CompareComponentPath(srcCmpPath, destCmpPath))
            {
                return false;
            }
            return true;
        }



        #endregion

        #region utility
        /// <summary>
        /// Two null or empty paths count as equal, and exactly one empty counts as different.
        /// Unlike the lookup, only '/' separates segments, and segments are not trimmed. So "A/b"
        /// equals "a/B" because case is ignored, but "A\b" does not equal "A/b".
        /// </summary>
        protected bool CompareComponentPath(string srcStr, string destStr)
        {
            if (string.IsNullOrEmpty(srcStr) && string.IsNullOrEmpty(destStr))
            {
                return true;
            }
            if (string.IsNullOrEmpty(srcStr) || string.IsNullOrEmpty(destStr))
            {
                return false;
            }
            string[] comps = srcStr.Split(new char[] { '/' });
            string[] comps2 = destStr.Split(new char[] { '/' });
            if (comps.Count() != comps2.Count())
            {
                return false;
            }

            for (int i = 0; i < comps.Count(); i++)
            {
                if (!comps[i].Equals(comps2[i], StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Linear scan that returns the first connector whose id matches, or null.
        /// </summary>
        protected IConnector GetConnector(IDeviceObject devObj, int connectorId)
        {
            if (devObj == null)
            {
                return null;
            }
            foreach (IConnector connector in devObj.Connectors)
            {
                if (connector.ConnectorId == connectorId)
                {
                    return connector;
                }
            }
            return null;
        }
        #endregion

        #region attribute
        /// <summary>
        /// Created once when the type is initialized; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static DataElementHelper _instance = new DataElementHelper();

        #endregion

    }
}
