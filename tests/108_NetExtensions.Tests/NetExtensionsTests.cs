using System;
using System.Linq;
using NetExtensions;
using Utility;
using Xunit;

namespace NetExtensions.Tests
{
    public class NetExtensionsTests
    {
        [Fact]
        public void VersionRangesMatchWildcardsAndExactVersions()
        {
            Assert.True(SemVer.Satisfies("1.2.9", "1.2.*"));
            Assert.False(SemVer.Satisfies("1.3.0", "1.2.*"));
            Assert.True(SemVer.Satisfies("1.9", "1.*"));
            Assert.True(SemVer.Satisfies("3.5.7.1", " 3.5.7.1 "));
            Assert.True(SemVer.Satisfies("0.1", "*"));
            Assert.False(SemVer.Satisfies("not a version", "*"));
            Assert.Equal(new[] { new Version(2, 0, 1) },
                SemVer.WhereSatisfying(new[] { new Version(1, 9), new Version(2, 0, 1), new Version(2, 1) }, "2.0.*"));
            Assert.Throws<Exception>(() => SemVer.CreateMatch("1.2"));
        }

        [Fact]
        public void HexStringsRoundTrip()
        {
            Assert.Equal("16#0A", HexHelper.ConvertToHex(10));
            Assert.Equal(255u, HexHelper.GetUintFromHexString("16#FF"));
            Assert.Equal(0L, HexHelper.GetLongFromHexString("FF"));
        }

        [Fact]
        public void ChunksSplitTheSourceAndCheckTheSize()
        {
            Assert.Equal(new[] { 3, 3, 1 }, Enumerable.Range(0, 7).Chunk(3).Select(c => c.Length));
            Assert.Equal(2, new[] { "a", "b", "c" }.IndexOf("c"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1 }.Chunk(0).ToList());
        }

        [Fact]
        public void ContractsRejectArgumentsOutsideTheirBounds()
        {
            Assert.Equal(10, Contracts.RequireBoundedArg(1, 10, 10, "x"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Contracts.RequireBoundedArg(1, 10, 11, "x"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Contracts.RequireArgPositive(0, "x"));
            Assert.Throws<ArgumentException>(() => Contracts.RequireArgNotEmpty(Guid.Empty, "x"));
        }

        [Fact]
        public void PluralFormatIsChosenByCount()
        {
            Assert.Equal("no files", StringUtil.FormatStr("no files", "{0} file", "{0} files", 0));
            Assert.Equal("1 file", StringUtil.FormatStr("no files", "{0} file", "{0} files", 1));
            Assert.Equal("2.5 MB in 3 files", StringUtil.FormatStr(null, "{0} file", "{1} MB in {0} files", 3, 2.5));
        }
    }
}
