using System;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace PELTELOR.ElreVia.Utilities.Tests
{
    public class PrintFTests
    {
        [Fact]
        public void PrintfFormatsNumbersStringsAndLiterals()
        {
            var printf = new PrintFImplementation("%-5s|%05d|%x|%.2f|100%%");
            Assert.Equal("ab   |00042|ff|3.14|100%", printf.Printf("ab", 42, 255, 3.14159));
        }

        [Fact]
        public void ExplicitPositionsDoNotAdvanceTheSequence()
        {
            Assert.Equal("b a", new PrintFImplementation("%2$s %s").Printf("a", "b"));
        }

        [Fact]
        public void TooFewArgumentsThrow()
        {
            Assert.Throws<ArgumentException>(() => new PrintFImplementation("%d %d").Printf(1));
        }
    }

    public class ResourceHelperTests
    {
        [Fact]
        public void BitmapStripIsSplitAndMadeTransparent()
        {
            var strip = ResourceHelper.LoadBitmapStrip(typeof(ResourceHelperTests), "Tests.strip.png", new Size(8, 8), new Point(0, 0));
            Assert.Equal(4, strip.Images.Count);
            var bitmap = ResourceHelper.LoadBitmap(typeof(ResourceHelperTests), "Tests.strip.png", new Point(0, 0));
            Assert.Equal(0, bitmap.GetPixel(0, 0).A);
            Assert.Equal(255, bitmap.GetPixel(1, 1).A);
        }
    }
}
