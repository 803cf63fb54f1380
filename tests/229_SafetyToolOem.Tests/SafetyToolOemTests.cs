using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using SafetyToolOem;
using Xunit;

namespace SafetyToolOem.Tests
{
    public class SafetyToolOemTests
    {
        [Fact]
        public void BrandingComesFromTheEntryAssemblyAttributes()
        {
            // A small program with branding attributes, run as the entry assembly of a new domain.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("SafetyTestTool"), AssemblyBuilderAccess.Save, folder);
            Brand<AssemblyTitleAttribute>(program, "Safety Test Tool");
            Brand<AssemblyProductAttribute>(program, "SafetyTestTool");
            Brand<AssemblyFileVersionAttribute>(program, "2.1.0.7");
            Brand<AssemblyCompanyAttribute>(program, "Test Company");
            var type = program.DefineDynamicModule("SafetyTestTool.exe", "SafetyTestTool.exe").DefineType("Program", TypeAttributes.Public);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            program.SetEntryPoint(main);
            program.Save("SafetyTestTool.exe");

            var domain = AppDomain.CreateDomain("oem", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.ExecuteAssembly(Path.Combine(folder, "SafetyTestTool.exe"));
                domain.DoCallBack(ReadBranding);
                Assert.Equal("Safety Test Tool|SafetyTestTool|2.1.0.7|Test Company|True", domain.GetData("branding"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        private static void Brand<T>(AssemblyBuilder program, string value)
        {
            program.SetCustomAttribute(new CustomAttributeBuilder(typeof(T).GetConstructor(new[] { typeof(string) }), new object[] { value }));
        }

        private static void ReadBranding()
        {
            var oem = OemCustom.Instance;
            AppDomain.CurrentDomain.SetData("branding", string.Join("|", oem.ProductName, oem.ProductIdentification,
                oem.ProductVersion, oem.CompanyName, oem.ProductIcon != null));
        }

        [Fact]
        public void OperationModesHaveDisplayNamesAndOthersAreRefused()
        {
            Assert.Equal("Professional", OperationModesToString.ToString(OperationModes.Professional));
            Assert.Equal("Lite", OperationModesToString.ToString(OperationModes.Lite));
            Assert.Throws<NotImplementedException>(() => OperationModesToString.ToString("lite"));
            Assert.Throws<InvalidCastException>(() => OperationModesToString.ToString(1));
        }
    }
}
