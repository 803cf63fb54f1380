using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Tests
{
    /// <summary>The alarm table's string measurer, used through the interface the alarm table calls.</summary>
    public class StringMeasurerTests
    {
        static IStringApproxMeasurer Measurer()
        {
            Type type = Type.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.StringMeasurer, 131_PELTELORElreViaVisuElementImplem", true);
            return (IStringApproxMeasurer)Activator.CreateInstance(type, true);
        }

        static readonly Font s_font = new Font("Arial", 20, FontStyle.Regular, GraphicsUnit.Pixel);

        static int Width(string st)
        {
            return TextRenderer.MeasureText(st, s_font, new Size(int.MaxValue, 20), TextFormatFlags.NoPadding).Width;
        }

        [Fact]
        public void TextIsWrappedAtBlanksToFitTheWidth()
        {
            int nWord = Width("aaaa");
            int nTwoWords = Width("aaaa aaaa");
            var length = new ShortWrapper();
            var lines = new ShortWrapper();

            char[] result = Measurer().MeasureStringApproximately(new short[0], "aaaa aaaa aaaa\0".ToCharArray(), 100, "Arial", 20, 0,
                (short)((nWord + nTwoWords) / 2), length, lines, null);

            Assert.Equal("aaaa\r\naaaa\r\naaaa\0", new string(result));
            Assert.Equal(3, lines.value);
            Assert.Equal(nWord, length.value);
        }

        [Fact]
        public void AWordWiderThanTheLineStandsAloneOnItsLine()
        {
            int nWide = Width("aaaaaaaa");
            var length = new ShortWrapper();
            var lines = new ShortWrapper();
            char[] result = null;
            var measure = System.Threading.Tasks.Task.Run(() => result = Measurer().MeasureStringApproximately(new short[0],
                "aaaaaaaa bb\0".ToCharArray(), 100, "Arial", 20, 0, (short)(nWide / 2), length, lines, null));

            Assert.True(measure.Wait(TimeSpan.FromSeconds(20)), "the measurer does not end");
            Assert.Equal("aaaaaaaa\r\nbb\0", new string(result));
            Assert.Equal(2, lines.value);
            Assert.Equal(nWide, length.value);
        }

        [Fact]
        public void LineThatFitsExactlyKeepsTheRestOfTheText()
        {
            int nTwoWords = Width("aaaa aaaa");
            var length = new ShortWrapper();
            var lines = new ShortWrapper();
            char[] result = Measurer().MeasureStringApproximately(new short[0], "aaaa aaaa aaaa\0".ToCharArray(), 100, "Arial", 20, 0, (short)nTwoWords, length, lines, null);
            Assert.Equal("aaaa aaaa\r\naaaa\0", new string(result));
            Assert.Equal(2, lines.value);
        }

        [Fact]
        public void LineBreaksOfTheTextCountAndMeasureOnlyKeepsTheText()
        {
            var length = new ShortWrapper();
            var lines = new ShortWrapper();
            char[] result = Measurer().MeasureStringApproximately(new short[0], "a\r\n\r\nb\0".ToCharArray(), 0, "Arial", 20, 0, 1000, length, lines, null);
            Assert.Equal("a\r\n\r\nb\0", new string(result));
            Assert.Equal(3, lines.value);

            var unterminated = "no end".ToCharArray();
            lines.value = 0;
            Assert.Same(unterminated, Measurer().MeasureStringApproximately(new short[0], unterminated, 100, "Arial", 20, 0, 1000, length, lines, null));
            Assert.Equal(1, lines.value);
        }
    }
}
