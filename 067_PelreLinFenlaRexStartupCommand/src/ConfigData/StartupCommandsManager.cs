/*
 * Loads the built-in startup command definitions and the supported-device list from one JSON
 * document embedded in the assembly, and checks whether a device appears in that list.
 * InitStartupCommands turns each JSON command entry into a new StartupCommandBase, looking up its
 * display name and description as keys in the Resources table. The remaining classes are the
 * Json.NET shapes of that document and of template data, where templates and commands resolve
 * their shown text through the same resource table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.StartupCommand.Resource;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.StartupCommand.ConfigData
{
    class StartupCommandsManager : IStartupCommandManager
    {
        /// <summary>
        /// Manifest name of the embedded JSON; both InitStartupCommands and GetSupportedType read
        /// from it.
        /// </summary>
        private readonly string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.StartupCommand.ConfigData.ConfigData.json";

        /// <summary>
        /// Every call re-reads the resource and returns new objects, so callers such as
        /// ConfigurationFile can change them without affecting later calls.
        /// </summary>
        public List<IStartupCmd> InitStartupCommands()
        {
            var res = new System.Resources.ResourceManager("PelreLin.FenlaRex.StartupCommand.Resource.Resources", typeof(Resources).Assembly);
            List<IStartupCmd> cmdList = new List<IStartupCmd>();
            ConfigData data;
            using (var rs = new StreamReader(typeof(StartupCommandsManager).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
            {
                data = JsonConvert.DeserializeObject<ConfigData>(rs.ReadToEnd());
            }

            foreach (var cmd in data.Commands)
            {
                IStartupCmd cmdItem = new StartupCommandBase();
                cmdItem.Name = cmd.CommandName;
                // Description and DisplayName in the JSON are resource keys, not text;
                // ResourceManager.GetString returns the string for the current UI culture.
                cmdItem.Description = res.GetString(cmd.Description);
                cmdItem.DisplayName = res.GetString(cmd.DisplayName);
                cmdItem.SectionName = cmd.sectionName;
                cmdItem.SpecificDir = cmd.SpecificDir;
                cmdItem.IsKeepEnabled = cmd.SupportKeep;
                cmdItem.Keep = cmd.Keep;
                cmdItem.ExeTimes = cmd.Exetimes;
                cmdItem.SourceType = cmd.SourceType;
                cmdItem.Protect = cmd.Protect;
                cmdItem.Return = cmd.Return;
                cmdList.Add(cmdItem);
            }

            return cmdList;
        }

        public List<DeviceInfo> GetSupportedType()
        {
            // Deserializes the same document as InitStartupCommands but keeps only its
            // supporteddevices array.
            DeviceCollection data;
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
            {
                data = JsonConvert.DeserializeObject<DeviceCollection>(reader.ReadToEnd());
            }

            return data.SupportedDevices;
        }

        public bool IsSupportedDevice(IEnumerable<DeviceInfo> supporteddevices, IDeviceIdentification id)
        {
            // A device matches when one entry has the same Id, the same Type text as id.Type
            // formatted with the current culture, and a CompatibleVer filter that matches
            // id.Version; an empty list gives false.
            return supporteddevices.Any(d => d.Id == id.Id && d.Type == id.Type.ToString(CultureInfo.CurrentCulture) && new CompatibleVersionFilter(d.CompatibleVer).Match(id.Version));
        }

    }

    /// <summary>
    /// Top-level shape of the embedded JSON for command definitions.
    /// </summary>
    class ConfigData
    {
        [JsonProperty("commands")]
        public List<Command> Commands { get; set; }
    }

    class Command
    {
        [JsonProperty("commandname")]
        public string CommandName { get; set; }

        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        [JsonProperty("sectionname")]
        public string sectionName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("guid")]
        public Guid CommandGuid { get; set; }

        [JsonProperty("specificdir")]
        public string SpecificDir { get; set; }

        [JsonProperty("supportkeep")]
        public bool SupportKeep { get; set; }

        [JsonProperty("keep")]
        public bool Keep { get; set; }

        /// <summary>
        /// Kept as text to match the string ExeTimes of IStartupCmd.
        /// </summary>
        [JsonProperty("exetimes")]
        public string Exetimes { get; set; }

        /// <summary>
        /// Copied unchanged into IStartupCmd.SourceType.
        /// </summary>
        [JsonProperty("sourcetype")]
        public int SourceType { get; set; }

        [JsonProperty("protect")]
        public bool Protect { get; set; }

        [JsonProperty("return")]
        public bool Return { get; set; }

        /// <summary>
        /// Looks up DisplayName as a resource key on each read; a key missing from the table gives
        /// null.
        /// </summary>
        public string NameInTemplate
        {
            get
            {
                return resourceManager.GetString(DisplayName);
            }
        }

        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("PelreLin.FenlaRex.StartupCommand.Resource.Resources", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources).Assembly);
    }

    /// <summary>
    /// Shape read by GetSupportedType from the same JSON document.
    /// </summary>
    internal class DeviceCollection
    {
        [JsonProperty("supporteddevices")]
        public List<DeviceInfo> SupportedDevices { get; set; }
    }
    internal class DeviceInfo
    {
        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("CompatibleVer")]
        public string CompatibleVer { get; set; }
    }

    /// <summary>
    /// A named group of commands, observable through MvvmLight; templatename and detailstring are
    /// resource keys that TemplateName and Details resolve on each read.
    /// </summary>
    internal class TemplateItem : GalaSoft.MvvmLight.ObservableObject
    {
        [JsonProperty("templatename")]
        public string templatename { get; set; }

        public string TemplateName
        {
            get
            {
                return resourceMan.GetString(templatename);
            }
        }

        readonly System.Resources.ResourceManager resourceMan = new System.Resources.ResourceManager("PelreLin.FenlaRex.StartupCommand.Resource.Resources", typeof(Resources).Assembly);
        [JsonProperty("commands")]
        public System.Collections.ObjectModel.ObservableCollection<Command> CmdGroup { get; set; }

        [JsonProperty("details")]
        public string detailstring { get; set; }

        public string Details
        {
            get
            {
                return resourceMan.GetString(detailstring);
            }
        }
    }

    /// <summary>
    /// Root shape of a JSON document holding a templates array.
    /// </summary>
    internal class TemplateData
    {
        [JsonProperty("templates")]
        public List<TemplateItem> Templates { get; set; }
    }

}
