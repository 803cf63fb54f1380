using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace ScriptEngine.Tests
{
    /// <summary>An object a script driver of the test offers to scripts.</summary>
    public class Greeter
    {
        public string Greet(string stName) => "Hello " + stName;
    }

    /// <summary>A script driver of the test (a plug-in the host loads): it provides "greeter".</summary>
    [TypeGuid("{6A0C3C55-2D5E-4D43-9C1B-3C1E5E0F2A71}")]
    public class GreeterDriver : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor) => executor.ProvideObjectForScript("greeter", new Greeter());
    }

    /// <summary>
    /// The classes of the part are internal and their callers (the engine's command and dump classes) are not in the
    /// repository: the tests play those callers through reflection, with the host started as the program starts it.
    /// </summary>
    public class ScriptEngineTests
    {
        static readonly Assembly s_part = Assembly.Load("237_PELTELORElreViaScriptEngine");
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        static Type PartType(string stName) => s_part.GetType("PELTELOR.ElreVia.ScriptEngine." + stName, true);

        static bool s_bStarted;

        static void StartHost()
        {
            if (!s_bStarted)
            {
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
                ComponentManager.Singleton.CreateSystemInstances(null);
            }
            s_bStarted = true;
        }

        // Job: the user script commands are read from "Script Commands/config.json" of the installation folder, 16 slots.
        [Fact]
        public void ScriptsConfig_ReadsTheInstallationsCommandsIntoSixteenSlots()
        {
            StartHost();
            string stDir = Path.Combine(ComponentManager.Singleton.RootFolder, "Script Commands");
            Directory.CreateDirectory(stDir);
            File.WriteAllText(Path.Combine(stDir, "config.json"),
                "[{\"Name\":\"Export\",\"Desc\":\"Export all\",\"Icon\":\"e.ico\",\"Path\":\"export.py\",\"Params\":[\"--all\"]}]");
            try
            {
                object config = PartType("ScriptsConfig").GetProperty("Singleton", All).GetValue(null);
                var commands = (IList)config.GetType().GetProperty("Commands", All).GetValue(config);

                Assert.Equal(32, commands.Count);
                Type commandType = commands[0].GetType();
                Assert.Equal("Export", commandType.GetProperty("Name").GetValue(commands[0]));
                Assert.Equal("export.py", commandType.GetProperty("Path").GetValue(commands[0]));
                Assert.Equal(new List<string> { "--all" }, commandType.GetProperty("Params").GetValue(commands[0]));
                Assert.Null(commands[1]);
            }
            finally
            {
                Directory.Delete(stDir, true);
            }
        }

        // Job: the script files of the installation's "ScriptDir" are indexed by their upper-case first letter.
        [Fact]
        public void ScriptDir_IndexesScriptsByFirstLetter()
        {
            StartHost();
            string stDir = Path.Combine(ComponentManager.Singleton.RootFolder, "ScriptDir");
            Directory.CreateDirectory(Path.Combine(stDir, "more"));
            File.WriteAllText(Path.Combine(stDir, "alpha.py"), "");
            File.WriteAllText(Path.Combine(stDir, "more", "alpha.py"), "");
            File.WriteAllText(Path.Combine(stDir, "1st.py"), "");
            File.WriteAllText(Path.Combine(stDir, "notes.txt"), "");
            try
            {
                object scriptDir = Activator.CreateInstance(PartType("ScriptDir"), true);
                PropertyInfo indexer = scriptDir.GetType().GetProperty("Item");

                object cacheA = indexer.GetValue(scriptDir, new object[] { 'A' });
                object cacheRest = indexer.GetValue(scriptDir, new object[] { char.MinValue });
                object cacheN = indexer.GetValue(scriptDir, new object[] { 'N' });

                Assert.Equal(new[] { "alpha.py", "alpha.py*" }, ((string[])cacheA.GetType().GetProperty("Names").GetValue(cacheA)).OrderBy(n => n).ToArray());
                Assert.Equal(new[] { "1st.py" }, (string[])cacheRest.GetType().GetProperty("Names").GetValue(cacheRest));
                Assert.Equal(0, cacheN.GetType().GetProperty("Count").GetValue(cacheN));
            }
            finally
            {
                Directory.Delete(stDir, true);
            }
        }

        // Job: the scripting API documentation dumper writes the script drivers' entry points and their types as JSON.
        // The dumper names the program's entry assembly, which a test runner doesn't have: the dump runs in a small
        // program beside the tests, started as the IDE starts (host first), with this test's script driver loaded.
        [Fact]
        public void DocuDumper_WritesTheDriversEntryPointsAndTypes()
        {
            string stBin = AppDomain.CurrentDomain.BaseDirectory;
            string stExe = Path.Combine(stBin, "Dump" + Guid.NewGuid().ToString("N") + ".exe");
            var parameters = new CompilerParameters(new[] { "System.dll", Path.Combine(stBin, "ElreVia.StandIn.dll") }, stExe) { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, @"
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
public static class Program
{
    public static void Main()
    {
        ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
        ComponentManager.Singleton.CreateSystemInstances(null);
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        Assembly part = Assembly.Load(""237_PELTELORElreViaScriptEngine"");
        object executor = Activator.CreateInstance(part.GetType(""PELTELOR.ElreVia.ScriptEngine.ScriptExecutor"", true), All, null, new object[] { null, null }, null);
        object dumper = Activator.CreateInstance(part.GetType(""PELTELOR.ElreVia.ScriptEngine.DocuDumper.DocuDumper"", true), All, null, new object[] { null, null, null, null, null, executor }, null);
        dumper.GetType().GetMethod(""DumpTo"").Invoke(dumper, new object[] { Console.Out });
    }
}");
            Assert.Empty(compiled.Errors);
            bool bMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(bMono ? "mono" : stExe, bMono ? "\"" + stExe + "\"" : "") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = stBin };
            string stJson;
            using (Process process = Process.Start(start))
            {
                stJson = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            File.Delete(stExe);

            Assert.Contains("\"Id\": \"EntryPoints:greeter\"", stJson);
            Assert.Contains("\"Id\": \"ScriptEngine.Tests.Greeter, 237_PELTELORElreViaScriptEngine.Tests,", stJson);
        }
    }
}
