/*
 * Saves a list of startup commands to an XML file and reads such a file back into command view
 * models. Save builds a Commands root with one Command element per item, holding the name as an
 * attribute and its Keep, ExeTimes, Exit and optional Source values as CDATA text. Open loads the
 * document into the shared _xmlDoc, checks it, then matches each saved name against the built-in
 * definitions from StartupCommandsManager and overwrites their values from the file. Values that
 * fail to parse are replaced by defaults and raise a flag that Open hands back to the caller.
 */
using PelreLin.FenlaRex.StartupCommand.ConfigData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.FenlaRex.StartupCommand.Archive
{
    class ConfigurationFile
    {
        /// <summary>
        /// Holds the document last built by Save or loaded by Open; the private helpers read it, so
        /// Open must load it before validating and parsing.
        /// </summary>
        XDocument _xmlDoc = null;

        const string ROOT_NODE = "Commands";
        const string COMMAND_NODE = "Command";
        const string NAME = "Name";
        const string INFORMATION = "Information";
        const string KEEP = "Keep";
        const string EXE_TIMES = "ExeTimes";
        const string EXIT = "Exit";
        const string SOURCE = "Source";
        const string BACKUP_LOG_COMMAND_NAME = "BackupLog";
        const string BACKUP_APPLICATION_COMMAND_NAME = "BackupApplication";
        const string BACKUP_SOURCE_COMMAND_NAME = "BackupSource";
        const string EXE_TIMES_ENABLE = "ExeTimesEnabled";

        /// <summary>
        /// Set by UpdateCommandInfo whenever a stored value is replaced by a default, and cleared
        /// at the start of each parse.
        /// </summary>
        private bool _isInvalidValue = false;

        public void Save(IEnumerable<CommandViewModelBase> cmdList, string filePath)
        {
            // An empty list returns before any document is built, so no file is written and an
            // existing file at filePath stays unchanged.
            if (!cmdList.Any())
                return;

            _xmlDoc = new XDocument(new XDeclaration("1.0.0.0", "utf-8", "yes"));
            var rootElement = new XElement(ROOT_NODE);
            _xmlDoc.Add(rootElement);

            foreach (var cmd in cmdList)
            {
                AddCommandNode(_xmlDoc.Root, cmd);
            }

            _xmlDoc.Save(filePath);
        }

        private void AddCommandNode(XContainer parentElement, CommandViewModelBase cmd)
        {
            var element = new XElement(
                COMMAND_NODE,
                new XAttribute(NAME, cmd.StartupCommand.Name));

            AddCommandInfo(element, cmd.StartupCommand);

            parentElement.Add(element);
        }

        private void AddCommandInfo(XContainer cmdElement, IStartupCmd cmd)
        {
            var infoElement = new XElement(INFORMATION);
            infoElement.Add(new XElement(KEEP, new System.Xml.Linq.XCData(cmd.Keep.ToString(CultureInfo.InvariantCulture))));
            infoElement.Add(new XElement(EXE_TIMES, new XCData(cmd.ExeTimes.ToString(CultureInfo.InvariantCulture))));
            // The command's Return value is stored under the Exit element and read back into
            // Return.
            infoElement.Add(new XElement(EXIT, new XCData(cmd.Return.ToString(CultureInfo.InvariantCulture))));
            if (cmd.Source != null)
            {
                infoElement.Add(new XElement(SOURCE, new XCData(cmd.Source)));
            }

            cmdElement.Add(infoElement);
        }


        /// <summary>
        /// Analysis Configuration File
        /// </summary>
        public List<CommandViewModelBase> Open(string filePath, out bool isExistInvalidValue)
        {
            isExistInvalidValue = false;

            _xmlDoc = XDocument.Load(filePath);

            // A file that loads but fails the checks gives an empty list, with isExistInvalidValue
            // left false.
            if (IsValidConfigFile(filePath))
            {
                var cmdList = GetCommandListFromFile();
                isExistInvalidValue = _isInvalidValue;
                return cmdList;
            }
            return new List<CommandViewModelBase>();
        }

        private bool IsValidConfigFile(string filePath)
        {
            // Valid means the root is named Commands, compared case-sensitively, and at least one
            // Command element exists below it.
            if (_xmlDoc == null || !File.Exists(filePath) || !_xmlDoc.Descendants(COMMAND_NODE).Any() ||
                !string.Equals(_xmlDoc.Root.Name.LocalName, ROOT_NODE, StringComparison.InvariantCulture))
            {
                return false;
            }
            return true;
        }

        private List<CommandViewModelBase> GetCommandListFromFile()
        {
            _isInvalidValue = false;

            var fenlaria = new StartupCommandsManager();
            var cmdList = new List<CommandViewModelBase>();

            foreach (var cmdNode in _xmlDoc.Descendants(COMMAND_NODE))
            {
                // Definitions are rebuilt on every iteration, so each saved entry, even a repeated
                // name, gets its own object; names with no definition are skipped without setting
                // the flag.
                var cmdItem = fenlaria.InitStartupCommands().FirstOrDefault(
                    c => c.Name.Equals(cmdNode.Attribute(NAME).Value, StringComparison.InvariantCulture));

                if (cmdItem != null)
                {
                    UpdateCommandInfo(cmdItem, cmdNode.Element(INFORMATION));

                    var cmdViewModelFactory = new CommandViewModelFactory();

                    var cmd = cmdViewModelFactory.Create(cmdItem);
                    if (cmd != null)
                        cmdList.Add(cmd);
                }
            }
            return cmdList;
        }

        private void UpdateCommandInfo(IStartupCmd cmdItem, XContainer cmdInfoNode)
        {
            bool outValue;

            // When Keep is missing or unparsable, the three backup commands default to false and
            // every other command to true.
            if (bool.TryParse(cmdInfoNode.Element(KEEP)?.Value, out outValue))
                cmdItem.Keep = outValue;
            else
            {
                _isInvalidValue = true;
                if (cmdItem.Name.Equals(BACKUP_LOG_COMMAND_NAME, StringComparison.InvariantCulture) ||
                    cmdItem.Name.Equals(BACKUP_APPLICATION_COMMAND_NAME, StringComparison.InvariantCulture) ||
                    cmdItem.Name.Equals(BACKUP_SOURCE_COMMAND_NAME, StringComparison.InvariantCulture))
                {
                    cmdItem.Keep = false;
                }
                else
                {
                    cmdItem.Keep = true;
                }
            }
            uint value;
            // "3" stays "3", while "-1", "abc" or a missing element become "1" and mark the file
            // invalid.
            if (uint.TryParse(cmdInfoNode.Element(EXE_TIMES)?.Value, out value))
                cmdItem.ExeTimes = value.ToString(CultureInfo.InvariantCulture);
            else
            {
                _isInvalidValue = true;
                cmdItem.ExeTimes = 1.ToString();
            }

            if (bool.TryParse(cmdInfoNode.Element(EXIT)?.Value, out outValue))
                cmdItem.Return = outValue;
            else
            {
                _isInvalidValue = true;
                cmdItem.Return = false;
            }

            // File.Exists is true only for an existing file, so a directory path or a missing file
            // clears Source and sets the flag; an empty or absent value clears it without the
            // flag.
            if (!string.IsNullOrEmpty(cmdInfoNode.Element(SOURCE)?.Value))
            {
                if (File.Exists(cmdInfoNode.Element(SOURCE)?.Value))
                {
                    cmdItem.Source = cmdInfoNode.Element(SOURCE).Value;
                }
                else
                {
                    _isInvalidValue = true;
                    cmdItem.Source = string.Empty;
                }    
            }
            else
            {
                cmdItem.Source = string.Empty;
            }  
        }
    }


}
