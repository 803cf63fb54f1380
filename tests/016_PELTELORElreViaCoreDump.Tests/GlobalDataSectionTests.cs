using System.IO;
using PELTELOR.ElreVia.CoreDump;
using Xunit;

namespace CoreDump.Tests
{
    public class GlobalDataSectionTests
    {
        /// <summary>A global data section as the older writer stores it: area 3 of 4 bytes at 0x1000 (32-bit pointers), compressed.</summary>
        static GlobalDataSection Load(byte[] areaBytes)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(3);
            writer.Write((uint)areaBytes.Length);
            writer.Write((uint)0x1000);
            new RLECompression().Encode(writer, areaBytes, areaBytes.Length);
            writer.Flush();
            stream.Position = 0;
            var section = new GlobalDataSection(new SwappingBinaryReader(new BinaryReader(stream), false, false), TocEntryFlags.None, 0, (uint)stream.Length, 4);
            section.Load();
            return section;
        }

        [Fact]
        public void APointerIntoTheArea_IsDereferencedToItsBytes_AndOneOutsideOrPastTheEndGivesNone()
        {
            GlobalDataSection section = Load(new byte[] { 0x11, 0x22, 0x33, 0x44 });

            Assert.Equal(3, section.AreaIndex);
            Assert.True(section.IsPointerInsideSection(0x1002u));
            Assert.False(section.IsPointerInsideSection(0x0FFFu));
            Assert.Equal(new byte[] { 0x33, 0x44 }, section.DeRefPointer(0x1001u, 1, 2));
            Assert.Empty(section.DeRefPointer(0x1003u, 0, 2));
            Assert.Empty(section.GetRawData(-1, 1));
        }
    }
}
