/*
 * Looks up servo gear-ratio parameters by drive model id, from a JSON configuration embedded in
 * the assembly. A single shared instance is created on first use of Instance, and the JSON is read
 * and parsed only when ConfigData is first read. GetRatio scans the configuration list for an
 * entry whose AxisIds contain the given id, ignoring case. If no entry matches, it uses the first
 * entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    /// <summary>
    /// 依据id匹配对应的齿轮比结构
    /// </summary>
    class ConfigDataMatcher
    {
        private static ConfigDataMatcher _instance = null;

        /// <summary>
        /// This must equal the manifest name of the embedded JSON resource, or no stream is found
        /// and loading fails.
        /// </summary>
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.Common.Model.GearRatioConfig.json";

        private ConfigData _configData = null;

        public static ConfigDataMatcher Instance
        {
            get { return _instance ?? (_instance = new ConfigDataMatcher()); }
        }

        protected ConfigData ConfigData
        {
            get {
                // The parsed configuration is cached, so the resource is read only once per
                // instance.
                if (this._configData == null)
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    using (var resourceStream = assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    using (StreamReader sr = new StreamReader(resourceStream))
                    {
                        string jsonString = sr.ReadToEnd();
                        this._configData = ConfigData.FromJson(jsonString);
                    }
                }
                return this._configData;
            }
        }

        /// <summary>
        /// 依据id返回齿轮比
        /// <param name="axisId">驱动器的产品型号</param>
        /// </summary>
        public Dictionary<string, ServoGearRatio> GetRatio(string axisId)
        {
            ServoGearRatioConfig ratioConfig = null;
            foreach (ServoGearRatioConfig config in this.ConfigData.ConfigList)
            {
                // The first entry listing the id wins, using an ordinal case-insensitive
                // comparison; for example "abc" matches "ABC".
                if (config.AxisIds.Find(p => { return p.Equals(axisId, System.StringComparison.OrdinalIgnoreCase); }) != null)
                {
                    ratioConfig = config;
                    break;
                }
            }
            if (ratioConfig == null)
            {
                // The first entry acts as the default for unknown ids, so an empty ConfigList
                // makes this index throw.
                ratioConfig = this.ConfigData.ConfigList[0];
            }
            Dictionary<string, ServoGearRatio> returnDictionary = ratioConfig.RatioParamters;
            // This second scan uses an invariant-culture case-insensitive comparison and replaces
            // the result when any entry matches. Otherwise the choice made above is kept.
            foreach (ServoGearRatioConfig gearRatioConfig in this.ConfigData.ConfigList)
            {
                if (gearRatioConfig.AxisIds.Find(id => { return string.Compare(id, axisId, System.StringComparison.InvariantCultureIgnoreCase) == 0; }) != null)
                {
                    returnDictionary = gearRatioConfig.RatioParamters;
                    break;
                }
            }
            // The caller receives the dictionary held by the cached configuration, so any change
            // to it shows up in later calls.
            return returnDictionary;
        }
    }
}
