// Written for this build: makes the files of the startup commands for the controller's card (not shipped). This build's own layout:
// below "PLC CARD" each command's folder (its SpecificDir) with what the command made, and "StartupCmds\Command\PLCCmd.ini":
// a [StartupCmd] section naming the commands in their order (Cmd1=..., Cmd2=...), then one section per command with its keys
// (Keep, exeTimes, encrypt, Return, SrcPath and what the command adds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class SDCardFileGenerator : FileGeneratorBase, IFileGenerator
    {
        private readonly MessageService _messageService;
        private string _generatedPath;

        public SDCardFileGenerator(MessageService messageService)
        {
            _messageService = messageService ?? throw new ArgumentNullException(nameof(messageService));
        }

        /// <summary>The folder the last Generate made the files in (its "PLC CARD" folder), or null.</summary>
        public string GetPath()
        {
            return _generatedPath;
        }

        /// <summary>Checks every command (its line is its place, from 1); each failing one is marked Failed. True when all pass.</summary>
        public bool PreGenerate(string targetDir, IList<CommandViewModelBase> cmdList)
        {
            bool allValid = true;
            for (int i = 0; i < cmdList.Count; i++)
            {
                CommandViewModelBase cmd = cmdList[i];
                if (!cmd.Validate(_messageService, (i + 1).ToString(CultureInfo.InvariantCulture), cmdList))
                {
                    cmd.Status = CommandStatus.Failed;
                    allValid = false;
                }
            }
            return allValid;
        }

        /// <summary>Checks and runs the commands in a new temporary folder and writes their INI file; false when one fails.</summary>
        public bool Generate(string targetDir, IList<CommandViewModelBase> cmdList)
        {
            _generatedPath = null;
            if (!PreGenerate(targetDir, cmdList))
                return false;
            ResetTempRandomPath();
            string root = GetTempRandomPath();

            var sections = new List<KeyValuePair<string, IDictionary<string, string>>>();
            var order = new Dictionary<string, string>();
            sections.Add(new KeyValuePair<string, IDictionary<string, string>>(Constants.STARTUP_COMMAND_SECTION_NAME, order));
            for (int i = 0; i < cmdList.Count; i++)
            {
                CommandViewModelBase cmd = cmdList[i];
                string lineId = (i + 1).ToString(CultureInfo.InvariantCulture);
                cmd.Status = CommandStatus.Running;
                if (!cmd.Execute(_messageService, lineId))
                {
                    cmd.Status = CommandStatus.Failed;
                    return false;
                }
                cmd.CreateIniConfigContent();
                var keys = new Dictionary<string, string>(cmd.IniConfigDic ?? new Dictionary<string, string>());
                if (!string.IsNullOrEmpty(cmd.SpecificDir))
                    keys[Constants.SRC_PATH] = cmd.SpecificDir;
                string section = cmd.StartupCommand.SectionName;
                order["Cmd" + lineId] = section;
                sections.Add(new KeyValuePair<string, IDictionary<string, string>>(section, keys));
                cmd.Status = CommandStatus.Success;
            }
            Ini.Write(root + Local(Constants.INI_DIRECTORY_PATH + Constants.INI_FILE_NAME), sections);
            _generatedPath = root + Local(Constants.SD_ROOT_DIR_NAME);
            return true;
        }

        /// <summary>Copies the generated "PLC CARD" folder to the root of the card (replacing the files there).</summary>
        public bool Copy(string targetDir)
        {
            if (string.IsNullOrEmpty(_generatedPath) || !Directory.Exists(_generatedPath))
                return false;
            string target = Path.Combine(targetDir, Local(Constants.SD_ROOT_DIR_NAME).TrimStart(Path.DirectorySeparatorChar));
            // The commands' folders are made even when empty (the controller writes into them, e.g. a backup).
            foreach (string folder in Directory.GetDirectories(_generatedPath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(target, folder.Substring(_generatedPath.Length).TrimStart(Path.DirectorySeparatorChar, '\\', '/')));
            foreach (string file in Directory.GetFiles(_generatedPath, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(_generatedPath.Length).TrimStart(Path.DirectorySeparatorChar, '\\', '/');
                string destination = Path.Combine(target, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
            return true;
        }

        /// <summary>The constants' paths (written with backslashes) with this system's separator.</summary>
        private static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
