using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic;
using Xunit;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.Tests
{
    public class IecVarBrowsingTests
    {
        [Fact]
        public void SymbolInfo_ReadsTheNativeStructWithTheAccessCharAsOneByte()
        {
            Type symbolInfo = typeof(VariableInformationType).Assembly.GetType("PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse.PInvoke+SymbolInfo");
            int size = Marshal.SizeOf(symbolInfo);
            int accessOffset = Marshal.OffsetOf(symbolInfo, "Access").ToInt32();
            IntPtr native = Marshal.AllocHGlobal(size);
            try
            {
                for (int i = 0; i < size; i++)
                    Marshal.WriteByte(native, i, 0);
                Marshal.WriteInt32(native, 2 * IntPtr.Size, 7);
                Marshal.WriteByte(native, accessOffset, (byte)'R');
                Marshal.WriteByte(native, accessOffset + 1, (byte)'W');

                object info = Marshal.PtrToStructure(native, symbolInfo);

                Assert.Equal(2 * IntPtr.Size + 8, accessOffset);
                Assert.Equal(7u, symbolInfo.GetField("TypeId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(info));
                Assert.Equal('R', symbolInfo.GetField("Access", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(info));
            }
            finally
            {
                Marshal.FreeHGlobal(native);
            }
        }
    }
}
