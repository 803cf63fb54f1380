using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;
using Xunit;

// The tests act as the safety test driver, the caller the converter's test hook accepts.
[assembly: PlugInGuid("3156DF7F-DFE2-431c-922C-A0BC31AFC74E")]

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.Tests
{
    public class GSDMLConverterTests
    {
        static IConverterFactory Factory()
        {
            return ComponentManager.Singleton.CreateInstance<IConverterFactory>(new Guid("{FC467070-0B50-4296-B95D-FACFDF418762}"));
        }

        [Fact]
        public void StandardSubmodule_GivesDescriptionAndCrcFiles()
        {
            ISubmoduleConverter converter = Factory().GetSubmoduleConverter();
            converter.IoData.Inputs.AddDataItem(IoDataType.Integer16, false, "speed");
            converter.IoData.Outputs.AddDataItem(IoDataType.Unsigned8, true, "lamps");
            converter.AddLangResource("en-en", "speed", "Motor speed");
            Dictionary<string, string> files;
            try
            {
                string stHash = converter.GenerateDevice("module.xml", "Drive A", "1:2", out files);

                Assert.Equal(new[] { "SafetyDescription", "SafetyDescriptionCRC", "SafetyMapping", "SafetyMappingCRC" }, files.Keys);
                Assert.EndsWith("module.1%3A2.sdd.xml", files["SafetyDescription"]);
                string stXml = File.ReadAllText(files["SafetyDescription"]);
                Assert.Contains("name=\"Drive A\"", stXml);
                Assert.Contains("description=\"Motor speed\"", stXml);
                Assert.Equal(4, new FileInfo(files["SafetyDescriptionCRC"]).Length);
                // The hash covers the data types of the items, inputs first.
                string stTypes = BitConverter.ToString(MD5.Create().ComputeHash(new[] { (byte)IoDataType.Integer16, (byte)IoDataType.Unsigned8 })).Replace("-", "");
                Assert.Equal(stTypes, stHash);
            }
            finally
            {
                converter.CleanUp();
            }
            Assert.False(Directory.Exists(Path.GetDirectoryName(files["SafetyDescription"])));
        }

        [Fact]
        public void SafeSubmodule_WithWrongParameterDescriptionCrc_IsRefused()
        {
            ISafeSubmoduleConverter converter = Factory().GetSafeSubmoduleConverter();
            IFParameterRecordData fParams = converter.FParamRecordData;
            fParams.CheckiPar.AllowedValues.Add(FCheckiParValue.NoCheck);
            fParams.Sil.AllowedValues.Add(FSILValue.SIL3);
            fParams.Sil.DefaultValue = FSILValue.SIL3;
            fParams.CrcLength.AllowedValues.Add(FCRCLengthValue.ThreeByteCrc);
            foreach (IRangeParameter<ushort> parameter in new[] { fParams.BlockID, fParams.ParVersion, fParams.SourceAdd, fParams.DestAdd, fParams.WdTime, fParams.ParCRC })
                parameter.Visible = true;
            fParams.ParVersion.Max = 1;
            fParams.ParVersion.DefaultValue = 1;
            fParams.SourceAdd.Max = fParams.DestAdd.Max = fParams.WdTime.Max = fParams.ParCRC.Max = 65535;
            fParams.DestAdd.DefaultValue = 100;
            fParams.WdTime.DefaultValue = 150;
            fParams.ParamDescCRC = 0x1234;
            Dictionary<string, string> files;

            var ex = Assert.Throws<GSDMLConverterAppException>(() => converter.GenerateDevice("module.xml", "Safe drive", "3", out files));

            Assert.Equal(ErrorID.FParameterDescCRCError, ex.ErrorID);
        }

        [Fact]
        public void TestHook_OfTheListedTestDriver_SeesTheCleanUpOfAFailedConversion()
        {
            var manager = new DataManipulationMgr();
            var seen = new List<string>();
            manager.IncomingObject += (sender, e) => seen.Add(e.DataIdentifier);
            ISafeSubmoduleConverter converter = Factory().GetSafeSubmoduleConverter();
            Dictionary<string, string> files;

            Assert.Throws<GSDMLConverterArgException>(() => converter.GenerateDevice(Path.Combine("folder", "module.xml"), "Safe drive", "3", out files));

            Assert.Equal(new[] { "GSDMLConverterUnprotectFiles" }, seen);
        }
    }
}
