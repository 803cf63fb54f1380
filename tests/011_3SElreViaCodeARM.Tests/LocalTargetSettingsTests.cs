using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using Xunit;

namespace PELTELOR.ElreVia.CodeARM.Tests
{
    public class LocalTargetSettingsTests
    {
        [Fact]
        public void LocalTargetSettings_IsAPlugInWhoseSettingsAreTheProvidersSettingsOfTheirPaths()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var provider = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();

            object settingsUser = ComponentManager.Singleton.CreateInstance(new Guid("{616F164D-BCD9-424B-BE4C-C142D203B7C4}"));

            Assert.IsAssignableFrom<ITargetSettingsUser>(settingsUser);
            var expected = new[]
            {
                ("MotorolaByteOrder", CGConstants.TRG_MOTOROLABYTEORDER), ("FloatingPointUnit", CGConstants.TRG_FPU),
                ("CCallingConvention", CGConstants.TRG_C_CALLING_CONVENTION), ("AtomicReadWrite64", CGConstants.TRG_ATOMIC_READ_WRITE_64BIT),
                ("CEStackframe", CGConstants.TRG_CESTACKFRAME), ("StackAlignment", "memory-layout\\stack-alignment"),
                ("ReservedRegisters", CGConstants.TRG_RESERVED_REGISTERS), ("LoadStoreRegisterExclusive", CGConstants.TRG_LOAD_STORE_REGISTER_EXCLUSIVE),
                ("GenerateDIV", CGConstants.TRG_GENERATE_DIV)
            };
            foreach (var (property, path) in expected)
            {
                object setting = settingsUser.GetType().GetProperty(property, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.Same(provider.GetSetting(path), setting);
            }
        }
    }
}
