/*
 * Checks Util's length, volume, pressure and density converters and unit labels under both the
 * English and metric settings, and ParserClass.CodeParser under two cultures. Util.EngUnits and
 * the thread culture are global, so each test restores them in a finally block. The assembly
 * attribute turns off parallel runs, so no other test sees a switched unit system or culture.
 */
using System;
using System.Globalization;
using System.Threading;
using AnalysisLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Unit conversion in both unit systems, labels, Greek symbols and number parsing.
    public class UnitsTests
    {
        [Fact]
        public void ConvertersAndLabelsFollowTheUnitSystem()
        {
            try
            {
                // In English units, ft_in(1) gives 12, in_ft(6) gives 0.5, and ft_mt passes feet
                // through unchanged, so 2 stays 2.
                Util.EngUnits = true;
                Assert.Equal(12.0, Util.ft_in(1.0), 9);
                Assert.Equal(0.5, Util.in_ft(6.0), 9);
                Assert.Equal(2.0, Util.ft_mt(2.0), 9);
                Assert.Equal(35.313, Util.mt3_ft3(1.0), 3);
                Assert.Equal(0.0254, Util.intomt);
                Assert.Equal(1.0, Util.mt3(35.313), 6);
                Assert.Equal(" ft", Util.tLen);
                Assert.Equal(" lbf/ft3", Util.tPcf);

                Util.EngUnits = false;
                // In metric units the same converters change meaning: ft_in(1) gives 1000 and
                // ft_mt(1) gives 0.3048. As worked numbers, 1000 psf gives 47.88 kN/m2 and 120 pcf
                // gives 18.85 kN/m3.
                Assert.Equal(1000.0, Util.ft_in(1.0), 9);
                Assert.Equal(0.3048, Util.ft_mt(1.0), 4);
                Assert.Equal(304.8, Util.ft_mm(1.0), 1);
                Assert.Equal(47.88, Util.psf_kNm2(1000.0), 2);
                Assert.Equal(6.895, Util.psi_kNm2(1.0), 3);
                Assert.Equal(18.85, Util.pcf_kNm3(120.0), 2);
                Assert.Equal(" m", Util.tLen);
                Assert.Equal(" kN/m3", Util.tPcf);
                Assert.Equal(30.0, Util.Degrees(Util.Radians(30.0)), 9);
                Assert.Equal('φ', (char)Greek.phi);
            }
            finally
            {
                // Puts English units back even when an assertion above has failed.
                Util.EngUnits = true;
            }
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void CodeParserTakesEitherDecimalMarkAndRefusesBadText(string culture)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under de-DE the comma is the decimal mark, yet both "2.5" and "2,5" must still
                // parse to 2.5, so the parser does not depend on the culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                var parser = new ParserClass();
                Assert.Equal(2.5f, parser.CodeParser("2.5"));
                Assert.Equal(2.5f, parser.CodeParser("2,5"));
                Assert.Throws<FormatException>(() => parser.CodeParser("not a number"));
            }
            finally
            {
                // Restores the caller's culture so later tests parse and format as before.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
