using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer.Tests
{
    /// <summary>
    /// One test per job of 232: scripts run by the program (the launcher 031 in this test's bin/ folder, --runscript) with
    /// the script object "modulerepository" and the extensions 232 gives the project's objects.
    /// </summary>
    public class ScriptTests
    {
        static readonly string s_folder = Path.GetDirectoryName(new Uri(typeof(ScriptTests).Assembly.CodeBase).LocalPath);

        /// <summary>The declarations the scripts create: a toplevel module Valve (a parameter Speed, an output Open, a slot Drives that takes any module) and a module Drive (the scripts make no function blocks: the modules name none).</summary>
        const string DECLARATIONS =
            "VALVE = \"MODULE Valve\\nSEC std.Toplevel\\n GVLName := GVL_Valves;\\nEND_SEC\\n"
            + "SEC std.Parameters\\n SEC Param : Speed\\n  Variable := iSpeed;\\n  Default := 10;\\n  Type := INT;\\n END_SEC\\nEND_SEC\\n"
            + "SEC std.Io\\n SEC Output : Open\\n  Variable := xOpen;\\n  Type := BOOL;\\n END_SEC\\nEND_SEC\\n"
            + "SEC std.Slots\\n SEC Slot : Drives\\n  Variable := aDrives;\\n END_SEC\\nEND_SEC\\n\"\n"
            + "DRIVE = \"MODULE Drive\\n\"\n";

        /// <summary>Runs the script in a new primary project (made by the script); the script's lines written with Severity.Script.</summary>
        static (int ExitCode, string[] Lines, string Err) RunScript(string stScript)
        {
            string folder = Path.Combine(Path.GetTempPath(), "232test_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string script = Path.Combine(folder, "test.py");
                File.WriteAllText(script, "projects.create(\"" + Path.Combine(folder, "test.project").Replace("\\", "/") + "\", True)\n"
                    + "def say(text):\n    system.write_message(Severity.Script, 'OUT ' + text)\n" + DECLARATIONS + stScript);
                var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(s_folder, "031_PelreLinFenlaRex.exe") + "\" --noUI --profile=DIADesigner-AX \"--runscript=" + script + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = s_folder
                };
                using (Process process = Process.Start(psi))
                {
                    var err = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(120000), "the launcher did not end");
                    string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("OUT ")).Select(l => l.Substring(4)).ToArray();
                    return (process.ExitCode, lines, err.Result);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModuleRepository_FindsModules_AndAddsToplevelAndSubmoduleInstances()
        {
            var result = RunScript(
                "modulerepository.create_module_declaration_object('Valve', VALVE)\n"
                + "modulerepository.create_module_declaration_object('Drive', DRIVE)\n"
                + "say('toplevel modules ' + ','.join(m.name for m in modulerepository.get_toplevel_modules()))\n"
                + "say('all modules ' + ','.join(sorted(m.name for m in modulerepository.get_all_modules())))\n"
                + "valve = modulerepository.find_module('Valve')\n"
                + "v1 = modulerepository.add_toplevel_instance('V1', valve)\n"
                + "slot = v1.slots[0]\n"
                + "d1 = modulerepository.add_submodule_instance('D1', modulerepository.find_module('Drive'), slot, -1)\n"
                + "say('toplevel instances ' + ','.join(i.get_name() for i in modulerepository.get_toplevel_instances()))\n"
                + "say('all instances ' + ','.join(sorted(i.get_name() for i in modulerepository.get_all_instances())))\n"
                + "try:\n    modulerepository.add_toplevel_instance('D2', modulerepository.find_module('Drive'))\nexcept Exception as e:\n    say('refused: ' + str(e))\n");

            Assert.True(result.ExitCode == 0, result.Err);
            Assert.Equal(new[]
            {
                "toplevel modules Valve",
                "all modules Drive,Valve",
                "toplevel instances V1",
                "all instances D1,V1",
                "refused: The module («Drive») is not a toplevel module.",
            }, result.Lines);
        }

        [Fact]
        public void ObjectExtensions_OfInstancesAndDeclarations_ReadAndChangeThem()
        {
            var result = RunScript(
                "decl = modulerepository.create_module_declaration_object('Valve', VALVE)\n"
                + "say('declaration ' + str(decl.is_module_declaration_object) + ' ' + decl.decltext.split('\\n')[0])\n"
                + "v1 = modulerepository.add_toplevel_instance('V1', modulerepository.find_module('Valve'))\n"
                + "speed = v1.parameters[0]\n"
                + "say('parameter ' + speed.id + ' ' + speed.type + ' ' + speed.get_value())\n"
                + "speed.set_value('25')\n"
                + "say('set ' + v1.parameters[0].get_value() + ' initial ' + v1.parameters[0].get_initial_value())\n"
                + "opened = v1.ios[0]\n"
                + "say('io ' + opened.id + ' output ' + str(opened.is_output) + ' ' + opened.get_display_mapping())\n"
                + "opened.set_expression_mapping('GVL.xValveOpen')\n"
                + "say('mapped ' + v1.ios[0].get_display_mapping())\n"
                + "say('module ' + v1.module.name + ' gvl ' + v1.toplevel_info.gvl_name)\n"
                + "decl.decltext = VALVE.replace('Default := 10', 'Default := 11')\n"
                + "say('changed ' + modulerepository.find_module('Valve').parameters[0].get_value())\n");

            Assert.True(result.ExitCode == 0, result.Err);
            Assert.Equal(new[]
            {
                "declaration True MODULE Valve",
                "parameter Speed INT 10",
                "set 25 initial 10",
                "io Open output True <missing>",
                "mapped GVL.xValveOpen",
                "module Valve gvl GVL_Valves",
                "changed 11",
            }, result.Lines);
        }
    }
}
