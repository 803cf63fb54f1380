/*
 * Holds one customization entry read from JSON: the controller groups it applies to, a page type,
 * and item lists kept as loose dictionaries and objects. Controllers flattens the groups for the
 * editor factory's match check, and the copy constructor shares the source's lists instead of
 * duplicating them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.VersionCompatibilityManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using APEnvironment = PelreLin.FenlaRex.AXDeviceConfig.APEnvironment;
using ControlLib = PelreLin.FenlaRex.ControlLib;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceCommunicationEditor;


namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Customization for NativePage parameters
    /// </summary>
    class NativePageCustomizationParam
    {
        /// <summary>
        /// Compatible controllers.
        /// </summary>
        [JsonProperty("controllers")]
        public List<List<DeviceObjectInfo>> GroupControllers { get; set; }

        /// <summary>
        /// Controllers for check
        /// </summary>
        [JsonIgnore]
        public List<DeviceObjectInfo> Controllers
        {
            get
            {
                // The flattened list is cached in _controllers; if flattening yields nothing, the
                // groups are scanned again on every read.
                if (_controllers.Any())
                {
                    return _controllers;
                }
                // Groups are concatenated in order, e.g. [[A,B],[C]] gives [A,B,C].
                foreach (var c in GroupControllers)
                {
                    _controllers.AddRange(c);
                }
                return _controllers;
            }
        }
        /// <summary>
        /// Page Type
        /// </summary>
        [JsonProperty("page_type")]
        public string PageType { get; set; }

        /// <summary>
        /// Parameter Info List
        /// </summary>
        [JsonProperty("items")]
        public List<Dictionary<string, object>> ItemList { get; set; }


        /// <summary>
        /// Customized Parameter Info List
        /// </summary>
        [JsonProperty(PropertyName = "customized_items", Required = Required.Default)]
        public List<object> CustomizedItemList { get; set; }

        /// <summary>
        /// Controller Info List
        /// </summary>
        private List<DeviceObjectInfo> _controllers = new List<DeviceObjectInfo>();
        /// <summary>
        /// Default constructor
        /// </summary>
        public NativePageCustomizationParam()
        {
        }
        public NativePageCustomizationParam(NativePageCustomizationParam target)
        {
            // A null source leaves every property null.
            if (target == null)
            {
                return;
            }

            // Reference copies, so both instances share the same lists, while _controllers starts
            // empty here and is rebuilt on the first read of Controllers.
            this.GroupControllers = target.GroupControllers;
            this.PageType = target.PageType;
            this.ItemList = target.ItemList;
            this.CustomizedItemList = target.CustomizedItemList;
        }
    }
}
