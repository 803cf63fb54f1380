using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;
using PELTELOR.ElreVia.Safety.GSDConverter.Test;
using Xunit;

namespace PELTELOR.ElreVia.Safety.GSDConverter.Tests
{
    public class GSDConverterTests
    {
        static IGSDConverter Converter()
        {
            return ComponentManager.Singleton.CreateInstance<IGSDConverter>(new Guid("{1D1322F9-8815-412C-83E9-FAF7B08FE216}"));
        }

        [Fact]
        public void StandardSlave_GivesTheUnsafeDescriptionWithItsChannels()
        {
            var gsd = new GsdData();
            gsd.Channels.In.Add(new Channel(ChannelType.BOOL, 0, 8));
            gsd.Channels.In.Add(new Channel(ChannelType.INT, 8, 16));
            gsd.Channels.Out.Add(new Channel(ChannelType.REAL32, 0, 32));

            string stXml = Encoding.UTF8.GetString(Converter().ConvertToSDD("slave.gsd", "Slave 1", Path.Combine("devices", "slave1.sdd.xml"), gsd));

            Assert.Contains("name=\"Slave 1\"", stXml);
            Assert.Contains("file_id=\"slave1.sdd.xml\"", stXml);
            Assert.Contains("name=\"Unsafe SDD V1.0\"", stXml);
            Assert.Contains("<inputs bit_length=\"24\">", stXml);
            Assert.Contains("type=\"int\" bit_offset=\"8\" bit_length=\"16\"", stXml);
            Assert.Contains("<outputs bit_length=\"32\">", stXml);
        }

        [Fact]
        public void FailSafeSlave_WithWrongParameterDescriptionCrc_IsRefused()
        {
            var gsd = new GsdData { FParameters = new ParamInfo { ParamDescCRC = 0x1234 } };
            gsd.FParameters.Refs.Add(new RefParam("F_Source_Add", 2, 1));
            gsd.FParameters.Refs.Add(new RefParam("F_Dest_Add", 4, 100));
            gsd.FParameters.Refs.Add(new RefParam("F_Par_CRC", 8, 0));

            var ex = Assert.Throws<GSDConverterAppException>(() => Converter().ConvertToSDD("slave.gsd", "Slave 1", "slave1.sdd.xml", gsd));

            Assert.Equal(ErrorID.FParameterDescCRCError, ex.ErrorID);
        }

        [Fact]
        public void FailSafeSlave_ParameterWithAValueList_ChecksItsLowestAndHighestValue()
        {
            var ranged = new ParamInfo();
            var listed = new ParamInfo();
            foreach (ParamInfo info in new[] { ranged, listed })
            {
                info.Refs.Add(new RefParam("F_Source_Add", 2, 1));
                info.Refs.Add(new RefParam("F_Dest_Add", 4, 100) { Values = info == listed ? new long[] { 1, 65534 } : null });
                info.Refs.Add(new RefParam("F_Par_CRC", 8, 0));
            }

            Assert.Equal(ParamDescCRC(ranged), ParamDescCRC(listed));
        }

        static ushort ParamDescCRC(ParamInfo info)
        {
            Type type = typeof(GSD2SDDConverter).Assembly.GetType("PELTELOR.ElreVia.Safety.GSDConverter.CRCCalculator");
            object calculator = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Converter() }, null);
            return (ushort)type.GetMethod("CreateCRC", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IParameterInfo) }, null).Invoke(calculator, new object[] { info });
        }

        /// <summary>
        /// A program that hands an object to the test hook and then writes "returned". Run from a folder whose path
        /// names a listed test driver, and from one that names none (the hook then ends the program).
        /// </summary>
        [Fact]
        public void TestHook_AnswersOnlyTheListedTestDrivers()
        {
            string stBin = Path.GetDirectoryName(new Uri(typeof(GSDConverterTests).Assembly.CodeBase).LocalPath);
            string stTemp = Path.Combine(Path.GetTempPath(), "223test_" + Guid.NewGuid().ToString("N"));
            try
            {
                string stListed = Path.Combine(stTemp, "3156DF7F-DFE2-431c-922C-A0BC31AFC74E");
                string stOther = Path.Combine(stTemp, "OtherPlugIn");

                Assert.Equal("returned", RunHookCaller(stListed, stBin));
                Assert.Equal("", RunHookCaller(stOther, stBin));
            }
            finally
            {
                Directory.Delete(stTemp, true);
            }
        }

        static string RunHookCaller(string stFolder, string stBin)
        {
            Directory.CreateDirectory(stFolder);
            foreach (string stFile in new[] { "223_PELTELOR.dll", "ElreVia.StandIn.dll" })
                File.Copy(Path.Combine(stBin, stFile), Path.Combine(stFolder, stFile));
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("HookCaller"), AssemblyBuilderAccess.Save, stFolder);
            TypeBuilder type = assembly.DefineDynamicModule("HookCaller.exe", "HookCaller.exe").DefineType("Program", TypeAttributes.Public);
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            ILGenerator il = main.GetILGenerator();
            il.Emit(OpCodes.Newobj, typeof(DataManipulationMgr).GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Ldstr, "data");
            il.Emit(OpCodes.Ldstr, "TestData");
            il.Emit(OpCodes.Callvirt, typeof(DataManipulationMgr).GetMethod("ManipulateIncomingObject"));
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ldstr, "returned");
            il.Emit(OpCodes.Call, typeof(Console).GetMethod("Write", new[] { typeof(string) }));
            il.Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            assembly.Save("HookCaller.exe");

            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(stFolder, "HookCaller.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(psi))
            {
                string stOutput = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
                return stOutput;
            }
        }
    }
}
