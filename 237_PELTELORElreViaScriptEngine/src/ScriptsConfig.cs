/*
 * Loads 16 script command slots from config.json in a folder under the component root and 16 more
 * from the same file name under common application data, joining them into one list of 32 entries.
 * Missing, unreadable or short files are padded with null entries, so each slot keeps a fixed
 * index. BasePath maps a slot index back to its folder: indexes below CMD_IDX map to the root
 * folder, and higher ones map to the common data folder. The single instance is built on first
 * Singleton access and then reused.
 */
namespace PELTELOR.ElreVia.ScriptEngine
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Utilities;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    internal class ScriptsConfig
    {
        /// <summary>
        /// Null until the first Singleton access.
        /// </summary>
        private static ScriptsConfig s_commandMapping = null;

        private List<ScriptCommand> _commands;
        private static string CONFIGURATION_FILE = "config.json";
        private static string CONFIGURATION_DIR = "Script Commands";
        private LList<ScriptCommand> _scriptCommands = new LList<ScriptCommand>();
        /// <summary>
        /// Slot count per file and the boundary between the two folders in BasePath.
        /// </summary>
        public readonly static int CMD_IDX = 16;

        private ScriptsConfig()
        {
            ScriptCommand[] scriptCommands = this.ReadConfiguration(Path.Combine(BasePath(0), CONFIGURATION_FILE));
            ScriptCommand[] personalScriptCommands = this.ReadConfiguration(Path.Combine(BasePath(CMD_IDX), CONFIGURATION_FILE));
            _commands = new List<ScriptCommand>();

            // Order matters: slots 0–15 come from the root file and slots 16–31 from the common
            // data file, matching BasePath(nIndex).
            _commands.AddRange(scriptCommands);
            _commands.AddRange(personalScriptCommands);
        }

        ScriptCommand[] ReadConfiguration(string stConfigFilePath)
        {
            List<ScriptCommand> commands = new List<ScriptCommand>();

            // A missing file leaves the list empty, and it is padded below.
            if (AuthFile.Exists(stConfigFilePath))
            {
                string configJSon = AuthFile.ReadAllText(stConfigFilePath, Encoding.UTF8);

                try
                {
                    // A parse error is reported and leaves the list empty; the JSON text "null"
                    // yields null, which is handled below.
                    commands = JsonConvert.DeserializeObject<List<ScriptCommand>>(configJSon);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error($"Error while reading configuration file {stConfigFilePath}{Environment.NewLine}{ex.Message}", "ScriptCommandConfigFileError");
                }
            }

            if (commands == null)
                commands = new List<ScriptCommand>();

            //Check default commands
            if(commands.Count < 16)
            {
                // Pads with null entries: a file with 3 commands gets 13 nulls, leaving slots 3–15
                // empty.
                commands.AddRange(new ScriptCommand[16 - commands.Count]);
            }
            // Longer files are cut to 16: a file of 20 commands keeps only its first 16.
            return commands.GetRange(0, 16).ToArray();
        }

        public static ScriptsConfig Singleton
        {
            get
            {
                if (s_commandMapping == null)
                {                    
                    s_commandMapping = new ScriptsConfig();                   
                }

                return s_commandMapping;
            }
        }

        public List<ScriptCommand> Commands { get => _commands; }

        public static string BasePath(int nIndex)
        {
            // Example: BasePath(5) is RootFolder\Script Commands, and BasePath(20) is
            // CommonApplicationData\ProductPathComponent\Script Commands.
            return nIndex < CMD_IDX ? Path.Combine(ComponentManager.Singleton.RootFolder, CONFIGURATION_DIR) : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), APEnvironment.Engine.OEMCustomization.ProductPathComponent, CONFIGURATION_DIR);
        }
    }


    /// <summary>
    /// Json.NET honours these attributes, so the JSON keys are Name, Desc, Icon, Path and Params;
    /// Description is read from "Desc".
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    class ScriptCommand
    {
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Name", Order = 0)]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Desc", Order = 1)]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Icon", Order = 2)]
        public string Icon { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Path", Order = 3)]
        public string Path { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Name = "Params", Order = 4)]
        public List<string> Params { get; set; }

        public ScriptCommand(string name, string desc, string icon, string path, List<string> parameters)
        {
            Name = name;
            Description = desc;
            Icon = icon;
            Path = path;
            Params = parameters;
        }

        /// <summary>
        /// Json.NET's ShouldSerialize convention omits Params from output when it is null or empty.
        /// </summary>
        public bool ShouldSerializeParams()
        {
            if(Params != null)
                return Params.Count > 0;
            return false;
        }
    }
}
