using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.StartupCommand.Archive;
using PelreLin.FenlaRex.StartupCommand.ConfigData;
using PelreLin.FenlaRex.StartupCommand.Service;
using Xunit;

namespace PelreLin.FenlaRex.StartupCommand.Tests
{
    /// <summary>
    /// Job: the "Startup command" command and what its dialog does (the dialog is WPF and does not run under Mono; its catalogue,
    /// checks, card files and templates are the part's own classes, run here).
    /// </summary>
    public class StartupCommandTests
    {
        static StartupCommandTests()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        static List<CommandViewModelBase> Commands(params string[] names)
        {
            var catalogue = new StartupCommandsManager().InitStartupCommands();
            var factory = new CommandViewModelFactory();
            return names.Select(name => factory.Create(catalogue.Single(c => c.Name == name))).ToList();
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "startupcmd" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Command_IsLoadedUnderItsBatchWord_AndItsCatalogueGivesTheCommandsOfTheCard()
        {
            var command = (PELTELOR.ElreVia.Core.Commands.IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "StartupCommand" });
            Assert.True(command.IsVisible(false));

            List<CommandViewModelBase> commands = Commands("RestoreCurrentControllerApplication", "FirmwareUpdate", "ResetToFactorySettings", "BackupLog");
            Assert.IsType<RestoreApplicationVM>(commands[0]);
            Assert.IsType<FirmwareUpdateVM>(commands[1]);
            Assert.IsType<ResetToFactorySettingVM>(commands[2]);
            Assert.Equal(typeof(CommandViewModelBase), commands[3].GetType());
        }

        [Fact]
        public void Generate_WritesTheCommandFileInTheirOrder_AndCopiesItToTheCard()
        {
            var messages = new MessageService();
            var generator = new SDCardFileGenerator(messages);
            string card = NewFolder();

            Assert.True(generator.Generate(card, Commands("BackupLog", "ResetToFactorySettings")));
            Assert.True(generator.Copy(card));

            Assert.Empty(messages.GetMessages());
            string ini = Path.Combine(card, "PLC CARD", "StartupCmds", "Command", "PLCCmd.ini");
            Assert.Equal(("BackupLog", "ResetToFactorySettings"), (Ini.Read("StartupCmd", "Cmd1", null, ini), Ini.Read("StartupCmd", "Cmd2", null, ini)));
            Assert.Equal(("1", "0", "PLC CARD/StartupCmds/BackupLog"),
                (Ini.Read("BackupLog", "exeTimes", null, ini), Ini.Read("BackupLog", "Keep", null, ini), Ini.Read("BackupLog", "SrcPath", null, ini)));
            Assert.True(Directory.Exists(Path.Combine(card, "PLC CARD", "StartupCmds", "BackupLog")));
        }

        [Fact]
        public void Checks_RefuseADuplicate_AndWarnOfAResetAfterARestore()
        {
            var messages = new MessageService();
            var generator = new SDCardFileGenerator(messages);

            Assert.False(generator.PreGenerate(NewFolder(), Commands("BackupLog", "BackupLog")));
            CmdMessage duplicate = Assert.Single(messages.GetMessages());
            Assert.Equal((Severity.Error, "2"), (duplicate.Severity, duplicate.Index));

            messages.Clear();
            List<CommandViewModelBase> commands = Commands("RestoreCurrentProjectSource", "ResetToFactorySettings");
            Assert.True(CommonCommandChecker.CheckOrder(messages, commands[1], commands, "2"));
            Assert.Equal(Severity.Warning, Assert.Single(messages.GetMessages()).Severity);

            commands[0].ExeTimes = "0";
            Assert.False(generator.PreGenerate(NewFolder(), commands));
        }

        [Fact]
        public void Template_SavedAndOpened_GivesTheCommandsBackWithTheirSettings()
        {
            List<CommandViewModelBase> commands = Commands("BackupLog", "ResetToFactorySettings");
            commands[0].ExeTimes = "3";
            string file = Path.Combine(NewFolder(), "template.xml");

            new ConfigurationFile().Save(commands, file);
            List<CommandViewModelBase> opened = new ConfigurationFile().Open(file, out bool invalid);

            Assert.False(invalid);
            Assert.Equal(new[] { "BackupLog", "ResetToFactorySettings" }, opened.Select(c => c.StartupCommand.Name));
            Assert.Equal("3", opened[0].ExeTimes);
        }
    }
}
