/*
 * Holds one parameter entry mapped by XmlSerializer and reads or writes its value on a device
 * object. The Connector, Id and Path texts are either used as they stand or, when a key pair is
 * supplied, evaluated as an expression with the pair's name bound to its number. The results
 * become an optional connector id, a required parameter id and an optional component path. These
 * are handed to the data element helper for setting, getting or getting with a default. When no
 * parameter id can be resolved, the public methods skip the helper and report success only if the
 * value string is not blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("Parameter")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class Parameter : IDDFWrapperParameter
    {
        private string connectorField;
        /// <summary>
        /// XmlSerializer treats a public bool named after a member plus Specified as the flag that
        /// decides whether that member is written. The flag itself is excluded from the XML.
        /// </summary>
        private bool connectorFieldSpecified;
        private System.Collections.Generic.List<string> idField;
        private string pathField;
        private string valueField;
        private bool valueFieldSpecified;
        private string deviceInfoField;
        private string transformField;
        private ParameterUpdate updateField;
        private string isUpdateEnabledField;
        private string[] textField;
        private string nameField;
        private bool ioMappingField;

        /// <remarks/>
        public string Connector
        {
            get
            {
                return this.connectorField;
            }
            set
            {
                this.connectorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConnectorSpecified
        {
            get
            {
                return this.connectorFieldSpecified;
            }
            set
            {
                this.connectorFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Id")]
        public System.Collections.Generic.List<string> Ids
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        public string Path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        /// <remarks/>
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified
        {
            get
            {
                return this.valueFieldSpecified;
            }
            set
            {
                this.valueFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string DeviceInfo
        {
            get
            {
                return this.deviceInfoField;
            }
            set
            {
                this.deviceInfoField = value;
            }
        }

        /// <remarks/>
        public string Transform
        {
            get
            {
                return this.transformField;
            }
            set
            {
                this.transformField = value;
            }
        }

        /// <summary>
        /// Being internal, XmlSerializer never reads or writes it, since it handles public members
        /// only. It is filled only by code in this assembly.
        /// </summary>
        internal ParameterUpdate Update
        {
            get { return this.updateField; }
            set { this.updateField = value; }
        }

        /// <summary>
        /// Read-only view of Update through its interface. It is null unless Update was assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IParameterUpdate ParameterUpdate
        {
            get { return this.Update; }
        }

        /// <remarks/>
        public string IsUpdateEnabled
        {
            get
            {
                return this.isUpdateEnabledField;
            }
            set
            {
                this.isUpdateEnabledField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IOMapping
        {
            get
            {
                return this.ioMappingField;
            }
            set
            {
                this.ioMappingField = value;
            }
        }

        #region 取值执行

        /// <summary>
        /// Sets SetValue
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="value"></param>
        /// <param name="connectorKeyPair"></param>
        /// <param name="idKeyPair"></param>
        /// <param name="pathKeyPair"></param>
        /// <returns></returns>
        public bool SetValue(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, string value,
            Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null)
        {
            // A null device fails before any expression is evaluated.
            if (deviceObject == null)
            {
                return false;
            }

            ParameterInfo info;
            // 无需修改 但算成功
            if (!GetInfo(out info, connectorKeyPair, idKeyPair, pathKeyPair))
            {
                // Here no parameter id could be resolved. The result depends only on whether the
                // caller's value is non-blank, and the device is left untouched.
                return !string.IsNullOrWhiteSpace(value);
            }

            // ConnId and ComponentPath may be null here; only ParamId is guaranteed.
            return this.DataElementHelper.SetValue(deviceObject, info.ConnId, info.ParamId, info.ComponentPath, value);
        }

        /// <summary>
        /// Gets Value
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="value"></param>
        /// <param name="connectorKeyPair"></param>
        /// <param name="idKeyPair"></param>
        /// <param name="pathKeyPair"></param>
        /// <returns></returns>
        public bool GetValue(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, out string value,
            Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null)
        {
            // Preset to the XML Value, so the caller gets it back whenever the method returns
            // early, including for a null device.
            value = this.Value;
            if (deviceObject == null)
            {
                return false;
            }

            ParameterInfo info;
            // 无需修改 但算成功
            if (!GetInfo(out info, connectorKeyPair, idKeyPair, pathKeyPair))
            {
                // Reports whether the XML Value is non-blank, and value keeps that XML text.
                return !string.IsNullOrWhiteSpace(value);
            }

            // On this path the helper supplies value, replacing the XML text.
            return this.DataElementHelper.GetValue(deviceObject, info.ConnId, info.ParamId, info.ComponentPath, out value);
        }

        /// <summary>
        /// Returns value with checking default value
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="value"></param>
        /// <param name="connectorKeyPair"></param>
        /// <param name="idKeyPair"></param>
        /// <param name="pathKeyPair"></param>
        /// <returns></returns>
        public bool GetDefaultValue(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, out string value, Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null)
        {
            // Same flow as GetValue, except the last step asks the helper for a value that takes
            // the default into account.
            value = this.Value;
            if (deviceObject == null)
            {
                return false;
            }

            ParameterInfo info;
            // 无需修改 但算成功
            if (!GetInfo(out info, connectorKeyPair, idKeyPair, pathKeyPair))
            {
                return !string.IsNullOrWhiteSpace(value);
            }

            // 带默认值
            return this.DataElementHelper.GetDefaultValue(deviceObject, info.ConnId, info.ParamId, info.ComponentPath, out value);
        }

        /// <summary>
        /// Execute が必ず返した成功した取得Parameter Info
        /// </summary>
        private class ParameterInfo
        {
            /// <summary>
            /// Null when the connector text is missing or does not resolve to an int.
            /// </summary>
            internal int? ConnId { get; set; }
            /// <summary>
            /// 必ずセット
            /// </summary>
            internal long ParamId { get; set; }
            /// <summary>
            /// Null when Path is missing or blank.
            /// </summary>
            internal string ComponentPath { get; set; }
        }

        /// <summary>
        /// 2020/09/22:javascript式を取得(使わない部分も取得しよう)
        ///            <Parameter name="Node ID 1">
        ///                 <Connector>connectors[136]</Connector>
        ///                 <Id>objectId[0x3006.0]</Id>
        ///                 <Id>objectId[0x3006.2]</Id>
        ///                 <Value>devices[9].config.NodeId</Value>
        ///             </Parameter>
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <param name="connectorKeyPair"></param>
        /// <param name="idKeyPair"></param>
        /// <param name="pathKeyPair"></param>
        /// <returns></returns>
        private bool GetInfo(out ParameterInfo parameterInfo,
            Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null)
        {
            parameterInfo = new ParameterInfo();

            // Connector -> connId
            int connId;
            if (GetInfo(this.Connector, connectorKeyPair, out connId))
            {
                parameterInfo.ConnId = connId;
            }

            // ID -> paramId
            string id = this.Ids.FirstOrDefault();
            // The second Id is used only when the key pair's number is above 1 and there are at
            // least two Ids. For example, Item2 = 2 with two Ids picks Ids[1], while Item2 = 1 or
            // a single Id keeps Ids[0]. Ids must be non-null at this point.
            if (idKeyPair != null && idKeyPair.Item2 > 1 && this.Ids.Count > 1)
            {
                id = this.Ids[1];
            }

            long paramId;
            if (!GetInfo(id, idKeyPair, out paramId))
            {
                // A failed parameter id fails the whole lookup, whereas the connector and the path
                // are optional.
                return false;
            }

            parameterInfo.ParamId = paramId;

            // Path -> ComponentPath
            string path;
            if (GetInfo(this.Path, pathKeyPair, out path))
            {
                parameterInfo.ComponentPath = path;
            }

            return true;
        }

        /// <summary>
        /// 2020/09/22:javascript式を取得(使わない部分も取得しよう)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="keyPair"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetInfo(string info, Tuple<string, int> keyPair, out string value)
        {
            // Without a key pair, the text is returned unchanged and counts as found only if it is
            // not blank.
            value = info;

            if (keyPair != null)
            {
                if (string.IsNullOrWhiteSpace(info))
                {
                    return false;
                }

                // The pair's name is bound to its number as a variable for the CodingSeb
                // evaluator. The script result is then turned into text with ToString, so if the
                // expression yields 4, value becomes "4".
                var scEvaluatorExpression = new CodingSeb.ExpressionEvaluator.ExpressionEvaluator();
                scEvaluatorExpression.Variables.Add(keyPair.Item1, keyPair.Item2);
                try
                {
                    value = scEvaluatorExpression.ScriptEvaluate(info).ToString();
                }
                catch (Exception e)
                {
                    // Any failure in evaluating or converting the result is logged and then
                    // rethrown to the caller, rather than being reported as false.
                    APEnvironment.LogWrapper.Error(string.Empty, e.Message, e);
                    throw e;
                }
            }
            else
            {
                return !string.IsNullOrWhiteSpace(value);
            }

            return true;
        }

        /// <summary>
        /// Gets Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="keyPair"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetInfo(string info, Tuple<string, int> keyPair, out long value)
        {
            // The -1 remains only when the text step fails. Otherwise TryParse overwrites it,
            // setting 0 on a parse failure.
            value = -1;

            string infoValue;
            if (!this.GetInfo(info, keyPair, out infoValue))
            {
                return false;
            }

            // Parses plain decimal text: "12" gives 12 and true, while non-numeric text gives
            // false.
            return long.TryParse(infoValue, out value);
        }

        /// <summary>
        /// Gets Info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="keyPair"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetInfo(string info, Tuple<string, int> keyPair, out int value)
        {
            value = -1;

            string infoValue;
            if (!this.GetInfo(info, keyPair, out infoValue))
            {
                return false;
            }

            // Same rule as the long overload, but the result must also fit in an int.
            return int.TryParse(infoValue, out value);
        }

        /// <summary>
        /// APEnvironment.DataElementHelper
        /// </summary>
        private IDataElementHelper3 DataElementHelper
        {
            // Read anew on each access. The as cast yields null if the environment's helper does
            // not implement IDataElementHelper3.
            get { return (APEnvironment.DataElementHelper as IDataElementHelper3); }
        }

        #endregion
    }
}
